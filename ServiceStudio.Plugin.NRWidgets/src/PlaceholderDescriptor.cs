/*
 * Describes a placeholder widget that registers itself with the widget factory as the
 * IPlaceholderDescriptor implementation when it is constructed. Its rendering definition does not
 * store its own settings. It reads the module prefix, script bundle and stylesheet bundle from the
 * owning plugin's descriptor each time one is requested. Property customization is not supported
 * and throws.
 */
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.NRWidgets
{

    [CustomObject("{E7D83826-6F66-42CC-9CE0-72AE246F4FD9}")]
    sealed class PlaceholderDescriptor : CustomWidgetDescriptor<PlaceholderDescriptor>, IPlaceholderDescriptor
    {
        public PlaceholderDescriptor()
        {
           
            // Because registration happens in the constructor, the factory can resolve
            // IPlaceholderDescriptor only after an instance has been constructed.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IPlaceholderDescriptor>(this);
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            // Each call builds a new definition that holds this descriptor as its owner.
            return new RenderingDefinition(this);
        }


        class RenderingDefinition : IWidgetRenderingDefinition
        {

            private const string ComponentName = "Placeholder";

            private readonly PlaceholderDescriptor owner;

            public RenderingDefinition(PlaceholderDescriptor owner)
            {
                this.owner = owner;

            }

            protected WidgetsPluginDescriptor PluginDescriptor
            {
                // This cast requires the owning plugin to be a WidgetsPluginDescriptor; otherwise
                // every property that uses it throws InvalidCastException.
                get { return (WidgetsPluginDescriptor)owner.OwnerPlugin; }
            }

            string IWidgetRenderingDefinition.ModuleName
            {
                // With this plugin's prefix the module name becomes
                // "BridaNia/ReactWidgets/Placeholder".
                get { return PluginDescriptor.ModuleNamePrefix + "/Placeholder"; }
            }

            string[] IWidgetRenderingDefinition.JavascriptFileNames
            {
                // A new one-element array is created on every read.
                get { return new string[] { PluginDescriptor.JavascriptBundleName }; }
            }

            string IWidgetRenderingDefinition.CssFileName
            {
                get { return PluginDescriptor.StylesheetBundleName; }
            }

            string IWidgetRenderingDefinition.ComponentName
            {
                get { return ComponentName; }
            }

            IDictionary<string, object> IWidgetRenderingDefinition.CustomizeProperties(IWidgetSignature widget)
            {

                // Every call throws NotSupportedException for any widget, so no property map is
                // ever returned.
                throw new NotSupportedException();
            }

            IDictionary<string, string> IWidgetRenderingDefinition.CustomizeExtendedProperties(IWidgetSignature widget)
            {
                throw new NotSupportedException();
            }
        }
    }
}
