/*
 * Converts between the plugin's SimpleType and the platform's TypeKind, and defines the type
 * definition for a simple type. ToTypeKind maps by enum member name and returns null for any
 * SimpleType whose name has no TypeKind counterpart. ToSimpleType lists nine kinds explicitly and
 * throws for the rest. SimpleTypeDefinition has an empty name and description and compares by
 * value, and Get hands out one shared instance per SimpleType, each with the converted-to-string
 * flag off.
 */
using BridaNia.Model.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    public static class SimpleTypeExtensions
    {
        public static TypeKind? ToTypeKind(this SimpleType simpleType)
        {
            // Example: a SimpleType named Text parses to TypeKind.Text; a name that TypeKind lacks
            // makes TryParse fail, and null is returned.
            if (Enum.TryParse<TypeKind>(Enum.GetName(typeof(SimpleType), simpleType), out var result))
                return result;
            return null;
        }

        public static SimpleType ToSimpleType(this TypeKind typeKind)
        {
            switch (typeKind)
            {
                case TypeKind.Text:
                    return SimpleType.Text;
                case TypeKind.Integer:
                    return SimpleType.Integer;
                case TypeKind.Decimal:
                    return SimpleType.Decimal;
                case TypeKind.LongInteger:
                    return SimpleType.LongInteger;
                case TypeKind.Boolean:
                    return SimpleType.Boolean;
                case TypeKind.DateTime:
                    return SimpleType.DateTime;
                case TypeKind.BinaryData:
                    return SimpleType.BinaryData;
                case TypeKind.Date:
                    return SimpleType.Date;
                case TypeKind.Time:
                    return SimpleType.Time;
                default:
                    // Reached by any TypeKind outside the nine listed above.
                    throw new Exception($"Missing case in switch for '{typeKind}'");
            }
        }
    }

    public class SimpleTypeDefinition : AbstractTypeDefinition
    {
        public readonly SimpleType SimpleType;

        public readonly bool WasTypeConvertedToString;
        /// <summary>
        /// Built once when the class is first used, with one entry for each declared SimpleType
        /// value, so Get finds every defined value.
        /// </summary>
        private static readonly IDictionary<SimpleType, SimpleTypeDefinition> Definitions = Enum.GetValues(typeof(SimpleType))
            .Cast<SimpleType>().ToDictionary(type => type, type => new SimpleTypeDefinition(type, false));
        public SimpleTypeDefinition(SimpleType simpleType, bool typeConvertedToString) : base("", "")
        {
            SimpleType = simpleType;
            WasTypeConvertedToString = typeConvertedToString;
        }

        public static SimpleTypeDefinition Get(SimpleType simpleType)
        {
            return Definitions[simpleType];
        }

        public override bool Equals(object obj)
        {
            // Two definitions are equal when both the simple type and the flag match, so an
            // instance from Get equals a new unconverted instance of the same type.
            return obj is SimpleTypeDefinition definition && SimpleType == definition.SimpleType && WasTypeConvertedToString == definition.WasTypeConvertedToString;
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal definitions hash alike.
            var hashCode = 1192153691;
            hashCode = hashCode * -1521134295 + SimpleType.GetHashCode();
            hashCode = hashCode * -1521134295 + WasTypeConvertedToString.GetHashCode();
            return hashCode;
        }

        public override string ToString() => typeof(SimpleTypeDefinition).Name + "(" + SimpleType.ToString() + ")";

        // remarks: This value might be different than the type of the type! For example, a EnumDefinition's type can be Text but the base underlying type is Integer
        public override SimpleType? UnderlyingSimpleType => SimpleType;
    }
}
