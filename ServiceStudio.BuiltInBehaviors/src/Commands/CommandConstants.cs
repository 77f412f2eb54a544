/*
 * Shared constants for commands: the attribute names used for a picture entity (picture, filename
 * and file type), two default attribute counts for widget and grid-based table drops, and the
 * resource paths of command icons. The icon paths are compile-time constants, while the names and
 * counts are static readonly fields read at run time.
 */
namespace ServiceStudio.Commands
{
    public static class CommandConstants
    {
        /// <summary>
        /// These are static readonly rather than const, so they cannot appear in attribute
        /// arguments or switch case labels, unlike the icon paths below.
        /// </summary>
        public static readonly string PictureEntityPictureAttributeName = "Picture";
        public static readonly string PictureEntityFilenameAttributeName = "Filename";
        public static readonly string PictureEntityFiletypeAttributeName = "Filetype";

        /// <summary>
        /// Both counts are static readonly ints read at run time; the grid-based table default (4)
        /// is smaller than the widget default (20).
        /// </summary>
        public static readonly int DefaultMaxAttributesDropInWidgets = 20;
        public static readonly int DefaultMaxAttributesDropInTableRecordsWithGrid = 4;

        /// <summary>
        /// Icon paths are plain string constants, so commands can pass them straight to an
        /// attribute's Icon argument.
        /// </summary>
        public static class Icons
        {
            /// <summary>
            /// Every icon path below is this prefix joined to a file name; because both parts are
            /// const, each result is a compile-time constant.
            /// </summary>
            private const string Namespace = "ServiceStudio.BuiltInBehaviors/Images/";
            public const string SystemActionsMenu = Namespace + "ServiceStudio.Framework/Images/ExceptionHandler.ico";

            public const string InsertColumnBefore = Namespace + "InsertColumnBefore.ico";
            public const string InsertColumnAfter = Namespace + "InsertColumnAfter.ico";
            public const string InsertRowBefore = Namespace + "InsertRowBefore.ico";
            public const string InsertRowAfter = Namespace + "InsertRowAfter.ico";
            public const string DeleteColumn = Namespace + "DeleteColumn.ico";
            public const string DeleteRow = Namespace + "DeleteRow.ico";
            public const string MergeCells = Namespace + "MergeCells.ico";
            public const string SplitCell = Namespace + "SplitCell.ico";
            public const string Bold = Namespace + "Bold.png";
            public const string Italic = Namespace + "Italic.png";
            public const string Underline = Namespace + "Underline.png";
            public const string AlignLeft = Namespace + "AlignLeft.png";
            public const string AlignCenter = Namespace + "AlignCenter.png";
            public const string AlignRight = Namespace + "AlignRight.png";

            public const string WandOverlay = Namespace + "WandOverlay.ico";
            public const string WizardHatOverlay = Namespace + "WizardHatOverlay.ico";
            public const string StarsOverlay = Namespace + "StarsOverlay.ico";

            public const string RemoveContainer = Namespace + "RemoveContainer.ico";
            public const string RemoveLink = Namespace + "RemoveLink.ico";
            public const string RemoveIf = Namespace + "RemoveIf.ico";
            public const string RemoveNRContainer = Namespace + "RemoveNRContainer.ico";
            public const string RemoveNRLink = Namespace + "RemoveNRLink.ico";
            public const string RemoveNRIf = Namespace + "RemoveNRIf.ico";
            public const string AutoComplete = Namespace + "AutoComplete.png";

            public const string Popup_Editor = Namespace + "Popup_Editor.png";
            public const string Popup_InfoBalloon = Namespace + "Popup_InfoBalloon.png";

            /// <summary>
            /// The constant names spell out the number, while the file names use digits, e.g.
            /// SplitInTwo resolves to the prefix plus "SplitIn2.ico".
            /// </summary>
            public const string SplitInTwo = Namespace + "SplitIn2.ico";
            public const string SplitInThree = Namespace + "SplitIn3.ico";
            public const string SplitInFour = Namespace + "SplitIn4.ico";
        }
    }
}
