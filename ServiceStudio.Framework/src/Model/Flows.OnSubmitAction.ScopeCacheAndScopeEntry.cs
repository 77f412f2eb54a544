/*
 * Supplies the scope machinery for the OnSubmitAction flow. The scope cache first adds whatever
 * its base class contributes and then adds each of the flow's local variables, unless the
 * local-variables collection is marked to be avoided. The scope entry type ties a parent scope
 * entry, a context object and the owning flow together through the base constructor. Both classes
 * re-expose Owner with the concrete flow type, so their code can reach OnSubmitAction members
 * directly.
 */
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// <para>Action flow associated with the OnSubmitAction event of a Content Node.</para>
        /// </summary>
        public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow
        {
            /// <summary>
            /// Scope cache.
            /// </summary>
            private class OnSubmitActionScopeCache : AbstractContentNodeActionFlowScopeCache
            {
                /// <summary>
                /// Hides the inherited Owner with the concrete type by casting the base owner
                /// field, so LocalVariables can be reached without a cast at each use.
                /// </summary>
                private new OnSubmitAction Owner
                {
                    get
                    {
                        return (OnSubmitAction)owner;
                    }
                }

                public OnSubmitActionScopeCache(OnSubmitAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Base entries are added first, so local variables come after them in the
                    // cache.
                    base.AddEntries();

                    // Add scope entries only if they weren't ignored
                    if (!AvoidEntry(Flows.OnSubmitAction.LocalVariablesCollectionMetadata))
                    {
                        // Each local variable is added on its own through Apply, so an empty
                        // LocalVariables collection adds nothing.
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }

                }
            }

            /// <summary>
            /// Scope entry.
            /// </summary>
            private class OnSubmitActionScopeEntry : AbstractContentNodeActionFlowScopeEntry
            {
                private new OnSubmitAction Owner
                {
                    get
                    {
                        // Casts OwnerObject, which the base class holds, back to the concrete flow
                        // type.
                        return (OnSubmitAction)OwnerObject;
                    }
                }

                public OnSubmitActionScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnSubmitAction owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
