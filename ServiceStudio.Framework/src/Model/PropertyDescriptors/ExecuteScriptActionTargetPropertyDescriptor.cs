/*
 * Handles a by-name reference from a node to an IExecuteScriptActionTarget. It adds one rule to
 * the base validation: the target must report itself visible from the referring object.
 */
using System;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ExecuteScriptActionTargetPropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget>
        where ObjectType : AbstractObject, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName
    {
        public ExecuteScriptActionTargetPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
                                                    Func<ObjectType, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> propertyGetter,
                                                    Action<ObjectType, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> propertySetter,
                                                    Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) :
            base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        protected override bool InnerIsValid(ObjectType obj, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget value)
        {
            // IsVisibleOnReferer runs only when the base check passes, and a target that fails
            // either check is invalid.
            return base.InnerIsValid(obj, value) && value.IsVisibleOnReferer(obj);
        }   
    }
}
