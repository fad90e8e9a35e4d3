namespace NetProto.Dispatcher
{
    /// <summary>
    /// Handler of one received message id, given the message body (without the id); the return
    /// value is not used.
    /// </summary>
    public delegate object MsgHandler(byte[] data);
}
