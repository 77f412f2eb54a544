/*
 * Classifies interaction kinds and maps them to aggregation types. IsAggregationInteraction
 * accepts exactly the five kinds that ToAggregationType maps. Checking it first therefore
 * guarantees the conversion will not throw.
 */
using ServiceStudio.View;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Presenter
{
    public static class InteractionKindExtensions
    {
        /// <summary>
        /// Adding a kind here also requires a case in ToAggregationType, or converting that kind
        /// throws.
        /// </summary>
        public static bool IsAggregationInteraction(this InteractionKind interaction)
        {
            switch (interaction)
            {
                case InteractionKind.CreateRecordWithSource:
                case InteractionKind.CloneRecordWithSource:
                case InteractionKind.CreateAggregate:
                case InteractionKind.CloneAggregate:
                case InteractionKind.Custom:
                    return true;
                default:
                    return false;
            }
        }

        public static AggregationType ToAggregationType(this InteractionKind interaction)
        {
            switch (interaction)
            {
                case InteractionKind.CreateRecordWithSource:
                    return AggregationType.CreateEntityAggregate;
                case InteractionKind.CloneRecordWithSource:
                    return AggregationType.CloneEntityAggregate;
                case InteractionKind.CreateAggregate:
                    return AggregationType.CreateQueryAggregate;
                case InteractionKind.CloneAggregate:
                    return AggregationType.CloneQueryAggregate;
                case InteractionKind.Custom:
                    return AggregationType.Custom;
                default:
                    // The message is a looked-up prefix followed by the enum name of the
                    // unsupported kind.
                    throw new System.InvalidOperationException(StringResources.LookupString(56686) + interaction.ToString());
            }
        }
    }
}
