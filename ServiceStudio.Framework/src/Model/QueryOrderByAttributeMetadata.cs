/*
 * Holds the static metadata and property descriptors for the four properties Sort, QueryRecord,
 * Attribute and PreviousAttributeValue. The metadata objects are the keys that serialization, XML
 * saving, merge skipping and change notification check against. Each descriptor gets accessors
 * that go through the public properties, so a write made through a descriptor still runs the
 * setters, with their undo records, referer updates and deletion rules. The PreviousAttributeValue
 * descriptor is built from the Attribute descriptor, which ties the two together for name-based
 * lookup.
 */
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public sealed partial class QueryOrderByAttribute
    {
        /// <summary>
        /// Property metadata and descriptors for Sort, QueryRecord, Attribute and
        /// PreviousAttributeValue, used for validation, saving and merging.
        /// </summary>
        public const string SortPropertyName = "Sort";
        /// <summary>
        /// This metadata object is the key that ShouldSerialize, ShouldSave, OnPropertyUpdate and
        /// the merge's SkipProperty and wasSet checks all use for Sort.
        /// </summary>
        public static PropertyMetadata SortPropertyMetadata { get; } = new PropertyMetadata(SortPropertyName, "Sort", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
        /// <summary>
        /// The default comes from SortDefaultValue, which is Ascending, and the setter lambda
        /// assigns through Sort, so changes made through the descriptor leave an undo step.
        /// </summary>
        public static EnumPropertyDescriptor<QueryOrderByAttribute, global::BridaNia.Model.Implementation.Enumerations.Sort> SortPropertyDescriptor { get; } = new EnumPropertyDescriptor<QueryOrderByAttribute, global::BridaNia.Model.Implementation.Enumerations.Sort>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.SortEnum, SortPropertyName, "Sort", null, null, false, false, false, true, true, isOptional: false, hasCascadeDelete: false, (obj) => ((QueryOrderByAttribute)obj).SortDefaultValue, null), o => SortPropertyMetadata, obj => obj.Sort, (obj, val) => obj.Sort = val);
        public const string QueryRecordPropertyName = "QueryRecord";
        /// <summary>
        /// The display label "Entity" differs from the property name, and the descriptor below
        /// shows yet another label.
        /// </summary>
        public static PropertyMetadata QueryRecordPropertyMetadata { get; } = new PropertyMetadata(QueryRecordPropertyName, "Entity", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
        /// <summary>
        /// The QueryRecord descriptor is marked optional here, but ValidateProperties still reports
        /// it when it is missing.
        /// </summary>
        public static QueryOrderByQueryRecordPropertyDescriptor QueryRecordPropertyDescriptor { get; } = new QueryOrderByQueryRecordPropertyDescriptor(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.QueryOrderByAttribute, QueryRecordPropertyName, "Entity / Structure", null, null, false, false, false, true, true, isOptional: true, hasCascadeDelete: false, (obj) => null, null), o => QueryRecordPropertyMetadata, obj => obj.QueryRecord, (obj, val) => obj.QueryRecord = val);
        /// <summary>
        /// Attribute is non-optional with a null default, which matches the mandatory check in
        /// ValidateProperties.
        /// </summary>
        public const string AttributePropertyName = "Attribute";
        /// <summary>
        /// Like the other metadata objects, this is what SavePropertyAttributes passes when it
        /// writes the attribute reference.
        /// </summary>
        public static PropertyMetadata AttributePropertyMetadata { get; } = new PropertyMetadata(AttributePropertyName, "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
        /// <summary>
        /// The Attribute descriptor also gets PreviousAttributeValue accessors so it can resolve an
        /// attribute from a remembered name.
        /// </summary>
        public static QueryOrderByAttributePropertyDescriptor AttributePropertyDescriptor { get; } = new QueryOrderByAttributePropertyDescriptor(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.QueryOrderByAttribute, AttributePropertyName, "Attribute", null, null, false, false, false, true, true, isOptional: false, hasCascadeDelete: false, (obj) => null, null), o => AttributePropertyMetadata, obj => obj.Attribute, (obj, val) => obj.Attribute = val, obj => obj.PreviousAttributeValue, (obj, val) => obj.PreviousAttributeValue = val);
        /// <summary>
        /// The PreviousAttributeValue descriptor is declared after AttributePropertyDescriptor
        /// because it takes that descriptor as an argument. Static initializers within one file run
        /// in textual order, so moving it above would pass null.
        /// </summary>
        public const string PreviousAttributeValuePropertyName = "PreviousAttributeValue";
        /// <summary>
        /// This metadata's flag pattern differs from the other three, and its display name is
        /// empty.
        /// </summary>
        public static PropertyMetadata PreviousAttributeValuePropertyMetadata { get; } = new PropertyMetadata(PreviousAttributeValuePropertyName, "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// PreviousAttributeValue is internal state: hidden, not validation-affecting, and tied to
        /// the Attribute descriptor for name lookup.
        /// </summary>
        public static PreviousValuePropertyDescriptor<QueryOrderByAttribute> PreviousAttributeValuePropertyDescriptor { get; } = new PreviousValuePropertyDescriptor<QueryOrderByAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, PreviousAttributeValuePropertyName, "PreviousAttributeValue", null, null, true, false, false, false, false, isOptional: false, hasCascadeDelete: false, (obj) => null, null), o => PreviousAttributeValuePropertyMetadata, obj => obj.PreviousAttributeValue, AttributePropertyDescriptor);
    }
}
