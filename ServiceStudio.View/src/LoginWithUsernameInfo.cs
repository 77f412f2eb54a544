namespace ServiceStudio.View
{
    /// <summary>
    /// The user name and password that the login view fills in.
    /// </summary>
    public struct LoginWithUsernameInfo
    {
        public string username { get; set; }
        public string password { get; set; }
        public bool staySigned { get; set; }
    }
}
