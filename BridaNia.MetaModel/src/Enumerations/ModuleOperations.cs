namespace BridaNia.MetaModel.Enumerations
{
    using System;

    /// <summary>
    /// Bit 0 is left unused: Load starts at 1UL &lt;&lt; 1, so Load is 2 and Clone is 4.
    /// </summary>
    [Flags]
    public enum ModuleOperations : ulong
    {
        None = 0,
        Load = 1UL << 1,
        Clone = 1UL << 2,
        /// <summary>
        /// All is the union of every operation; a new operation must be added here too.
        /// </summary>
        All = Load | Clone | LocalArtifacts | ServerCode | StaticResources,
        /// <summary>
        /// Another name for None: a lock that forbids nothing, so the module is not protected.
        /// </summary>
        NotProtected = None,
        LocalArtifacts = 1UL << 3,
        ServerCode = 1UL << 4,
        StaticResources = 1UL << 5,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use (free bits).
        Edit = 1L << 0,
        // chosen: the tree holds no value for this
        Deploy = 1 << 6,
        Download = 1 << 7,
        Import = 1 << 8,
        ViewAndEditObjects = 1 << 9
    }
}
