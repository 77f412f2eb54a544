/*
 * Registers a hidden "Dummy" widget type whose rendering definition is one shared instance
 * supplying design-time script and stylesheet resource paths and a fixed module name. The base
 * class obtains that definition through CreateRenderingDefinition. The component name and both
 * property-customization methods throw InvalidOperationException, so only the file and module
 * members can be read from it.
 */
using System;
using System.Collections.Generic;

using LegacyWidgetsResources;

using BridaNia.Model.Plugins;
using BridaNia.Model.UI;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Plugin.Widgets
{
    [CustomObject("{9D5CACB5-94C2-4740-8679-593EDB4D4BB3}")]
    [CustomServiceStudioObject(DisplayName = "Dummy", IsShownInTools = false)]
    internal sealed class DummyWidgetDescriptor : CustomWidgetDescriptor<DummyWidgetDescriptor>
    {
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            // Every call returns the same static instance, which keeps no per-widget state.
            return widgetDescriptor;
        }

        private static readonly WidgetDescriptor widgetDescriptor = new WidgetDescriptor();

        private class WidgetDescriptor : IWidgetRenderingDefinition
        {
            #region IWidgetRenderingDefinition Members

            public String[] JavascriptFileNames
            {
                get
                {
                    // A new array is built on each read, listing the jQuery resource path before
                    // the widget's own script path.
                    return [
                        Resources.DesignTimeJQueryResourcePath,
                        Resources.DesignTimeJavascriptResourcePath
                    ];
                }
            }

            public String CssFileName
            {
                get
                {
                    return Resources.DesignTimeCssResourcePath;
                }
            }

            public String ModuleName
            {
                get
                {
                    return "BridaNia/LegacyWidgets";
                }
            }

            public String ComponentName
            {
                get
                {
                    throw new InvalidOperationException();
                }
            }

            public IDictionary<String, Object> CustomizeProperties(IWidgetSignature widget)
            {
                throw new InvalidOperationException();
            }

            public IDictionary<String, String> CustomizeExtendedProperties(IWidgetSignature widget)
            {
                throw new InvalidOperationException();
            }

            #endregion
        }
    }
}
