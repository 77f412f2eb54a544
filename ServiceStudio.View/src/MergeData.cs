namespace ServiceStudio.View
{
    /// <summary>
    /// The breadcrumb and header state of the merge editor.
    /// </summary>
    public struct MergeData
    {
        public string[] breadcrumb { get; set; }
        public double breadcrumbSelectedItem { get; set; }
        public bool isBreadcrumbVisible { get; set; }
        public bool isHeaderMessageVisible { get; set; }
    }
}
