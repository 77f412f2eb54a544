/*
 * Describes the Links.Named value of a Nodes.Outcome, which is referred to by name and keeps a
 * previous value through its own getter and setter. Predefined choices are looked up from the
 * outcome's parent's parent. A value is valid only when its name is not empty, and no editors are
 * shown for it.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class OutcomeNodeLinkPropertyDescriptor : ReferedByNamePropertyDescriptor<Nodes.Outcome, Links.Named>
    {
        public OutcomeNodeLinkPropertyDescriptor(PropertyDescriptorInfo info,
                                                 Func<Nodes.Outcome, PropertyMetadata> metadataGetter,
                                                 Func<Nodes.Outcome, Links.Named> propertyGetter,
                                                 Action<Nodes.Outcome, Links.Named> propertySetter,
                                                 Func<Nodes.Outcome, PreviousValue> previousValueGetter,
                                                 Action<Nodes.Outcome, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        public override AbstractObject GetPredefinedValuesRoot(Nodes.Outcome obj)
        {
            // The root is one level above the outcome's parent, so choices come from that wider
            // scope and not only from the parent's children.
            return obj.Parent.AsAbstractObject.GetParent();
        }

        protected override bool InnerIsValid(Nodes.Outcome obj, Links.Named value)
        {
            // A link whose name is empty is invalid even if a link object is present.
            return !value.Name.IsEmpty();
        }

        public override bool ShowEditors(IObject obj)
        {
            return false;
        }
    }
}
