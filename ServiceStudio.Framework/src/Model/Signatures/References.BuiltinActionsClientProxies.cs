using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>Utility class to access unique references.</summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public static partial class References
    {
        //Mapping between the builtin server action and the builtin client action. This will allow to access each build-in client action info
        private static IEnumerable<Pair<ReferenceAction, ReferenceClientAction>> BuiltinActionsClientProxies(XESpace eSpace)
        {
            // Each map entry pairs a builtin server action key with a builtin client action key,
            // and both are looked up in the given eSpace.
            foreach (KeyValuePair<BridaNia.ObjectKeys.ObjectKey, BridaNia.ObjectKeys.ObjectKey> referencePair in References.BuiltinServerActionToBuiltinClientAction)
            {
                ReferenceAction serverAction = GetServerBuiltinAction(eSpace, referencePair.Key);
                ReferenceClientAction clientAction = GetClientBuiltinAction(eSpace, referencePair.Value);
                // A pair is yielded only when both actions resolve, so entries missing from this
                // eSpace are skipped silently. The result can be empty.
                if (serverAction != null && clientAction != null)
                {
                    yield return Pair.Create(serverAction, clientAction);
                }
            }
        }
    }
}
