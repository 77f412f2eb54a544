namespace ServiceStudio.View
{
    /// <summary>
    /// A message shown in place of an editor's content.
    /// </summary>
    public struct EditorContentStateMessage
    {
        public string title { get; set; }
        public string message { get; set; }
    }
}
