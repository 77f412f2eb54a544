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
        /// All is 6, the union of Load and Clone; a new operation must be added here too.
        /// </summary>
        All = Load | Clone,
    }
}
