using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Expression;
using BridaNia.MetaModel.Integration;

namespace CodeGeneration {
    /// <summary>
    /// Kinds of dependency one model object can have on another.
    /// </summary>
    public enum DependencyType
    {
        Verify,
        Compilation,
        CompilationInterface
    }
    /// <summary>
    /// Events that a dependent object may need to react to.
    /// </summary>
    public enum DependencyEvent
    {
        CompilationInterfaceChanged,
        CompilationHashChanged,
        PropertyOrCollectionChanged,
        RefererAddedOrRemoved
    }
}
