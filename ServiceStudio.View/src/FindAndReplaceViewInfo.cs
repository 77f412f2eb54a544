namespace ServiceStudio.View
{
    /// <summary>
    /// The state that the find and replace dialog opens with.
    /// </summary>
    public struct FindAndReplaceViewInfo
    {
        public string findText { get; set; }
        public string[] findListHistory { get; set; }
        public string[] replaceListHistory { get; set; }
        public bool matchCase { get; set; }
        public bool matchWholeWord { get; set; }
        public bool localScope { get; set; }
        public bool localScopeSelected { get; set; }
    }
}
