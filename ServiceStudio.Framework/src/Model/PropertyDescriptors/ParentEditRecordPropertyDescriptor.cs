/*
 * Describes a web widget property that names its validation parent. Candidates are searched from
 * the widget's owner. A value is valid only when it has validation behavior and also passes the
 * base by-name checks. Web blocks are displayed by their plain name. ValidateValue applies the
 * same validation-behavior rule on its own and reports an InvalidValidationParent message through
 * the supplied callback, so verification can collect it.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ParentEditRecordPropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, IValidationWidget>
        where ObjectType : AbstractWebWidget, IObjectWithPropertiesReferedByName
    {
        public ParentEditRecordPropertyDescriptor(PropertyDescriptorInfo info,
                                                Func<ObjectType, PropertyMetadata> metadataGetter,
                                                Func<ObjectType, IValidationWidget> propertyGetter,
                                                Action<ObjectType, IValidationWidget> propertySetter,
                                                Func<ObjectType, PreviousValue> previousValueGetter,
                                                Action<ObjectType, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        public override AbstractObject GetPredefinedValuesRoot(ObjectType obj)
        {
            // Candidate validation parents are searched from the widget's owner.
            return ((AbstractWidget)obj).Owner.AsAbstractObject;
        }

        protected override bool InnerIsValid(ObjectType obj, IValidationWidget value)
        {
            // Targets without validation behavior are rejected before any base checks.
            if (!value.HasValidationBehavior)
            {
                return false;
            }

            // A target with validation behavior must still pass the inherited by-name validation.
            return base.InnerIsValid(obj, value);
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, IValidationWidget propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // Web blocks show their plain name in place of the base representation.
            var webBlock = propValue as Nodes.WebBlock;
            if (webBlock != null)
            {
                return webBlock.Name;
            }
            return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        /// <summary>
        /// Only a set value is checked; a missing parent raises no message here.
        /// </summary>
        public void ValidateValue(IWidget widget, Action<VerifyMessage> addMessage)
        {
            // The explicit cast accepts null, but a non-null value that is not an
            // IValidationWidget would throw.
            IValidationWidget value = (IValidationWidget)GetValue(widget);
            if (value != null && !value.HasValidationBehavior)
            {
                // The message carries two arguments: the chosen parent's display name, then this
                // property's display name for the widget.
                addMessage(new VerifyMessage(widget, this, VerifyMessageId.InvalidValidationParent, new[] { value.AsAbstractObject.DisplayName, GetDisplayName(widget) }));
            }
        }
    }
}
