/*
 * Holds only string constants, some at the top level and some in small nested static classes that
 * group names under paths such as TelemetryConstants.Toolbox.Comment.Actions.ChangeReminder. Each
 * value is a literal that spells its own identifier, and each nested class with a single Name
 * field holds its own class name, so Search.Name is "Search". The values are literals rather than
 * nameof, so renaming an identifier leaves the text unchanged. As public const fields they are
 * copied into each caller's compiled code, so a changed value reaches a caller only after that
 * caller is rebuilt. The namespace is ServiceStudio.Telemetry, not the presenter namespace, so
 * callers must import that one.
 */
namespace ServiceStudio.Telemetry
{
    /// <summary>
    /// Names of the telemetry events and parameters that the presenters send through SSTelemetry (ServiceStudio.Presenter).
    /// </summary>
    public static class TelemetryConstants
    {
        // chosen: the tree holds no value for this
        public const string ACTION_PARAMETERS_ACTION_CONTEXT = "ACTION_PARAMETERS_ACTION_CONTEXT";
        /// <summary>
        /// The keys with the ACTION_PARAMETERS_ prefix come first because members are in ordinal,
        /// case-sensitive order.
        /// </summary>
        public const string ACTION_PARAMETERS_ACTION_RESULT = "ACTION_PARAMETERS_ACTION_RESULT";
        public const string ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR = "ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR";
        public const string ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR_VISIBLE = "ACTION_PARAMETERS_ACTIVE_COMPANION_EDITOR_VISIBLE";
        public const string ACTION_PARAMETERS_ALL_PROPERTIES = "ACTION_PARAMETERS_ALL_PROPERTIES";
        public const string ACTION_PARAMETERS_DEFAULT_VALUE_EXTRA_INFO = "ACTION_PARAMETERS_DEFAULT_VALUE_EXTRA_INFO";
        public const string ACTION_PARAMETERS_HAS_CONFLICTS = "ACTION_PARAMETERS_HAS_CONFLICTS";
        public const string ACTION_PARAMETERS_IS_ACTION = "ACTION_PARAMETERS_IS_ACTION";
        public const string ACTION_PARAMETERS_IS_COMPARISON_ACTIVE = "ACTION_PARAMETERS_IS_COMPARISON_ACTIVE";
        public const string ACTION_PARAMETERS_IS_REAL_VALUE = "ACTION_PARAMETERS_IS_REAL_VALUE";
        public const string ACTION_PARAMETERS_IS_VALUE_MODIFIED = "ACTION_PARAMETERS_IS_VALUE_MODIFIED";
        public const string ACTION_PARAMETERS_MATCHING_PREDEFINED_VALUES = "ACTION_PARAMETERS_MATCHING_PREDEFINED_VALUES";
        public const string ACTION_PARAMETERS_NUMBER_OF_OBJECTS = "ACTION_PARAMETERS_NUMBER_OF_OBJECTS";
        public const string ACTION_PARAMETERS_NUMBER_OF_OBJECT_CATEGORIES = "ACTION_PARAMETERS_NUMBER_OF_OBJECT_CATEGORIES";
        public const string ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_ALL = "ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_ALL";
        public const string ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_WITH_VALUE_CHANGED = "ACTION_PARAMETERS_NUMBER_OF_PROPERTIES_WITH_VALUE_CHANGED";
        public const string ACTION_PARAMETERS_OBJECT_PATH = "ACTION_PARAMETERS_OBJECT_PATH";
        /// <summary>
        /// OBJECT_TYPE and OBJECT_TYPES differ by one letter and are separate keys. A
        /// case-sensitive consumer also treats both as distinct from ObjectType below.
        /// </summary>
        public const string ACTION_PARAMETERS_OBJECT_TYPE = "ACTION_PARAMETERS_OBJECT_TYPE";
        public const string ACTION_PARAMETERS_OBJECT_TYPES = "ACTION_PARAMETERS_OBJECT_TYPES";
        public const string ACTION_PARAMETERS_PREDEFINED_VALUE = "ACTION_PARAMETERS_PREDEFINED_VALUE";
        /// <summary>
        /// PICK_INDEX and PICK_OFFSET are separate keys that share the PREDEFINED_VALUE_PICK_
        /// prefix.
        /// </summary>
        public const string ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_INDEX = "ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_INDEX";
        public const string ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_OFFSET = "ACTION_PARAMETERS_PREDEFINED_VALUE_PICK_OFFSET";
        public const string ACTION_PARAMETERS_PROPERTIES_WITH_VALUE_CHANGED = "ACTION_PARAMETERS_PROPERTIES_WITH_VALUE_CHANGED";
        public const string ACTION_PARAMETERS_PROPERTY_DISPLAY_NAME = "ACTION_PARAMETERS_PROPERTY_DISPLAY_NAME";
        public const string ACTION_PARAMETERS_PROPERTY_NAME = "ACTION_PARAMETERS_PROPERTY_NAME";
        public const string ACTION_PARAMETERS_PROPERTY_TYPE = "ACTION_PARAMETERS_PROPERTY_TYPE";
        public const string ACTION_PARAMETERS_SCREEN_NAME = "ACTION_PARAMETERS_SCREEN_NAME";
        public const string ACTION_PARAMETERS_STRING_VALUE = "ACTION_PARAMETERS_STRING_VALUE";
        /// <summary>
        /// Action differs from the ACTION_ prefix only in case. Ordinal order puts it after every
        /// ACTION_PARAMETERS_ key because uppercase C sorts before lowercase c.
        /// </summary>
        public const string Action = "Action";
        public const string COLOR_CHANGED = "COLOR_CHANGED";
        public const string IS_COMPONENT_VALID = "IS_COMPONENT_VALID";
        public const string IS_CREATION = "IS_CREATION";
        public const string IS_STYLESHEET_EMPTY = "IS_STYLESHEET_EMPTY";
        public const string IS_THEME_EDITOR_INUSE = "IS_THEME_EDITOR_INUSE";
        /// <summary>
        /// ObjectId, ObjectPath and ObjectType are camel-case keys, separate from the
        /// ACTION_PARAMETERS_OBJECT_ keys. The same idea spelled two ways gives two different
        /// names.
        /// </summary>
        public const string ObjectId = "ObjectId";
        public const string ObjectPath = "ObjectPath";
        public const string ObjectType = "ObjectType";
        public const string POPULATE_PROPERTIES_ACTION = "POPULATE_PROPERTIES_ACTION";
        public const string PRIMARY_COLOR_CHANGED = "PRIMARY_COLOR_CHANGED";
        public const string PROPERTIES_PANEL_LOCATION = "PROPERTIES_PANEL_LOCATION";
        public const string PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_ACTION = "PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_ACTION";
        public const string PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_SCREEN = "PROPERTIES_PREDEFINED_VALUES_MENU_OPEN_POPUP_SCREEN";
        public const string PROPERTIES_PREDEFINED_VALUES_MENU_PICK_SCREEN = "PROPERTIES_PREDEFINED_VALUES_MENU_PICK_SCREEN";
        public const string PROPERTIES_PREDEFINED_VALUES_MENU_TELEMETRY_LOG_ERROR_CONTEXT = "PROPERTIES_PREDEFINED_VALUES_MENU_TELEMETRY_LOG_ERROR_CONTEXT";
        public const string PROPERTIES_PREDEFINED_VALUES_PICK_ACTION = "PROPERTIES_PREDEFINED_VALUES_PICK_ACTION";
        public const string SELECT_PROPERTY_EVENT = "SELECT_PROPERTY_EVENT";
        public const string TargetESpaceId = "TargetESpaceId";
        public const string TargetESpaceType = "TargetESpaceType";
        /// <summary>
        /// Lowercase names such as eventSMTDo and the param keys come after TargetESpaceType
        /// because ordinal order puts every uppercase letter before any lowercase one. A new member
        /// keeps the order by following the same rule.
        /// </summary>
        public const string eventSMTDo = "eventSMTDo";
        public const string paramApplyListFilter = "paramApplyListFilter";
        public const string paramApplyListMode = "paramApplyListMode";
        public const string paramAppsRefreshed = "paramAppsRefreshed";
        public const string paramDuration = "paramDuration";
        public const string paramGroupButtonFilterClicked = "paramGroupButtonFilterClicked";
        public const string paramTimeComparingApps = "paramTimeComparingApps";
        public const string paramTreeClicks = "paramTreeClicks";
        public const string paramTreeFilterChanged = "paramTreeFilterChanged";
        /// <summary>
        /// Common holds several keys under one path, while most of the classes after it hold a
        /// single Name.
        /// </summary>
        public static class Common
        {
            public const string DebuggableESpaceKey = "DebuggableESpaceKey";
            public const string DebuggableESpaceName = "DebuggableESpaceName";
            public const string EditorName = "EditorName";
            public const string EditorTypeName = "EditorTypeName";
            public const string EntryESpaceToRunKey = "EntryESpaceToRunKey";
            public const string EntryESpaceToRunName = "EntryESpaceToRunName";
            public const string SkippedBrowserOpening = "SkippedBrowserOpening";
            public const string WasCanceled = "WasCanceled";
        }
        /// <summary>
        /// Like the other single-Name classes below, its value is its own class name, and a caller
        /// reads it as TelemetryConstants.CopyFromWorkspace.Name.
        /// </summary>
        public static class CopyFromWorkspace
        {
            public const string Name = "CopyFromWorkspace";
        }
        public static class Events
        {
            /// <summary>
            /// EDITORS_SAVING_ESPACE uses the uppercase style while its two siblings use Pascal
            /// case, so this group mixes both spellings.
            /// </summary>
            public const string EDITORS_SAVING_ESPACE = "EDITORS_SAVING_ESPACE";
            public const string EspaceSavingCancelled = "EspaceSavingCancelled";
            public const string EspaceSavingFinished = "EspaceSavingFinished";
        }
        public static class Filter
        {
            public const string Name = "Filter";
        }
        public static class FilterScope
        {
            public const string Name = "FilterScope";
        }
        public static class FilterScopeChanges
        {
            public const string Name = "FilterScopeChanges";
        }
        /// <summary>
        /// The nested classes also follow ordinal order, which is why Filtered comes after
        /// FilterScopeChanges: uppercase S sorts before lowercase e.
        /// </summary>
        public static class Filtered
        {
            public const string Name = "Filtered";
        }
        public static class Language
        {
            public const string Name = "Language";
        }
        public static class LanguageFinal
        {
            public const string Name = "LanguageFinal";
        }
        public static class LanguageUI
        {
            public const string Name = "LanguageUI";
        }
        /// <summary>
        /// Two classes are named Parameters: this one and the one under Toolbox.Comment. Outside
        /// them they are told apart only by their qualified paths, and inside Toolbox.Comment the
        /// unqualified name means the inner one.
        /// </summary>
        public static class Parameters
        {
            public const string Cancelled = "Cancelled";
            public const string Exception = "Exception";
            public const string PtaOwnerApplicationKey = "PtaOwnerApplicationKey";
            public const string SaveSucceeded = "SaveSucceeded";
            public const string UserControlsSaved = "UserControlsSaved";
        }
        public static class Search
        {
            public const string Name = "Search";
        }
        public static class TelemetryMetrics
        {
            /// <summary>
            /// Target adds one more level, so its key is reached as
            /// TelemetryConstants.TelemetryMetrics.Target.ButtonPickLocale.
            /// </summary>
            public static class Target
            {
                public const string ButtonPickLocale = "ButtonPickLocale";
            }
        }
        /// <summary>
        /// Toolbox has the deepest nesting, three levels down to ChangeReminder and ReminderType.
        /// </summary>
        public static class Toolbox
        {
            public static class CommandsNames
            {
                public const string ToolboxInteraction = "ToolboxInteraction";
            }
            public static class Comment
            {
                public static class Actions
                {
                    public const string ChangeReminder = "ChangeReminder";
                }
                public static class Parameters
                {
                    public const string ReminderType = "ReminderType";
                }
            }
        }
        /// <summary>
        /// Translations and ViewDate end the ordinal sequence, and their Name values match their
        /// class names.
        /// </summary>
        public static class Translations
        {
            public const string Name = "Translations";
        }
        public static class ViewDate
        {
            public const string Name = "ViewDate";
        }
    }
}
