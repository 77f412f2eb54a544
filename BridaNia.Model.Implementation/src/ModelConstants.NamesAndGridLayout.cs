using System;

namespace BridaNia.Model.Implementation
{
    public static partial class ModelConstants
    {
        // Captions of the tree folders and entity categories (as the object kinds and the
        // references show them), used when a module's tree is grouped by owner.
        /// <summary>The name and caption of the new static record row in the properties pane (ServiceStudio.Presenter).</summary>
        public const string Entity_StaticRecordDelimiter = "Name"; // chosen: the tree holds no value for this
        public const string CLIENT_ACTIONS_FOLDER_NAME = "Client Actions";
        public const string SERVER_ACTIONS_FOLDER_NAME = "Server Actions";
        public const string SERVICE_ACTIONS_FOLDER_NAME = "Service Actions";
        public const string UIFLOWS_FOLDER_NAME = "UI Flows";
        public const string PROCESSES_FOLDER_NAME = "Processes";
        public const string ROLES_FOLDER_NAME = "Roles";
        public const string IMAGES_FOLDER_NAME = "Images";
        public const string THEMES_FOLDER_NAME = "Themes";
        public const string SCRIPTS_FOLDER_NAME = "Scripts";
        public const string RESOURCES_FOLDER_NAME = "Resources";
        public const string ENTITIES_FOLDER_NAME = "Entities";
        public const string STRUCTURES_FOLDER_NAME = "Structures";
        public const string DATABASE_CATEGORY_NAME = "Database";
        public const string CLIENT_ENTITIES_CATEGORY_NAME = "Local Storage";

        // Name of the site property that holds the application's name, and the suffixes of the
        // elements named after the module (its user role, theme, data model and diagram), which
        // follow a module rename (ESpace.OnBeforeNameChange).
        public const string SITE_PROPERTY_APPLICATION_NAME = "ApplicationName"; // chosen: the tree holds no value for this
        public const string USERROLE_SUFFIX = "User"; // chosen: the tree holds no value for this
        public const string THEME_SUFFIX = "Theme"; // chosen: the tree holds no value for this
        public const string DATAMODEL_SUFFIX = "DataModel"; // chosen: the tree holds no value for this
        public const string DIAGRAM_SUFFIX = "Diagram"; // chosen: the tree holds no value for this

        public static class SystemActionsNames
        {
            public const string OnDeliveryReport = "OnDeliveryReport";
            public const string OnSessionStart = "OnSessionStart";
            public const string OnBeginWebRequest = "OnBeginWebRequest";
            public const string OnMobileOriginatedMessage = "OnMobileOriginatedMessage";
            public const string OnMobileTerminatedMessage = "OnMobileTerminatedMessage";
            public const string OnSubmitAction = "OnSubmit";
            public const string OnApplicationReady = "OnApplicationReady";
            public const string OnApplicationResume = "OnApplicationResume";
            /// <summary>
            /// Only these two names count as client-side system actions; the array is exposed
            /// read-only through the property below.
            /// </summary>
            static string[] _clientSystemActions = { OnApplicationReady, OnApplicationResume };
            public static System.Collections.Generic.IEnumerable<string> ClientSystemActions { get { return _clientSystemActions; } }
        }

        public static class ExpressionElements
        {
            public const string RolesName = "Roles";
            public const string CheckRoleName = "CheckRole";
            public const string CurrentBuiltInRuntimePropertyName = "Current";
            public const string CurrentRowNumberBuiltInRuntimePropertyName = "CurrentRowNumber";
            public const string ListPropertyName = "List";
            public const string RecordPropertyName = "Record";
            public const string CountPropertyName = "Count";
            public const string SMSPropertyName = "SMS";
            public const string JSONPropertyName = "JSON";
            public const string JSONDataPropertyName = "Data";
        }

        public static class GridLayout
        {
            /// <summary>
            /// Twelve columns of 60 plus eleven 20-wide gutters give a default grid of 940 pixels.
            /// </summary>
            public const int DefaultGridColumns =  12;
            public const int DefaultColumnWidth = 60;
            public const int DefaultGutterWidth = 20;
            public const string GridWidthConvertionMarker = "ss-convert-to-grid";
            /// <summary>
            /// Likewise, fill parent is stored as "(fill parent)" and rendered as "Fill".
            /// </summary>
            public const string FillParentValue = "(fill parent)";
            public const string FillParentStringRepresentation = "Fill";
            /// <summary>
            /// Wrap content is stored as null, so code that checks for an absent width treats it as
            /// wrap content.
            /// </summary>
            public const string WrapContentValue = null;
            /// <summary>
            /// The stored value and the label shown for it differ: "Adaptive" is kept in the model
            /// and "(Auto)" is displayed.
            /// </summary>
            public const string AdaptiveValue = "Adaptive";
            public const string AdaptiveStringRepresentation = "(Auto)";
            public const string DefaultWidth = "1 col";
            public const int DefaultCaptionWidth = 140;
            public const int DefaultMarginTop = 10;

            public static class CssClasses
            {
                public const string GridContainer = "ThemeGrid_Container";
                public const string GridWrapper = "ThemeGrid_Wrapper";
                public const string Width = "ThemeGrid_Width";
                public const string MarginGutter = "ThemeGrid_MarginGutter";
                public const string MarginLeft = "ThemeGrid_Margin";
                /// <summary>
                /// Appended to the left margin class to mark the first column, which takes no
                /// gutter.
                /// </summary>
                public const string MarginLeftFirstSuffix = "First";
                public const string MarginTop = "OSAutoMarginTop";
                public const string FillParent = "OSFillParent";
                public const string InlineBlock = "OSInline";
                public const string DisplayTableCompat = "OSInlineClear";
                public const string BlockWidget = "OSBlockWidget";
                public const string RightToLeft = "is-rtl";
            }
        }

        public static class Properties
        {
            public const string Index = "Index";
            public const string Destination = "Destination";
            public const string TypeConversionToBasicType_PropertyName = "Value";
        }

        public static class References
        {
            /// <summary>
            /// Label used when a reference cannot be resolved to a known source.
            /// </summary>
            public const string UnknownReferenceName = "(Unknown)";
            public const string ServiceCenterReferenceName = "(System)";
            public const string ServiceCenterReferenceDescription = "System Objects";
            public const string ExtensionContent = "Extension Content";
            public const string BrokenReferenceExtraInfo = "BrokenReference";
            public const string PlatformLogDataReferenceName = "PlatformLogs";
        }
    }
}
