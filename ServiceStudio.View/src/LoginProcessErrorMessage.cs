namespace ServiceStudio.View
{
    /// <summary>
    /// A login error and the text of its link.
    /// </summary>
    public struct LoginProcessErrorMessage
    {
        public string message { get; set; }
        public string urlText { get; set; }
    }
}
