namespace ServiceStudio.View
{
    /// <summary>
    /// The loading state of a list and the message shown with it.
    /// </summary>
    public struct LoadingInformation
    {
        public LoadingState state { get; set; }
        public string loadingMessage { get; set; }
    }
}
