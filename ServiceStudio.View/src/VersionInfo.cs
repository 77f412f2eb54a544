namespace ServiceStudio.View
{
    /// <summary>
    /// Name and description of a version shown in a merge.
    /// </summary>
    public struct VersionInfo
    {
        public string name { get; set; }
        public string description { get; set; }
    }
}
