using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
namespace CodeGeneration {
    /// <summary>
    /// Whether a value is localizable; the explicit numbers fix the stored values.
    /// </summary>
    public enum LocalizationScope
    {
        NotLocalizable=0,
        Runtime=1,
        // The names Property uses: no localization, and localized text in expressions.
        None = NotLocalizable,
        String = Runtime
    }
    /// <summary>
    /// Ways a description can be handled; None is zero, so it is the default value.
    /// </summary>
    public enum DescriptionType {
        None = 0,
        Normal,
        NormalAffectsCompilation,
        NormalOverridable,
        NormalWithoutValidation,
        WithOriginal
    }
}
