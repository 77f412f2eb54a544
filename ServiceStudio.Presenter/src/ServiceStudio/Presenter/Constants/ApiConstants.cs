namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names the platform API gives to special users.
    /// </summary>
    public static class ApiConstants
    {
        // chosen: the tree holds no value for this
        public const string AnonymousUserName = "anonymous";
    }
}
