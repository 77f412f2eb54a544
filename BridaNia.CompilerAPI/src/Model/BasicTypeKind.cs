/*
 * Basic data type kinds, including None plus Element and List.
 */
namespace BridaNia.CompilerAPI.Model
{
    public enum BasicTypeKind
    {
        None, Text, Integer, Decimal, Boolean, DateTime, Date, Time, BinaryData, Element, List
    }
}
