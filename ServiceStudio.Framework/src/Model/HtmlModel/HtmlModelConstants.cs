/*
 * Supplies fixed style class names and tag names used by the HTML model. It also loads the basic
 * style sheet embedded in the assembly, choosing the mobile or web file and replacing its
 * placeholders with concrete class names and values.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System.IO;
    using System.Reflection;

    public static class HtmlModelConstants {
        public const string WidthFill = "100%";

        /// <summary>
        /// Resource names are ServiceStudio.Framework.Model.HtmlModel. followed by the file name.
        /// If the resource is absent, GetManifestResourceStream returns null and the StreamReader
        /// constructor throws ArgumentNullException.
        /// </summary>
        public static string GetBasicStyleSheet(bool isMobileRuntimeESpace) {
            string basicStyleSheetFilename = isMobileRuntimeESpace ? "BasicMobile.css" : "BasicWeb.css";

            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ServiceStudio.Framework.Model.HtmlModel." + basicStyleSheetFilename))) {
                string stylesheet = reader.ReadToEnd();
                return ReplaceStylesheetConstants(stylesheet);
            }
        }

        /// <summary>
        /// Each %NAME% token is replaced everywhere it occurs. %MARGIN_TOP% is not a substring of
        /// %DEFAULT_MARGIN_TOP% because of the leading percent sign, and no replacement inserts a
        /// percent sign, so the order of these calls does not change the result.
        /// </summary>
        static string ReplaceStylesheetConstants(string stylesheet) {
            return stylesheet.Replace("%FILL_PARENT%", "OSFillParent")
                .Replace("%INLINE_BLOCK%", "OSInline")
                .Replace("%MARGIN_TOP%", "OSAutoMarginTop")
                .Replace("%DEFAULT_MARGIN_TOP%", 10.ToString())
                .Replace("%WIDTH%", "ThemeGrid_Width")
                .Replace("%GRID_CONTAINER%", "ThemeGrid_Container")
                .Replace("%BLOCK_WIDGET%", "OSBlockWidget");
        }

        /// <summary>
        /// CSS class names used by the model. Casing varies between entries, for example Button
        /// against checkbox, so each value must be kept exactly as written.
        /// </summary>
        public static class Styles {
            public const string Mandatory = "Mandatory";
            public const string MandatoryCaption = "MandatoryCaption";
            public const string MandatoryValue = "MandatoryValue";

            public const string CheckBox = "checkbox";
            public const string Input = "input";
            public const string Select = "select";
            public const string RadioButton = "radio-button";
            // buttons in general
            public const string Button = "Button";
            // submit widgets only
            public const string SubmitWidgetIsDefault = "Is_Default";
            // prompts
            public const string Prompt = "Prompt";

            /// <summary>
            /// Both picture names appear here; the wrapper name is the picture name plus
            /// "_Wrapper".
            /// </summary>
            public const string RecordPicture = "RecordPicture";
            public const string RecordPictureWrapper = "RecordPicture_Wrapper";

            // Related to both dynamic and static records
            public const string ListItem = "ListItem";

            // Related to records HTML structure
            public const string ListItemContent = "ListItemContent";
            public const string ListItemTitle = "ListItemTitle";

            // Related to Records caption on Top
            public const string CaptionsOnTop = "CaptionsOnTop";

            // Related to Title_Link container
            public const string TitleLinksContainer = "Title_Links";

            // Related to CheckBox toggle
            public const string CheckBoxToggle = "Toggle";
        }

        /// <summary>
        /// Lowercase HTML element names. These are distinct from the class names in Styles even
        /// where the text matches, as with input and select.
        /// </summary>
        public static class Tags {
            public const string Button = "button";
            public const string Input = "input";
            public const string Select = "select";
            public const string Table = "table";
            public const string TextArea = "textarea";
        }
    }
}
