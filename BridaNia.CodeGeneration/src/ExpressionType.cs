/*
 * Enumerates the value kinds an expression can carry, from Boolean through Record, with Unknown
 * last.
 */
namespace BridaNia.CodeGeneration
{
    public enum ExpressionType
    {
        Boolean,
        Decimal,
        Integer,
        LongInteger,
        Text,
        Date,
        Time,
        DateTime,
        Object,
        BinaryData,
        Record,
        Unknown
    }
}
