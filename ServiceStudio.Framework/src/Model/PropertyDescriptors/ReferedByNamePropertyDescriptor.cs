/*
 * Keeps a PreviousValue beside a reference held by name. When coercion drops a reference, the old
 * target is saved as a PreviousValue, so the string representation and the mandatory message can
 * still show the name that was used. An explicit set to null clears that record. Disabled nodes
 * are left out of the candidate values and count as empty.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Key property descriptor that is responsible to properly maintain the PreviousValue of the property.
    /// </summary>
    public class ReferedByNamePropertyDescriptor<ObjectType, PropType> : ModelObjectPropertyDescriptor<ObjectType, PropType>, IReferedByNamePropertyDescriptor
        where ObjectType : IObjectWithPropertiesReferedByName
        where PropType : class, IReferedByName
    {
        /// <summary>
        /// Reads the stored PreviousValue for an owner, or null when none is stored.
        /// </summary>
        public Func<ObjectType, PreviousValue> PreviousValueGetter { get; }
        /// <summary>
        /// Writes or clears the stored PreviousValue. The setters below pass null to clear it.
        /// </summary>
        public Action<ObjectType, PreviousValue> PreviousValueSetter { get; }

        public ReferedByNamePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, PropType> propertyGetter,
            Action<ObjectType, PropType> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter,
            Action<ObjectType, PreviousValue> previousValueSetter
            )
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
            PreviousValueGetter = previousValueGetter;
            PreviousValueSetter = previousValueSetter;
        }

        /// <summary>
        /// Resolves a remembered reference to the first descendant of the candidate root that
        /// matches the previous value. Returns null when nothing matches or there is no root.
        /// </summary>
        public virtual PropType GetValueByPreviousValue(ObjectType obj, PreviousValue previousValue)
        {
            var root = GetPredefinedValuesRoot(obj);

            if(root == null)
            {
                return null;
            }

            // Only the first match is returned, so if several children match, the earliest one
            // found wins.
            return root.GetAllChildrenOfType<PropType>().FirstOrDefault(referer => referer.IsMatchingPreviousValue(previousValue));
        }

        public PreviousValue GetPreviousValue(IObjectWithPropertiesReferedByName obj) => PreviousValueGetter((ObjectType)obj);

        /// <summary>
        /// Setting a non-null value leaves any stored PreviousValue untouched.
        /// </summary>
        protected override CommandResult SetValue(ObjectType obj, PropType propValue)
        {
            if (propValue == null)
            {
                // An explicit null means the user removed the reference, so the stored previous
                // name is discarded as well.
                PreviousValueSetter((ObjectType)obj, null);
            }

            return base.SetValue(obj, propValue);
        }

        /// <summary>
        /// Clears the reference like SetValue, but keeps the name that was used so verification can
        /// report it.
        /// </summary>
        protected CommandResult SetValueAndKeepPrevious(ObjectType obj, PropType propValue)
        {
            if (propValue == null)
            {
                // GetValue runs before base.SetValue, so the PreviousValue captures the target as
                // it was before clearing.
                PreviousValueSetter((ObjectType)obj, new PreviousValue(obj, GetValue(obj)));
            }

            return base.SetValue(obj, propValue);
        }

        /// <inheritdoc/>
        public override void CoerceValueAndKeepPrevious(ObjectType obj)
        {
            PropType value = GetValue(obj);
            if (value != null)
            {
                if (!CanConvertToModel(obj, value))
                {
                    SetValueAndKeepPrevious(obj, null);
                }
                else
                {
                    PropType convertedValue = ConvertToModel(obj, value);
                    // This is reference inequality, because PropType is a class. The property is
                    // rewritten only when ConvertToModel returns a different instance.
                    if (value != convertedValue)
                    {
                        SetValue(obj, convertedValue);
                    }
                }
            }
        }

        protected override String GetStringRepresentation(
            IObject obj,
            Object propValue,
            global::ServiceStudio.PluginAPI.Model.IContext context,
            Boolean forPredefinedValue,
            Boolean withExtraInfo)
        {
            if (obj != null)
            {
                // A PreviousValue passed in as the value is used first. Otherwise, unless a
                // predefined value is being rendered, any PreviousValue stored on the object
                // supplies the name, whatever propValue is.
                if ((propValue as PreviousValue ?? (forPredefinedValue ? null : GetPreviousValue((ObjectType)obj))) is PreviousValue previousValue)
                {
                    return previousValue.PreviousNameUsedInReference;
                }
            }

            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        /// <summary>
        /// When a previous name is stored, the message names it. For the anonymous structure type
        /// descriptor no message is produced at all. Without a stored name, the generic
        /// required-property message applies.
        /// </summary>
        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(ObjectType obj) =>
            PreviousValueGetter(obj) is var previousValue && previousValue != null
                ? this == AnonymousStructureAttribute.TypePropertyDescriptor.AsPropertyDescriptor ? Enumerable.Empty<VerifyMessage>()
                : new VerifyMessage(
                    obj,
                    this,
                    VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious,
                    GetDisplayName(obj),
                    obj.DisplayNameWithKind(),
                    previousValue.PreviousNameUsedInReference).ToEnumerable()
                : base.GetMandatoryVerifyMessages(obj);

        /// <summary>
        /// Types and anonymous structures pass without a name. Any other target needs a non-empty
        /// Name.
        /// </summary>
        protected override Boolean InnerIsValid(ObjectType obj, PropType value) =>
            value is AbstractType ||
            value is AnonymousStructure ||
            !StringUtils.IsEmpty(((PropType)value).AsAbstractObject.Name);

        /// <summary>
        /// Non-generic entry point: a value that is not a PropType is invalid before any further
        /// check.
        /// </summary>
        public Boolean IsValid(ObjectType obj, IReferedByName value)
            => value is PropType prop && base.IsValid(obj, prop);

        /// <summary>
        /// Lets another object report the missing reference as its own message. "Unknown" stands in
        /// when no previous name was stored.
        /// </summary>
        public VerifyMessage GetMandatoryValidationMessage(IObjectWithPropertiesReferedByName owner, IObject messageOwner, PropertyDescriptor messageOwnerProp)
        {
            var previousValue = GetPreviousValue(owner);
            return new VerifyMessage(
                messageOwner,
                messageOwnerProp,
                VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious,
                messageOwnerProp.GetDisplayName(messageOwner),
                messageOwner.DisplayNameWithKind(),
                previousValue == null ? "Unknown" : previousValue.PreviousNameUsedInReference
                );
        }

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            // Only for a custom event handler whose property type is a custom event: the event's
            // own description replaces the original when both are present.
            if (obj is CustomEventHandler && typeof(ICustomEvent).IsAssignableFrom(typeof(PropType)))
            {
                if (((CustomEventHandler)obj).Event != null)
                {
                    if (((CustomEventHandler)obj).Event.Description != null)
                    {
                        return ((CustomEventHandler)obj).Event.Description;
                    }
                }
            }

            return base.GetDescriptionOverride(obj, original);
        }

        private bool IsDisabledNode(PropType obj)
        {
            return obj is AbstractNode node && node.IsDisabled;
        }

        /// <summary>
        /// Candidate lists never offer disabled nodes.
        /// </summary>
        protected override IEnumerable<PropType> InnerGetPredefinedValues(ObjectType obj) => base.InnerGetPredefinedValues(obj).Where(n => !IsDisabledNode(n));

        /// <summary>
        /// A reference to a disabled node is treated exactly like no value.
        /// </summary>
        protected override bool IsEmpty(ObjectType obj, PropType value) => IsDisabledNode(value) || base.IsEmpty(obj, value);
    }
}
