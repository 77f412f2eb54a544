/*
 * Holds the registry of text-to-object conversions, keyed by target kind, and reports which of
 * them fit an import target. Register is reached from the AutoRegistryConversionFromText
 * constructor. GetConversions filters by the two paste modes, and
 * AutoRegistryConversionFromText.Convert checks those same modes again to choose how it obtains
 * the object to fill.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter;

namespace ServiceStudio.Import;

public static class ConversionFromText
{
    static readonly IDictionary<IDraggableKind, IConversionFromText> conversions =
        new Dictionary<IDraggableKind, IConversionFromText>();

    internal static void Register(IConversionFromText conversion)
    {        
        // Only auto-registry types may register, and Add throws if the target kind is already
        // taken.
        conversion.MustBe<AutoRegistryType>();
        lock (typeof(ConversionFromText))
            conversions.Add(conversion.TargetKind, conversion);
    }

    public static IEnumerable<IConversionFromText> GetConversions(IImportTarget target, IPresenter targetPresenter)
    {
        // OrderBy and Where are deferred, so conversions.Values is read only when the caller
        // enumerates the result.
        lock (typeof(ConversionFromText))
            return conversions.Values
                .OrderBy(conv => conv.Order)
                .Where(conversion =>  (conversion.CanPasteOverwriting(target) || conversion.CanPasteInto(target)) && (targetPresenter == null || targetPresenter.CanDisplayKind(conversion.TargetKind.AsAbstractObjectKind)));
    }

    internal static bool CanPasteInto(this IConversionFromText conversion, IImportTarget target)
    {
        // The additional-data getter returns null for every tag, so this check runs without any
        // source data.
        return target.CanImportKindWithoutConversion(conversion.TargetKind.AsAbstractObjectKind, tagName => null);
    }

    internal static bool CanPasteOverwriting(this IConversionFromText conversion, IImportTarget target)
    {
        // Overwriting requires the target object to be of exactly the conversion's kind.
        return target.Object.AbstractObjectKind == conversion.TargetKind.AsAbstractObjectKind;
    }
}
