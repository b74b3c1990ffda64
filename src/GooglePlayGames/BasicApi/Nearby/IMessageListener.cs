/*
 * Declares callbacks for bytes from a remote endpoint, flagged reliable or not, and for its
 * disconnection.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
