using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using System;

namespace ServiceStudio.Plugin.Widgets.Upgraders
{
    class Upgrader_9_0_0_2 : AbstractUpgrader<Upgrader_9_0_0_2, ILegacyCustomWidget>
    {
        /// <summary>
        /// Reads the old property by its name "Text".
        /// </summary>
        private static readonly StringProperty OldLabelTextProperty = new StringProperty("Text", "");

        public override Version Version => new Version(9, 0, 0, 2);

        protected override void ExecuteUpgrade(ILegacyCustomWidget widget)
        {
            // Null widgets and widgets whose descriptor GUID differs from LabelDescriptor's are
            // left untouched.
            if (widget != null && ((AbstractCustomObjectDescriptor)widget.GetCustomObjectDescriptor()).GetGuid() == CustomObjectDescriptor<LabelDescriptor>.Instance.GetGuid())
            {
                SetLabelValue(widget);
            }
        }

        private void SetLabelValue(ILegacyCustomWidget label)
        {
            // An existing Value is kept. For example, an empty Value with old Text Hello becomes
            // the expression "Hello", quotes included.
            if (LabelDescriptor.ValueProperty.GetExpressionValue(label).IsEmpty())
            {
                string lastValue = OldLabelTextProperty.GetValue(label);
                if (!lastValue.IsEmpty())
                    LabelDescriptor.ValueProperty.SetValue(label, $"\"{lastValue}\"");
            }
        }
    }
}
