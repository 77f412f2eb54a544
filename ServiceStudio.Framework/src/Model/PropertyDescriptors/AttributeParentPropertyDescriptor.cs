/*
 * Describes a property whose value is an attribute chosen from the record type of a source list.
 * The offered and accepted attributes come from the record element type of that source list
 * expression, which a separate getter supplies. A value counts as valid only when it is one of
 * that record's attributes. A value that is itself record-typed counts as empty when any of its
 * record's attributes has no type.
 */
using System;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public partial class AttributeParentPropertyDescriptor<ObjectType> : ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> where ObjectType : AbstractObject, IReferer
    {
        /// <summary>
        /// Reads the list expression whose record element type supplies the choosable attributes.
        /// It is passed through AndCheckNotNull before being stored.
        /// </summary>
        protected readonly Func<ObjectType, AbstractExpression> sourceListPropertyGetter;
        public AttributeParentPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractAttribute> propertyGetter, Action<ObjectType, AbstractAttribute> propertySetter, Func<ObjectType, AbstractExpression> sourceListPropertyGetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
            this.sourceListPropertyGetter = sourceListPropertyGetter.AndCheckNotNull();
        }

        public AbstractRecord GetFieldRecordType(ObjectType obj)
        {
            return GetFieldRecordType(GetValue(obj));
        }

        /// <summary>
        /// Returns the attribute's type when it is a record, and null for a null attribute or a
        /// non-record type.
        /// </summary>
        protected AbstractRecord GetFieldRecordType(AbstractAttribute field)
        {
            if (field != null)
            {
                return field.AttributeType as AbstractRecord;
            }
            return null;
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            // Only null or an attribute can be converted into this property's value.
            return propValue == null || propValue is AbstractAttribute;
        }

        // Attribute parent popup only shows headers by record and only shows attributes of those records

        public override AbstractObject GetPredefinedValuesRoot(ObjectType obj)
        {
            AbstractExpression sourceRecordList = sourceListPropertyGetter.Invoke(obj);
            // Returns null when no source list is set or when its element type is not a record.
            return sourceRecordList == null ? null : sourceRecordList.GetRecordListElementType() as AbstractRecord;
        }

        protected override bool InnerIsValid(ObjectType obj, AbstractAttribute value)
        {
            var sourceRecord = GetPredefinedValuesRoot(obj) as AbstractRecord;

            // Without a source record no value is valid. Otherwise the value must appear among
            // that record's attributes.
            return sourceRecord != null && sourceRecord.GetAttributes().Contains(value);
        }

        protected override bool IsEmpty(ObjectType obj, AbstractAttribute value)
        {
            if (value == null)
                return true;
            // u.x is empty if assign u to another variable
            var recordAttribute = GetFieldRecordType(value);
            if (recordAttribute != null)
                return recordAttribute.GetAttributes().Any(attr => attr.AttributeType == null); // can't compare record attributes to empty
            return false;
        }
        
        /// <summary>
        /// Subclasses override this. The base always includes the parent name.
        /// </summary>
        public virtual bool IncludeSourceAttributeParentName(ObjectType obj)
        {
            return true;
        }
    }
}
