/*
 * Maps each inferred ParserType to the model's TypeKind, turning objects into Record and arrays
 * into ListRecord. A value outside the listed cases throws InvalidOperationException, whose
 * message ends with the type name.
 */
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    public static class ParserTypeUtils
    {
        public static TypeKind ToDataType(this ParserType type)
        {
            switch (type)
            {
                // Unknown, which comes from JSON null or an unrecognized token type, falls back to
                // Text.
                case ParserType.Unknown:
                case ParserType.Text: return TypeKind.Text;
                case ParserType.Integer: return TypeKind.Integer;
                case ParserType.LongInteger: return TypeKind.LongInteger;
                case ParserType.Decimal: return TypeKind.Decimal;
                case ParserType.Boolean: return TypeKind.Boolean;
                case ParserType.DateTime: return TypeKind.DateTime;
                case ParserType.Date: return TypeKind.Date;
                case ParserType.Time: return TypeKind.Time;
                case ParserType.BinaryData: return TypeKind.BinaryData;
                case ParserType.Object: return TypeKind.Record;
                case ParserType.Array: return TypeKind.ListRecord;
                default: throw new InvalidOperationException(StringResources.LookupString(259067) + type.ToString());
            }
        }
    }
}
