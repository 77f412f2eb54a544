namespace ServiceStudio.View
{
    /// <summary>
    /// The last text change that the language input made, and its kind.
    /// </summary>
    public struct ModelChanges
    {
        public string text { get; set; }
        public TextChangeKind changeKind { get; set; }
    }
}
