namespace ServiceStudio.Commands
{
    /// <summary>
    /// Icon paths of the edit commands (Copy, Cut, Paste, Delete), in the form their sibling
    /// commands write them.
    /// </summary>
    internal static class Images
    {
        public const string Copy = "ServiceStudio.Common/Images/Copy.ico";
        public const string Cut = "ServiceStudio.Common/Images/Cut.ico";
        public const string Paste = "ServiceStudio.Common/Images/Paste.ico";
        public const string Delete = "ServiceStudio.Common/Images/Delete.ico";
    }

    /// <summary>
    /// Labels and shortcut descriptions of the edit commands.
    /// </summary>
    internal static class DisplayMessages
    {
        public const string Command_Delete_Label_Delete = "_Delete"; // chosen: the tree holds no value for this
        public const string Command_DeleteInDiagram_Label = "_Remove from Diagram"; // chosen: the tree holds no value for this
        public const string Command_Paste_Label_Paste = "_Paste"; // chosen: the tree holds no value for this
        public const string Command_PasteAs_Label_PasteAs = "Paste _As"; // chosen: the tree holds no value for this
        public const string Shortcut_PasteAs_Label_Description = "Paste the clipboard contents as another kind of element"; // chosen: the tree holds no value for this
    }
}
