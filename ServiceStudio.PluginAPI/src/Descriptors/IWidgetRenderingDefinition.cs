using System.Collections.Generic;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Tells the runtime how to render a widget. ModuleName and JavascriptFileNames are passed to
    /// RequireJS without file extensions, and a null CssFileName adds no stylesheet.
    /// </summary>
    public interface IWidgetRenderingDefinition
    {
        /// <summary>
        /// Parameters like Name, Label, Tooltip, ...
        /// </summary>
        IDictionary<string, object> CustomizeProperties(IWidgetSignature widget);

        /// <summary>
        /// Properties like Binding, OnClickEvent, ...
        /// </summary>
        IDictionary<string, string> CustomizeExtendedProperties(IWidgetSignature widget);

        /// <summary>
        /// JavaScript module name that is loadable by RequireJS.
        /// E.g. "ifm_widgets/drawer" (without file extension)
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        /// JavaScript file names to load along with the RequireJS module name.
        /// E.g. ["ifm_widgets/dependencies/jquery.knob", "ifm_widgets/dependencies/jquery.backstretch.min"]
        /// (without file extension)
        /// </summary>
        string[] JavascriptFileNames { get; }

        /// <summary>
        /// CSS file name to load. If null then no CSS file is added to the launch pad.
        /// E.g. "drawer" (without file extension)
        /// </summary>
        string CssFileName { get; }

        /// <summary>
        /// Component name used by runtime.
        /// E.g. "Drawer" (without file extension)
        /// </summary>
        string ComponentName { get; }
    }
}
