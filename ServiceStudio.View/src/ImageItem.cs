namespace ServiceStudio.View
{
    /// <summary>
    /// An image offered by the image picker.
    /// </summary>
    public struct ImageItem
    {
        public string key { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string[] keywords { get; set; }
    }
}
