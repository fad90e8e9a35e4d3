namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Callbacks for the discovery portion of the Nearby Connections API. For more
    /// information about this API, see the
    /// <a href="https://developers.google.com/android/reference/com/google/android/gms/nearby/connection/package-summary">documentation</a>.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Occurs when an endpoint is found.
        /// </summary>
        /// <param name="discoveredEndpoint">An object with information about the discovered
        /// endpoint.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Occurs when an endpoint is lost.
        /// </summary>
        /// <param name="lostEndpointId">The ID of the lost endpoint.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
