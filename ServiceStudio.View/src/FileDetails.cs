namespace ServiceStudio.View
{
    /// <summary>
    /// The file that a file details view shows.
    /// </summary>
    public struct FileDetails
    {
        public string fileName { get; set; }
        public string filePath { get; set; }
        public string icon { get; set; }
    }
}
