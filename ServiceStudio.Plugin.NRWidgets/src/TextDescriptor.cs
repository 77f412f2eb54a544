/*
 * Makes a text widget descriptor that registers itself with the widget factory when constructed
 * and hands out a rendering definition. That definition takes its module name, script bundle and
 * stylesheet from the owning widgets plugin, and its component name from a fixed constant.
 */
using System.Collections.Generic;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;

using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;


namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{5E75AA88-F689-4381-BAB0-A488817D2CDE}")]
    sealed class TextDescriptor : CustomWidgetDescriptor<TextDescriptor>, ITextDescriptor
    {

        /// <summary>
        /// Registration is a side effect of construction, so the factory learns of this descriptor
        /// only once an instance exists.
        /// </summary>
        public TextDescriptor() => ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<ITextDescriptor>(this);

        /// <summary>
        /// Each call binds a new definition to this descriptor; its values are read through the
        /// owner rather than copied.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition() => new RenderingDefinition(this);


        class RenderingDefinition : IWidgetRenderingDefinition
        {
            const string ComponentName = "Text";

            readonly TextDescriptor owner;


            public RenderingDefinition(TextDescriptor owner)
                => this.owner = owner;


            /// <summary>
            /// The cast throws if the owner plugin is not a WidgetsPluginDescriptor.
            /// </summary>
            protected WidgetsPluginDescriptor PluginDescriptor => (WidgetsPluginDescriptor)this.owner.OwnerPlugin;

            /// <summary>
            /// A prefix of "widgets" gives "widgets/Text".
            /// </summary>
            string IWidgetRenderingDefinition.ModuleName                             => this.PluginDescriptor.ModuleNamePrefix + "/Text";
            /// <summary>
            /// A new one-element array is built on every read.
            /// </summary>
            string[] IWidgetRenderingDefinition.JavascriptFileNames                  => [
                this.PluginDescriptor.JavascriptBundleName
            ];
            string IWidgetRenderingDefinition.CssFileName                            => this.PluginDescriptor.StylesheetBundleName;
            string IWidgetRenderingDefinition.ComponentName                          => ComponentName;

            /// <summary>
            /// The text widget adds no properties of its own to what it renders, as the base rendering definition.
            /// </summary>
            IDictionary<string, object> IWidgetRenderingDefinition.CustomizeProperties(IWidgetSignature widget) => new Dictionary<string, object>();
            /// <summary>
            /// Each call returns a fresh, empty dictionary.
            /// </summary>
            IDictionary<string, string> IWidgetRenderingDefinition.CustomizeExtendedProperties(IWidgetSignature widget) => new Dictionary<string, string>();
        }
    }


}
