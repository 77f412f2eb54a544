using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI.Model.UI;
using System;

namespace ServiceStudio.Plugin.NRWidgets.Upgraders
{
    internal class Upgrader_10_0_0_204 : PluginAPI.AbstractUpgrader<Upgrader_10_0_0_204, ICustomWidget>
    {
        public override Version Version
        {
            get
            {
                return new Version(10, 0, 0, 204);
            }
        }

        protected override void ExecuteUpgrade(ICustomWidget widget)
        {
            if (widget == null)
            {
                return;
            }

            // Labels are recognised by comparing this widget's descriptor GUID with the GUID of
            // the label descriptor's singleton.
            if (widget.GetCustomObjectDescriptor().GetGuid() == PluginAPI.Descriptors.CustomObjectDescriptor<LabelDescriptor>.Instance.GetGuid())
            {
                SetEmptyTargetWidgetIfInvalid(widget);
            }
        }

        private void SetEmptyTargetWidgetIfInvalid(ICustomWidget label)
        {
            var widget = LabelDescriptor.TargetWidgetProperty.GetValue(label) as ICustomWidget;
            if (widget == null)
            {
                return;
            }

            // A target that is a custom widget but not a generic input gets cleared; a missing or
            // non-custom target already returned above.
            bool isInputFieldWidget = widget.CustomWidgetDescriptor is PluginAPI.Descriptors.Builtin.IGenericInputWidgetDescriptor;

            if (!isInputFieldWidget)
            {
                LabelDescriptor.TargetWidgetProperty.SetValue(label, null);
            }
        }
    }
}
