using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Provides objects representing the platform built-in APIs that were introduced in Platform version 12
    /// </summary>
    public static partial class ReferencesV12
    {
    }
}
