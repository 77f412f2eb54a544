/*
 * Supplies the key Signature passes when signing its operation description; NoInlining keeps this
 * a separate method call.
 */
namespace BridaNia.Model.Implementation { 
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.RuntimeCommon;
    using BridaNia.RuntimeCommon.Cryptography;
    using System.Runtime.CompilerServices;

    internal sealed class SignedOperations
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetPatch() => "<SIGNING_KEY>";
    }
}
