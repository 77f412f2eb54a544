/*
 * Keeps a registry of kind conversions, keyed by the kind they convert from, and answers which
 * conversions an import target allows for a given source kind. Register and GetAllowedConversions
 * both lock on the KindConversion type around the shared dictionary. A lookup for a custom kind
 * also takes in the conversions registered for its most general custom kind.
 */
namespace ServiceStudio.Import {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;

    public static class KindConversion {

        /// <summary>
        /// Each source kind maps to its conversions in registration order, and duplicates are kept.
        /// </summary>
        private static readonly IDictionary<AbstractObjectKind, IList<IKindConversion>> conversionsBySourceKind = new Dictionary<AbstractObjectKind, IList<IKindConversion>>();

        internal static void Register(IKindConversion conversion) {
            lock (typeof(KindConversion))
            {
                IList<IKindConversion> conversions;
                // The first conversion for a kind creates that kind's list.
                if (!conversionsBySourceKind.TryGetValue(conversion.SourceKind, out conversions)) {
                    conversions = new List<IKindConversion>();
                    conversionsBySourceKind.Add(conversion.SourceKind, conversions);
                }
                conversions.Add(conversion);
            }
        }

        private static IEnumerable<IKindConversion> GetConversionsBySourceKind(AbstractObjectKind sourceKind) {
            // A kind with no registrations yields an empty sequence instead of null.
            var result = conversionsBySourceKind.GetValueOrDefault(sourceKind) ?? Enumerable.Empty<IKindConversion>();

            var sourceKindAsCustom = sourceKind as ICustomObjectKind;
            // For a custom kind K whose most general kind is G, K's own conversions come first,
            // followed by G's.
            if (sourceKindAsCustom != null) {
                var genaricSourceKind = sourceKindAsCustom.MostGeneralCustomObjectKind.AsAbstractObjectKind;
                var genericResult = conversionsBySourceKind.GetValueOrDefault(genaricSourceKind) ?? Enumerable.Empty<IKindConversion>();
                result = result.Concat(genericResult);
            }

            return result;
        }

        public static IEnumerable<IKindConversion> GetAllowedConversions(IImportTarget target, AbstractObjectKind sourceKind, Func<string, IImportAdditionalData> sourceAdditionalData) {
            lock (typeof(KindConversion))
            {
                // A conversion is kept only when the target can take its resulting kind as is and
                // the conversion itself allows it. Survivors are sorted by Order, ascending.
                return GetConversionsBySourceKind(sourceKind)
                    .Where(conversion =>
                           target.CanImportKindWithoutConversion(conversion.TargetKind, sourceAdditionalData)
                        && conversion.IsAllowed(target, sourceAdditionalData))
                    .OrderBy(conversion => conversion.Order);
            }
        }

    }

}
