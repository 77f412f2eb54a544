/*
 * Defines the metadata kind and the scope entry for the OnClose callback. The kind reports no
 * runtime properties and lists the child collections the callback holds. The scope entry gives
 * typed access to its owning OnClose.
 */
#pragma warning disable

namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class OnClose : AbstractActivityCallback, BridaNia.Model.Logic.ICallback {
            public sealed partial class Kind : AbstractActivityCallbackKind<Kind> {
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Returns an empty sequence rather than null, so callers can enumerate it
                        // without a null check.
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    // This is an iterator, so the four collections are produced lazily, in this
                    // order, each time it is enumerated: both flow node collections, the flow
                    // metadata, then the local variables.
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
                public Kind() {
                }
            }
            private partial class OnCloseScopeEntry : AbstractActivityCallbackScopeEntry {
                private OnClose Owner {
                    get {
                        // Casts the base OwnerObject. Any value that is not an OnClose throws
                        // InvalidCastException here.
                        return (OnClose)OwnerObject;
                    }
                }
                public OnCloseScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnClose owner) : base(parent, context, owner) {
                }
            }
        }
    }
}
