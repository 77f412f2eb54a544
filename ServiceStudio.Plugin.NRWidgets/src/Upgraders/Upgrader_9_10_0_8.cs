using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using static ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;

namespace ServiceStudio.Plugin.NRWidgets.Upgraders
{
    internal class Upgrader_9_10_0_8 : PluginAPI.AbstractUpgrader<Upgrader_9_10_0_8, ICustomWidget>
    {
        private static readonly StringProperty OldModeValue = new StringProperty("ForeachType", "", null, "", false, "", "", true, false, false);
        private static readonly StyleProperty OldStyleValue = new StyleProperty("Style", "", "", "", "", true, false);

        public override Version Version
        {
            get
            {
                return new Version(9, 10, 0, 8);
            }
        }

        protected override void ExecuteUpgrade(ICustomWidget widget)
        {
            if (widget == null)
            {
                return;
            }

            if (widget.GetCustomObjectDescriptor().GetGuid() == ListDescriptor.Instance.GetGuid())
            {
                SetModeValue(widget);
                SetStyleValue(widget);
            }
        }

        private void SetModeValue(ICustomWidget list)
        {
            string currentValue = OldModeValue.GetValue(list);
            // Only the exact string "1" maps to Mode.List; any other value, null included, becomes
            // Mode.Grid.
            ListDescriptor.ModeProperty.SetValue(list, currentValue == "1" ? Mode.List : Mode.Grid);
        }

        private void SetStyleValue(ICustomWidget list)
        {
            // Example: a preview text of foreach-compact becomes "list-compact", wrapped in
            // quotes. If no preview text is available, the style is kept as it was.
            string currentValue = OldStyleValue.GetExpression(list).TryGetPreviewText();
            if (currentValue != null)
            {
                ListDescriptor.StyleProperty.SetValue(list, $"\"{currentValue.Replace("foreach", "list")}\"");
            }
        }
    }
}
