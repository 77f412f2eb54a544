namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Outcome of TryAttachToBrowser. Keep the order stable, since it sets the numeric values.
    /// </summary>
    public enum ConnectionStatus
    {
        Succeed,
        Canceled,
        ConnectionLost,
        // The names the browser adapters return.
        Success = Succeed,
        UserCanceled = Canceled,
        Timeout = Canceled,
        Error = ConnectionLost
    }
}
