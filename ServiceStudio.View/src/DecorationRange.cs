namespace ServiceStudio.View
{
    /// <summary>
    /// The rows and columns that a language decoration spans.
    /// </summary>
    public struct DecorationRange
    {
        public int startRow { get; set; }
        public int startCol { get; set; }
        public int endRow { get; set; }
        public int endCol { get; set; }
    }
}
