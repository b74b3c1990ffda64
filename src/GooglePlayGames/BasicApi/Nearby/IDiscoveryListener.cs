/*
 * Declares callbacks for a discovered endpoint and for a lost endpoint's id.
 */
using System;

namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        void OnEndpointLost(String lostEndpointId);
    }
}
