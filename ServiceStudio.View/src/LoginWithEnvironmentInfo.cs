namespace ServiceStudio.View
{
    /// <summary>
    /// An environment that the login view offers.
    /// </summary>
    public struct LoginWithEnvironmentInfo
    {
        public string hostname { get; set; }
        public string username { get; set; }
        public string customName { get; set; }
    }
}
