/*
 * Lists and validates the action that a node targets by name. A target is valid only if the base
 * check passes and the target reports itself visible from the referring object. Timer objects get
 * a narrower list of targets.
 */
using ServiceStudio.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    // PropType needs to implement IExecuteActionTarget
    // ObjectType needs to implement IReferer (currently limiting to objects implementing IObjectWithPropertiesReferedByName)
    public class ExecuteActionTargetPropertyDescriptor<ObjectType, PropType> : ReferedByNamePropertyDescriptor<ObjectType, PropType>, IExecuteActionTargetPropertyDescriptor
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
        where PropType : class, IExecuteActionTarget
    {
        public ExecuteActionTargetPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, PropType> propertyGetter, Action<ObjectType, PropType> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        // Check visibility
        protected override bool InnerIsValid(ObjectType obj, PropType value)
        {
            // The base check runs first, so IsVisibleOnReferer is called only when it passes.
            return base.InnerIsValid(obj, value) && value.IsVisibleOnReferer(obj);
        }

        protected override IEnumerable<PropType> InnerGetPredefinedValues(ObjectType obj)
        {
            IEnumerable<PropType> targets = base.InnerGetPredefinedValues(obj);

            if (obj is Timer)
            {
                // Timers are not offered action signatures or system actions; every other target
                // from the base list is kept.
                targets = targets.Where(target => !(target is AbstractActionSignature || target is global::ServiceStudio.Model.Flows.AbstractSystemAction));
            }
            return targets;
        }
    }
}
