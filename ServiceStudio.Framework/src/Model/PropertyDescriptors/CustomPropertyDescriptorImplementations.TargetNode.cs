/*
 * Describes a link's target node: there is no root to draw predefined values from, and validity is
 * decided by AbstractNode.IsValidLinkTarget.
 */
#nullable disable
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class TargetNodePropertyDescriptor : ModelObjectPropertyDescriptor<AbstractLink, AbstractNode>
    {
        public TargetNodePropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractLink, PropertyMetadata> metadataGetter, Func<AbstractLink, AbstractNode> propertyGetter, Action<AbstractLink, AbstractNode> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        public override AbstractObject GetPredefinedValuesRoot(AbstractLink obj)
        {
            // Returning null means no object tree is offered as a source of candidate targets.
            return null;
        }

        protected override bool InnerIsValid(AbstractLink obj, AbstractNode value)
        {
            return AbstractNode.IsValidLinkTarget(obj, value);
        }
    }
}
