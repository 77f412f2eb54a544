/*
 * Selects the attribute a combo box uses, working in one of two modes. With a source record list,
 * it behaves like the base descriptor and offers that record's attributes. Without one, it offers
 * the singleton anonymous structure field of each entity in the eSpace and accepts only
 * entity-typed attributes. A PreviousValue holds the name last used in the reference. It supplies
 * the displayed text when the value is null and is used to find a matching entity by name.
 */
using static global::ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using StringUtils = BridaNia.RuntimeCommon.StringUtils;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed partial class ComboBoxAttributeParentPropertyDescriptor : AttributeParentPropertyDescriptor<ComboBox>, IReferedByNamePropertyDescriptor
    {
        private readonly Func<ComboBox, PreviousValue> previousValueGetter;
        private readonly Action<ComboBox, PreviousValue> previousValueSetter;
        /// <summary>
        /// The source getter handed to the base reads the combo box's record list through the given
        /// expression descriptor, so the list chosen there switches this property between its two
        /// modes.
        /// </summary>
        public ComboBoxAttributeParentPropertyDescriptor(PropertyDescriptorInfo info, Func<ComboBox, PropertyMetadata> metadataGetter, Func<ComboBox, AbstractAttribute> propertyGetter, Action<ComboBox, AbstractAttribute> propertySetter, Func<ComboBox, PreviousValue> previousValueGetter, Action<ComboBox, PreviousValue> previousValueSetter, ExpressionPropertyDescriptor<ComboBox> sourceRecordListPropertyDescriptor)
            : base(info, metadataGetter, propertyGetter, propertySetter, (obj) => {
                return sourceRecordListPropertyDescriptor.GetValue(obj);
            })
        {
            this.previousValueGetter = previousValueGetter;
            this.previousValueSetter = previousValueSetter;
        }

        public PreviousValue GetPreviousValue(IObjectWithPropertiesReferedByName obj)
        {
            // The cast throws InvalidCastException when the object is not a ComboBox.
            return previousValueGetter((ComboBox)obj);
        }

        public override bool ShowEditors(IObject obj)
        {
            return false;
        }

        /// <summary>
        /// Shows the attribute type's icon when there is one, and the base icon otherwise.
        /// </summary>
        protected override Icon GetIconForValue(AbstractAttribute propValue)
        {
            if (propValue.AttributeType == null) return base.GetIconForValue(propValue);

            return propValue.AttributeType.Icon;
        }

        protected override string InnerGetStringRepresentation(ComboBox obj, AbstractAttribute propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (sourceListPropertyGetter(obj) != null) 
                return null; // don't prepend header to element display

            // When the value is null, the name last used in the reference is displayed, or null
            // when there is no previous value.
            if (propValue == null)
            {
                PreviousValue previousValue = previousValueGetter(obj);
                if (previousValue != null)
                    return previousValue.PreviousNameUsedInReference;
                return null;
            }
            return propValue.Name;
        }

        protected override IEnumerable<PredefinedValue> SortPredefinedValues(IEnumerable<PredefinedValue> predefinedValues)
        {
            // Returns the values unsorted, keeping the order of InnerGetPredefinedValues, which
            // sorts the entities itself.
            return predefinedValues;
        }

        protected override bool InnerIsValid(ComboBox obj, AbstractAttribute value)
        {
            // With no source list, only attributes whose type is an entity are valid. Otherwise
            // the base check against the source record's attributes applies.
            if (sourceListPropertyGetter(obj) == null)
            {
                return value.AttributeType is AbstractEntity;
            }
            return base.InnerIsValid(obj, value);
        }

        protected override IEnumerable<AbstractAttribute> InnerGetPredefinedValues(ComboBox obj)
        {
            // Only entities that have a singleton anonymous structure are considered. Each
            // entity's structure field must also pass IsValid, and the entities are ordered by
            // their default comparison.
            return obj.OwnerESpace.GetAllChildrenOfType<AbstractEntity>().Where(e => e.SingletonAnonymousStructure != null && IsValid(obj, e.SingletonAnonymousStructureField)).OrderBy(e => e).Select(e => e.SingletonAnonymousStructureField).Cast<AbstractAttribute>();
        }

        protected override bool IsEmpty(ComboBox obj, AbstractAttribute value)
        {
            if (value == null)
                return true;
            // u.x is empty if assign u to another variable
            var recordAttribute = GetFieldRecordType(value);
            if (recordAttribute != null)
                return recordAttribute.GetAttributes().Any(attr => attr.AttributeType == null); // can't compare record attributes to empty
            return false;
        }

        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(ComboBox obj)
        {
            // A record-typed value lets its record produce the mandatory messages for this
            // referer. Otherwise the base rules apply.
            var recordAttribute = GetFieldRecordType(obj);
            if (recordAttribute != null)
            {
                return recordAttribute.GetMandatoryMessagesForReferer(obj, this);
            }
            return base.GetMandatoryVerifyMessages(obj);
        }

        public AbstractAttribute GetValueByPreviousValue(ComboBox obj, PreviousValue previousValue)
        {
            // Matches the previous name case-insensitively against each entity's name as
            // referenced from the combo box. An entity without a singleton anonymous structure is
            // passed to IsValid as null and so is rejected.
            var entity = obj.OwnerESpace.GetAllChildrenOfType<AbstractEntity>().FirstOrDefault(ent => StringUtils.EqualsIgnoreCase(previousValue.PreviousNameUsedInReference, ent.GetNameUsedInReference(obj)) && IsValid(obj, ent.SingletonAnonymousStructure != null ? ent.SingletonAnonymousStructureField : null));
            return entity != null ? entity.SingletonAnonymousStructureField : null;
        }

        public bool IsValid(ComboBox comboBox, IReferedByName renamedObj)
        {
            var attribute = renamedObj as AbstractAttribute;
            // A renamed object that is not an attribute is never valid for this property.
            return attribute != null && base.IsValid(comboBox, attribute);
        }

        public override bool IncludeSourceAttributeParentName(ComboBox obj)
        {
            // The parent name is included only in source-list mode. Without a list the value is
            // shown by its own name.
            return sourceListPropertyGetter(obj) != null;
        }

        protected override bool AllowToSetValueWhenReadOnly
        {
            // when list reduced, source child gets removed an can get reset to null while the container is read only
            get { return true; }
        }
    }
}
