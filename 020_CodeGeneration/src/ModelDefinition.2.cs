using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Aux;
using BridaNia.MetaModel.Attribute;
using BridaNia.MetaModel.Entity;
using BridaNia.MetaModel.Types;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Expression;
using BridaNia.MetaModel.Integration;
namespace CodeGeneration {
    /// <summary>
    /// Whether a value is localizable; the explicit numbers fix the stored values.
    /// </summary>
    public enum LocalizationScope
    {
        NotLocalizable=0,
        Runtime=1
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
