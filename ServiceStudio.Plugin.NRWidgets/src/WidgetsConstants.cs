/*
 * Groups the plugin's shared constants: an owner GUID and a settings key, verification message
 * keys with their warning and error texts, text-align style declarations, help ids and icon file
 * names. The message key constants are also the keys of the Warnings and Errors dictionaries, so
 * each key resolves to its longer text.
 */
using BridaNia.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal class WidgetsConstants
    {
        /// <summary>
        /// OwnerGuid is parsed with format D (hyphenated groups of hex digits) when this class
        /// first initialises; a malformed string would throw at that point.
        /// </summary>
        public static class Settings
        {
            /// <summary>
            /// Owner Guid.
            /// </summary>
            public static Guid OwnerGuid = Guid.ParseExact("f5d0815b-759a-448f-94dd-b7ac7b0ece8d", "D");

            public static object Instance { get; internal set; }

            public const string HasDroppedRecordsWidget = "HasDroppedRecordsWidget";
        }

        public static class VerifyMessage
        {
            public const string ButtonNotInFormMessage = "Expected Form";

            public const string WidgetInvalidDataType = "Invalid Data Type";
            public const string RadioButtonValuePropertyInvalidValue = "Invalid Value";


            /// <summary>
            /// Maps a message key to its full warning text; only ButtonNotInFormMessage has an
            /// entry here.
            /// </summary>
            public static readonly Dictionary<string, string> Warnings = new Dictionary<string, string>
            {
                { ButtonNotInFormMessage, "Is Form Default property will only have effect on Buttons inside Forms." },
            };

            /// <summary>
            /// Error texts are composite format strings: string.Format fills {0} and {1}, for
            /// example with the required and actual data type names.
            /// </summary>
            public static readonly Dictionary<string, string> Errors = new Dictionary<string, string>
            {
                { WidgetInvalidDataType, "'{0}' data type required instead of '{1}'." },
                { RadioButtonValuePropertyInvalidValue, "There's already a Radio Button with the '{0}' value." },
            };
        }

        public static class CustomStyles
        {
            /// <summary>
            /// Each value holds exactly one colon, as AddStyle requires of a style it adds; a
            /// second colon would make AddStyle return false.
            /// </summary>
            public const string TextAlignLeft = "text-align: left";
            public const string TextAlignCenter = "text-align: center";
            public const string TextAlignRight = "text-align: right";
        }

        public static class HelpId
        {
            public const string TableRecordsHelpId = "30198";
            public const string RadioButtonHelpId = "30215";
            public const string ButtonHelpId = "30018";
            public const string ButtonPropertyHelpId = "30040";
        }

        public static class Icons
        {
            public const string MoveColumnLeft = "MoveColumnLeft.ico";

            public const string MoveColumnRight = "MoveColumnRight.ico";

            public const string InsertColumnLeft = "InsertColumnLeft.ico";

            public const string InsertColumnRight = "InsertColumnRight.ico";

            public const string DeleteColumn = "DeleteColumn.ico";
        }
    }
}
