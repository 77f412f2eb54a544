using ServiceStudio.PluginAPI.DataSourceReplace;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Describes the different replacements possible on widgets that contain text
    /// </summary>
    public enum AfterReplaceWidgets
    {
        /// <summary>
        /// None is the first member and the default value, meaning no text widget replacement.
        /// </summary>
        None,
        Text,
        Label,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        OnlyNaturalChildren = 3,
        ListAndRecord = 4,
        ShowAfterData = 5,
        Custom = 6,
        All = 7,
        ThisWidget = 8,
        // Used by the Widgets plugin (ServiceStudio.Plugin.Widgets). // chosen: the tree holds no value for this
        OnlyWidgetsThatAreInstancesOfTheSameType = 9,
        DescendantsOnly = 10,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        NonPlatform = 11,
        CustomWidgets = 12,
        CustomWidgetsWithPlaceholders = 13,
    }
}
