/*
 * Describes a boolean property as a fixed two-choice list. The choices are true and false, in that
 * order, and they are offered even when no value providers are involved. Each choice is displayed
 * as "Yes" for true or "No" for false.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class BooleanPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, bool> where ObjectType : IObject
    {
        public BooleanPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, bool> propertyGetter, Action<ObjectType, bool> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        { }

        /// <summary>
        /// Always returning true means the Yes/No choices are offered regardless of any providers.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            return true;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // The order of this array sets the display order, with true ("Yes") first and false
            // ("No") second.
            return new PredefinedValue[]
            {
                ToPresenter(obj, true, null), 
                ToPresenter(obj, false, null), 
            };
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, bool propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return propValue ? "Yes" : "No";
        }
    }
}
