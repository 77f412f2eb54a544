/*
 * Data model for values found while parsing a service description. ParserType classifies each
 * value, and ParserTypeUtils maps that class onto the platform's TypeKind. A parsed value is a
 * ParserToken. ParserObject extends it with named child tokens, and ParserArray extends it with a
 * single token describing the array's elements. Nesting these gives a tree that mirrors the parsed
 * structure.
 */
using ServiceStudio.Plugin.REST.ModelDefinition;
using System;
using System.Collections.Generic;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.REST.Parser {

    public enum ParserType {
        Unknown,
        Integer,
        LongInteger,
        Text,
        Date,
        Decimal,
        Boolean,
        Time,
        DateTime,
        Object,
        Array,
        BinaryData,
    }

    public static class ParserTypeUtils {
        /// <summary>
        /// Unknown is mapped to Text along with Text itself, so an unresolved value still gets a
        /// usable type. Object becomes a record and Array becomes a list.
        /// </summary>
        public static TypeKind ToDataType(this ParserType type) {
            switch (type) {
                case ParserType.Unknown:
                case ParserType.Text:
                    return TypeKind.Text;
                case ParserType.Integer:
                    return TypeKind.Integer;
                case ParserType.LongInteger:
                    return TypeKind.LongInteger;
                case ParserType.Decimal:
                    return TypeKind.Decimal;
                case ParserType.Boolean:
                    return TypeKind.Boolean;
                case ParserType.DateTime:
                    return TypeKind.DateTime;
                case ParserType.Date:
                    return TypeKind.Date;
                case ParserType.Time:
                    return TypeKind.Time;
                case ParserType.BinaryData:
                    return TypeKind.BinaryData;
                case ParserType.Object:
                    return TypeKind.Record;
                case ParserType.Array:
                    return TypeKind.List;
                // Reached only if a ParserType member is added without a matching case above, so
                // that gap fails loudly instead of falling back to some type.
                default:
                    throw new InvalidOperationException("There's a missing case in the switch: " + type.ToString());
            }
        }
    }
    
    public class ParserToken {
        public ParserType Type { get; set; }
        /// <summary>
        /// Stays null unless the two-argument constructor or the setter supplies a value.
        /// </summary>
        public string StrValue { get; set; } = null;

        public ParserToken(ParserType type) {
            Type = type;
        }

        public ParserToken(ParserType type, string value) {
            Type = type;
            StrValue = value;
        }

        public override string ToString() => Type.ToString();
    }

    public class ParserObject : ParserToken {
        /// <summary>
        /// Exposes the same dictionary instance. The property cannot be reassigned, but callers add
        /// and read child tokens through it, keyed by field name.
        /// </summary>
        public Dictionary<string, ParserToken> Fields => fields;

        public ParserObject() : base(ParserType.Object) { }

        private readonly Dictionary<string, ParserToken> fields = new Dictionary<string, ParserToken>();
    }

    public class ParserArray : ParserToken {
        public ParserArray() : base(ParserType.Array) { }

        /// <summary>
        /// One token describes every element of the array, rather than one token per element. It is
        /// null until a caller sets it.
        /// </summary>
        public ParserToken InnerToken { get; set; } = null;
    }
}
