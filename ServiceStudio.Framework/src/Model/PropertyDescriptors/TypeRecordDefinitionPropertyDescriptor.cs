using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// When the data type is "Record List Type" (or "Record Type")
    /// </summary>
    public partial class TypeRecordDefinitionPropertyDescriptor<ObjectType, TypeClass> : ReferedByNamePropertyDescriptor<ObjectType, AbstractType>, ITypeRecordDefinitionPropertyDescriptor
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
        where TypeClass : AbstractType
    {
        private readonly Func<ObjectType, PreviousValue> previousValueGetter;
        private new readonly Func<ObjectType, TypeClass> propertyGetter;
        private readonly Action<ObjectType, TypeClass> propertySetter;
        private TypePropertyDescriptor<ObjectType, TypeClass> typeProperty;
        private bool dataTypePropertyIsOmitted;
        // chosen: the tree holds no value for this (GetDisplayName: for basic lists the edited value is an element type)
        private const string DisplayNameForListTypes = "Element Type";
        /// <summary>
        /// The explicit interface member exposes the companion type descriptor so callers can reach
        /// the outer data type property from this record/list descriptor.
        /// </summary>
        PropertyDescriptor ITypeRecordDefinitionPropertyDescriptor.TypePropertyDescriptor
        {
            get { return typeProperty; }
        }

        /// <summary>
        /// The base descriptor works on the inner record or element type, while the stored property
        /// holds the outer type. The lambdas passed to base convert between the two on every get
        /// and set.
        /// </summary>
        public TypeRecordDefinitionPropertyDescriptor(TypePropertyDescriptor<ObjectType, TypeClass> typeProperty, PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, TypeClass> propertyGetter, Action<ObjectType, TypeClass> propertySetter,
                                                      Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter, bool dataTypePropertyIsOmitted)
            : base(info, metadataGetter, obj =>
                    GetValue(propertyGetter, obj), (obj, prop) => SetValue(propertyGetter, propertySetter, previousValueGetter, previousValueSetter, obj, prop),
                    obj => GetPreviousValue(previousValueGetter, obj, typeProperty), previousValueSetter)
        {
            this.typeProperty = typeProperty;
            this.propertyGetter = propertyGetter;
            this.propertySetter = propertySetter;
            this.previousValueGetter = previousValueGetter;
            this.dataTypePropertyIsOmitted = dataTypePropertyIsOmitted;
        }

        /// <summary>
        /// Reading unwraps the outer type to the part this descriptor edits. A record gives itself,
        /// a list gives its element type, and any other type gives null.
        /// </summary>
        private static AbstractType GetValue(Func<ObjectType, TypeClass> propertyGetter, ObjectType obj)
        {
            AbstractType typeValue = propertyGetter(obj);
            if (typeValue is AnonymousStructure)
                return (AnonymousStructure)typeValue;
            if (typeValue is ListType)
                return ((ListType)typeValue).ElementType;
            return null;
        }

        /// <summary>
        /// The previous value describes the outer type, so its names are mapped to the inner record
        /// or element names. With no stored previous value, the list's own previous element value
        /// is tried instead.
        /// </summary>
        private static PreviousValue GetPreviousValue(Func<ObjectType, PreviousValue> previousValueGetter, ObjectType obj, TypePropertyDescriptor<ObjectType, TypeClass> typeProp)
        {
            PreviousValue previousValue = previousValueGetter(obj);
            if (previousValue != null)
            {
                if (AnonymousStructure.IsAnonymousStructureName(previousValue.PreviousName))
                {
                    return GetPreviousValueFromPreviousType(previousValue, AnonymousStructure.GetAttributeNames);
                }
                if (ListType.IsRecordListTypeName(previousValue.PreviousName))
                {
                    return GetPreviousValueFromPreviousType(previousValue, ListType.GetRecordElementTypeName);
                }
            }
            else
            {
                AbstractType typeValue = (AbstractType)typeProp.GetValue(obj);
                if (typeValue is ListType && ((ListType)typeValue).PreviousElementTypeValue != null)
                {
                    PreviousValue elementPreviousValue = ((ListType)typeValue).PreviousElementTypeValue;
                    if (AnonymousStructure.IsAnonymousStructureName(elementPreviousValue.PreviousName))
                    {
                        return GetPreviousValueFromPreviousType(((ListType)typeValue).PreviousElementTypeValue, AnonymousStructure.GetAttributeNames);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both the plain previous name and the name used in references are mapped, so they stay
        /// consistent with each other.
        /// </summary>
        private static PreviousValue GetPreviousValueFromPreviousType(PreviousValue previousTypeValue, Func<string,string> getPreviousName)
        {
            return new PreviousValue(getPreviousName(previousTypeValue.PreviousName), getPreviousName(previousTypeValue.PreviousNameUsedInReference));
        }

        private TypeKind GetTypeKind(ObjectType obj)
        {
            return GetTypeKind(propertyGetter, previousValueGetter, obj);
        }

        private static TypeKind GetTypeKind(Func<ObjectType, TypeClass> propertyGetter, Func<ObjectType, PreviousValue> previousValueGetter, ObjectType obj)
        {
            TypeClass value = propertyGetter(obj);
            PreviousValue previousValue = previousValueGetter(obj);
            return GetTypeKind(value, previousValue);
        }

        /// <summary>
        /// The generic type argument decides first. Only when it is not a list or record type do
        /// the stored value and then the previous name choose the kind.
        /// </summary>
        private static TypeKind GetTypeKind(TypeClass value, PreviousValue previousValue)
        {
            if (typeof(ListType).IsAssignableFrom(typeof(TypeClass)))
                return TypeKind.RecordList;
            if (typeof(AbstractRecord).IsAssignableFrom(typeof(TypeClass)))
                return TypeKind.Record;

            // A present value is trusted over any previous name.
            if (value != null)
                return value.UnderlyingTypeForPropertiesPresenter;

            // If there is a previous value, we are in Deprecated or Obsolete. So, let's try to infer the data type from that value.
            if (previousValue != null)
            {
                if (ListType.IsRecordListTypeName(previousValue.PreviousName))
                    return TypeKind.RecordList;
                if (ListType.IsBasicListTypeName(previousValue.PreviousName))
                    return TypeKind.BasicList;
                // If it wasn't a record list, nor a basic one, it should be a record.
                return TypeKind.Record;
            }
            // If there was no data type, assume it is a default Record Type (assumption).
            return TypeKind.Record;
        }

        /// <summary>
        /// Writing builds the outer type from the edited inner value. With a basic list the value
        /// is wrapped in a list type. With a record list the record's list type is taken.
        /// </summary>
        private static void SetValue(Func<ObjectType, TypeClass> propertyGetter, Action<ObjectType, TypeClass> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter, ObjectType obj, AbstractType propValue)
        {
            TypeKind typeKind = GetTypeKind(propertyGetter, previousValueGetter, obj);
            AbstractType value;
            if (typeKind == TypeKind.BasicList)
            {
                // when setting a list type, accept null values as well
                value = propValue == null ? BasicTypes.GetUnknownListType(obj.OwnerESpace) : obj.OwnerESpace.GetListType(propValue);
            }
            else
            {
                // This cast assumes any non-basic-list kind receives a record or null. Another
                // type here throws InvalidCastException.
                AbstractRecord record = (AbstractRecord)propValue;
                if (record is AbstractNamedRecord namedRecord)
                {
                    // A named record is replaced by its singleton anonymous structure, so the
                    // stored type is always the anonymous form.
                    record = namedRecord.SingletonAnonymousStructure;
                }
                if (typeKind == TypeKind.Record)
                {
                    // when setting a record type, accept null values as well
                    value = record == null ? BasicTypes.GetUnknownRecordType(obj.OwnerESpace) : record;
                }
                else
                {
                    // when setting a list record type, accept null values as well
                    value = record == null ? BasicTypes.GetUnknownRecordListType(obj.OwnerESpace) : record.Deprecated_RecordListType;
                }
            }
            // The result is cast to the generic argument, so value and type argument must agree.
            // For example, a record list value only fits a TypeClass that accepts ListType.
            propertySetter(obj, (TypeClass)value);
        }

        public override bool IsReadOnly(IObject obj)
        {
            if (base.IsReadOnly(obj))
                return true;

            // This check runs before the value checks, so an omitted data type makes the contents
            // editable even when no type or previous type exists.
            if (dataTypePropertyIsOmitted)
                return false; // when data type isn't present in the XML, all of its contents become editable

            TypeClass value = propertyGetter((ObjectType)obj);
            // readonly if there is neither a type nor a previous type
            // editable if it's a list/record type
            if (value == null)
                return PreviousValueGetter((ObjectType)obj) == null;
            // A non-compound type is read-only. Compound types (list/record) are editable unless
            // they are named records.
            return value != null && !(value is ICompoundType) || value is AbstractNamedRecord;
        }

        /// <summary>
        /// A null inner value counts as empty only when there is something to edit: a compound
        /// type, a previous type, or an omitted data type.
        /// </summary>
        protected override bool IsEmpty(ObjectType obj, AbstractType value)
        {
            if (value == null)
            {
                TypeClass valueTyped = propertyGetter(obj);
                // if it is a list/record type, empty if it has no attributes
                // if it has a previous type, empty if it doesn't have attributes
                return valueTyped is ICompoundType || PreviousValueGetter(obj) != null || (valueTyped == null && dataTypePropertyIsOmitted);
            }
            if (value is AnonymousStructure anonymousStructure)
                // empty if any of the attributes has no data type
                return anonymousStructure.Attributes.Any(field => field.Type == null);
            return false;
        }

        /// <summary>
        /// A Concrete Type is a type with 1 name, such as Text, Boolean, MyStructure, etc
        /// An Non-Concrete Type would be an EntityIdentifier, or a Generic Type Parameter ("&lt;&gt;") because they can represented by multiple names
        /// </summary>
        static bool IsConcreteType(AbstractType type)
        {
            // Generic, unknown and entity identifier types are excluded because each stands for
            // more than one name and so cannot be offered as a single choice.
            if (type is AbstractGenericType       ||
                type is BasicTypes.UnknownList     ||
                type is BasicTypes.UnknownRecord   ||
                type is BasicTypes.UnknownRecordList ||
                type is BasicTypes.TextEntityIdentifier           ||
                type is BasicTypes.LongIntegerEntityIdentifier    ||
                type is BasicTypes.EntityIdentifier)
                return false;
            return true;
        }

        /// <summary>
        /// Basic lists offer the concrete types from the outer type descriptor. Record and
        /// record-list kinds offer the named records of the owning eSpace.
        /// </summary>
        protected override IEnumerable<AbstractType> InnerGetPredefinedValues(ObjectType obj)
        {
            if (GetTypeKind(propertyGetter, previousValueGetter, obj) == TypeKind.BasicList)
            {
                // when basic list, filter items in the reverse sense
                return typeProperty.GetPredefinedValues(obj)
                    .Cast<AbstractType>()
                    .Where(t => IsConcreteType(t) && IsValid(obj, t));
            }

            // Custom objects get no record choices.
            if (obj is ICustomObject)
                return Enumerable.Empty<AbstractType>();

            return ((AbstractObject)obj.OwnerESpace).GetAllChildrenOfType<AbstractNamedRecord>()
                .Where(record => IsValid(obj, record));
        }

        protected override bool SkipMandatoryValidation(ObjectType obj)
        {
            // (Basic) list types and (Generic) Record types are compound types, which means we show their contents, therefore no validation if the data type exists
            TypeClass type = propertyGetter(obj);
            // A basic-element list, a generic type or a named record skips mandatory validation.
            // Every other type, null included, is validated.
            return type is ListType list && list.ElementType != null && list.ElementType.AbstractTypeKind.IsBasicType ? true : type is AbstractGenericType || type is AbstractNamedRecord;
        }

        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(ObjectType obj)
        {
            // when there are no attributes on the inner record, mark the 'Data Type' as having a message
            if (GetValue(obj) is AbstractRecord record)
                return record.GetMandatoryMessagesForReferer(obj, this);
            return base.GetMandatoryVerifyMessages(obj);
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, AbstractType propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (propValue is AnonymousStructure anonymousStructure)
                return anonymousStructure.ShortDisplayName;

            return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        public override string GetDisplayName(IObject obj)
        {
            // Basic lists use a separate label because the edited value is an element type, not a
            // record.
            if (obj != null && GetTypeKind((ObjectType)obj) == TypeKind.BasicList)
                return DisplayNameForListTypes;
            return base.GetDisplayName(obj);
        }
    }
}
