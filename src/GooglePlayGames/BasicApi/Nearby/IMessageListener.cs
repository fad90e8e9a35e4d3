namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Callbacks for inbound messages in a Nearby Connection.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Occurs when a message is received.
        /// </summary>
        /// <param name="remoteEndpointId">The remote endpoint Id (the sender).</param>
        /// <param name="data">The payload data.</param>
        /// <param name="isReliableMessage">If set to <c>true</c>, the message was sent in
        /// reliable mode.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Called when the remote endpoint disconnected.
        /// </summary>
        /// <param name="remoteEndpointId">The ID of the remote endpoint that got
        /// disconnected.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
