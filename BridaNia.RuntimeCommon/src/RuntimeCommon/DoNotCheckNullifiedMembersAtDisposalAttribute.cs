using System;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Excludes a field from the check that all reference members are nullified when an object is
    /// disposed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class DoNotCheckNullifiedMembersAtDisposalAttribute : Attribute {
    }
}
