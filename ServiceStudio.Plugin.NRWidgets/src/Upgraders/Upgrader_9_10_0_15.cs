using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using static ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;
using BridaNia.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets.Upgraders
{
    internal class Upgrader_9_10_0_15 : PluginAPI.AbstractUpgrader<Upgrader_9_10_0_15, ICustomWidget>
    {

        /// <summary>
        /// Definitions built with the old property names, used here only to read the values stored
        /// under those names.
        /// </summary>
        private static readonly ExpressionProperty<bool> OldShowModalValue = new ExpressionProperty<bool>("ShowModal", "", BridaNia.Model.Plugins.PropertyType.Boolean, "", false, false, "", true);
        private static readonly StyleProperty OldStyleValue = new StyleProperty("Style", "", "", "", "", true, false);

        public override Version Version
        {
            get
            {
                return new Version(9, 10, 0, 15);
            }
        }

        protected override void ExecuteUpgrade(ICustomWidget widget)
        {
            if (widget == null)
            {
                return;
            }
            
            if (widget.GetCustomObjectDescriptor().GetGuid() == PopupDescriptor.Instance.GetGuid())
            {
                SetShowPopupValue(widget);
                SetStyleValue(widget);
            }
        }

        private void SetShowPopupValue(ICustomWidget popup)
        {
            string portalValue = OldShowModalValue.GetExpressionValue(popup);
            PopupDescriptor.ShowPopupProperty.SetValue(popup, portalValue);
        }

        private void SetStyleValue(ICustomWidget popup)
        {
            // Example: a preview text of modal-large becomes "popup-large", stored with quotes as
            // a string literal expression. Every occurrence of modal is replaced. A null preview
            // leaves the style untouched.
            string currentValue = OldStyleValue.GetExpression(popup).TryGetPreviewText();
            if (currentValue != null)
            {
                PopupDescriptor.StyleProperty.SetValue(popup, $"\"{currentValue.Replace("modal", "popup")}\"");
            }
        }
    }
}
