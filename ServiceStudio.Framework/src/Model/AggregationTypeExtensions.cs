using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Visitor;
using System;
using System.Linq;


namespace ServiceStudio.Model
{
    /// <summary>
    /// Extension methods for aggregation types.
    /// </summary>
    public static partial class AggregationTypeExtensions
    {
        /// <summary>
        /// Whether the aggregation can be applied to values of the type: COUNT to any type, SUM to numbers
        /// and booleans, AVG to numbers, MIN and MAX to single (scalar) values; NONE to nothing.
        /// </summary>
        public static bool SupportsArgumentType(this AggregationType aggrType, AbstractType argType)
        {
            if (argType == null)
            {
                return false;
            }
            var kind = argType.UnderlyingType;
            switch (aggrType)
            {
                case AggregationType.Count:
                    return true;
                case AggregationType.Sum:
                    return kind.IsOneOf(TypeKind.Integer, TypeKind.LongInteger, TypeKind.Decimal, TypeKind.Currency, TypeKind.Boolean);
                case AggregationType.Avg:
                    return kind.IsOneOf(TypeKind.Integer, TypeKind.LongInteger, TypeKind.Decimal, TypeKind.Currency);
                case AggregationType.Min:
                case AggregationType.Max:
                    return AbstractType.ScalarTypeKinds.Contains(kind);
                default:
                    return false;
            }
        }

        // Interpret function result type from aggregation and argument types.
        // Return null when aggregation type is not supported for given argument type.
        public static AbstractType TryGetOutputType(this AggregationType aggrType, AbstractType argType)
        {
            // Unsupported combinations return null here, so the switch below only sees pairs that
            // passed this check.
            if (!SupportsArgumentType(aggrType, argType))
            {
                return null;
            }

            switch (aggrType)
            {
                case AggregationType.Count:
                    // COUNT yields a long integer whatever the argument type is.
                    return BasicTypes.GetLongIntegerType(argType.OwnerESpace);
                case AggregationType.Sum:
                {
                    // Integer and Boolean sums are widened to long integer; for example, summing
                    // three Integer values of 2,000,000,000 gives 6,000,000,000, which fits only
                    // in a long. Other types, such as Decimal, keep their own type.
                    if (argType.UnderlyingType.IsOneOf(TypeKind.Integer, TypeKind.Boolean))
                    {
                        // Cast is needed to prevent overflow
                        return BasicTypes.GetLongIntegerType(argType.OwnerESpace);
                    }
                    else
                    {
                        return argType;
                    }
                }
                case AggregationType.Avg:
                    // AVG always yields Decimal, so the average of the integers 1 and 2 comes out
                    // as 1.5.
                    return BasicTypes.GetDecimalType(argType.OwnerESpace);
                case AggregationType.Min:
                case AggregationType.Max:
                    return argType;
                // NONE is not an aggregation and yields no type.
                case AggregationType.None:
                    return null;
                default:
                    // Reached only for an enum value that has no case here.
                    throw new InvalidOperationException($"Missing case for: {aggrType}");
            }
        }
    }
}
