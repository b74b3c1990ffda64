/*
 * Lists quality levels: unknown as minus one, then SD as zero up to FullHD as three.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD,
        HD,
        XHD,
        FullHD
    }
}
