namespace ServiceStudio.View
{
    /// <summary>
    /// An interaction that the data set editor allows on its selection.
    /// </summary>
    public struct DSAllowedInteraction
    {
        public string key { get; set; }
        public string displayName { get; set; }
        public string multipleSelectionDisplayName { get; set; }
        public DSInteractionKind interactionType { get; set; }
        public string entry { get; set; }
        public bool isDisabled { get; set; }
        public bool isChecked { get; set; }
        public bool multipleSelection { get; set; }
        public bool isByValueFilterInteraction { get; set; }
    }
}
