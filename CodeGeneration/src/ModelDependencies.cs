/*
 * Declares two enums naming the dependency kinds between model objects and the change events that
 * may concern them.
 */
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;

namespace CodeGeneration {
    public enum DependencyType
    {
        Verify,
        Compilation,
        CompilationInterface
    }
    public enum DependencyEvent
    {
        CompilationInterfaceChanged,
        CompilationHashChanged,
        PropertyOrCollectionChanged,
        RefererAddedOrRemoved
    }
}
