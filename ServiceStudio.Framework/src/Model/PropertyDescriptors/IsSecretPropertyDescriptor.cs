/*
 * Describes the "Is secret" boolean of a site property, with a fixed display name and description.
 * Its setter asks the user before any change. Turning the flag on while a default value exists
 * needs Ok and clears the default, and turning it off can be cancelled. A declined prompt or an
 * unchanged value returns null without calling the base setter.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class IsSecretPropertyDescriptor : BooleanPropertyDescriptor<SiteProperty>
    {
        public IsSecretPropertyDescriptor(PropertyDescriptorInfo info, Func<Interfaces.IObject, PropertyMetadata> metadataGetter, Func<SiteProperty, bool> propertyGetter, Action<SiteProperty, bool> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        public override string GetDescriptionOverride(Interfaces.IObject obj, string original)
        {
            return "Use this attribute to store secrets. For security reasons, the default value can’t be changed when set to Yes. Go to the app configurations section to do so.";
        }

        protected override CommandResult SetValue(SiteProperty obj, bool value)
        {
            var old = GetValue(obj);
            // No change means no prompt and no command.
            if (value == old)
            {
                return null;
            }

            // With no default value, turning the flag on proceeds without a prompt. The default is
            // cleared before base.SetValue runs.
            if (value && obj.DefaultValue != null)
            {
                var aggregator = Runtime.Instance.GetAggregator(obj.OwnerESpace);
                var result = Runtime.Instance.ShowMessage(aggregator, ModelMessageId.SetSitePropertyAsSecret, obj.Name);
                if (result == ShowMessageResult.Ok)
                {
                    obj.SetDefaultValue(null);
                }
                else
                {
                    return null;
                }
            }

            if (!value)
            {
                var aggregator = Runtime.Instance.GetAggregator(obj.OwnerESpace);
                var result = Runtime.Instance.ShowMessage(aggregator, ModelMessageId.SetSitePropertyAsNonSecret, obj.Name);
                // This prompt aborts only on Cancel, whereas the prompt above proceeds only on Ok.
                if (result == ShowMessageResult.Cancel)
                {
                    return null;
                }
            }

            return base.SetValue(obj, value);
        }

        public override string GetDisplayName(Interfaces.IObject obj)
        {
            return "Is secret";
        }
    }
}
