/*
 * Two descriptors for a switch condition's expression and link that skip verification whenever the
 * condition is marked IsUnused. The expression descriptor returns before any base validation, so
 * no messages are added. The link descriptor returns an empty sequence instead of the base
 * mandatory-value messages. For a used condition, both defer entirely to their base classes.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class SwitchConditionExpressionPropertyDescriptor : ExpressionPropertyDescriptor<SwitchCondition>
    {
        public SwitchConditionExpressionPropertyDescriptor(PropertyDescriptorInfo info, Func<SwitchCondition, PropertyMetadata> metadataGetter, Func<SwitchCondition, ServiceStudio.Expressions.AbstractExpression> propertyGetter, Action<SwitchCondition, ServiceStudio.Expressions.AbstractExpression> propertySetter, Func<SwitchCondition, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata, bool translateByDefault)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, translateByDefault)
        {
        }

        public override void Validate(SwitchCondition owner, Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            // An unused condition adds no messages, even if its expression is empty or invalid.
            if (owner.IsUnused)
            {
                return;
            }
            base.Validate(owner, addMessage);
        }
    }

    public class SwitchConditionLinkPropertyDescriptor : ModelObjectPropertyDescriptor<SwitchCondition, ServiceStudio.Model.Links.Condition>
    {
        public SwitchConditionLinkPropertyDescriptor(PropertyDescriptorInfo info, Func<SwitchCondition, PropertyMetadata> metadataGetter, Func<SwitchCondition, ServiceStudio.Model.Links.Condition> propertyGetter, Action<SwitchCondition, ServiceStudio.Model.Links.Condition> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override IEnumerable<ServiceStudio.Verify.VerifyMessage> GetMandatoryVerifyMessages(SwitchCondition obj)
        {
            // An unused condition is not required to have a link, so a missing one is not
            // reported.
            if (obj.IsUnused)
            {
                return Enumerable.Empty<ServiceStudio.Verify.VerifyMessage>();
            }
            return base.GetMandatoryVerifyMessages(obj);
        }
    }
}
