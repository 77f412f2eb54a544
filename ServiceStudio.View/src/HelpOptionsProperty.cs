namespace ServiceStudio.View
{
    /// <summary>
    /// An option of a help cards dialog.
    /// </summary>
    public struct HelpOptionsProperty
    {
        public int helpId { get; set; }
        public string text { get; set; }
        public string imageSrc { get; set; }
        public bool isAction { get; set; }
        public bool isSmall { get; set; }
    }
}
