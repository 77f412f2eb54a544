/*
 * Defines two enums: PropertyType gives the result of AbstractProperty.UnderlyingType, and
 * TypeKind gives the value type stored in AbstractRuntimeProperty.Type.
 */
namespace BridaNia.ModelPlugins
{
    public enum PropertyType
    {
        Boolean, Integer, String, Style, Enum, Variable, SourceRecord, SourceRecordList, ObjectReference, Expression, WidgetReference, TypeReference, BuiltInProperty,
        // The kinds that the BridaNia.CompilerAPI property descriptors report (Descriptors/Properties/Property.cs).
        Text, Record, RecordList, ModelReference
    }
    public enum TypeKind
    {
        /// <summary>
        /// None is the first member and so has value zero, which makes it the default for an
        /// unassigned TypeKind field.
        /// </summary>
        None, Text, Integer, Decimal, Boolean, DateTime, EntityReference, TextEntityReference, BinaryData, PhoneNumber, Email, Currency, Date, Time, Object, Element, List
    }
}
