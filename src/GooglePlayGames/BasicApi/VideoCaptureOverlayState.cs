/*
 * Lists overlay states: unknown as minus one, then shown through dismissed as one to four.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started,
        Stopped,
        Dismissed
    }
}
