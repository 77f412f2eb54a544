using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget
        {
            /// <summary>
            /// ScopeEntry for Block Widget elements
            /// </summary>
            private class ReferenceWebBlockInstanceScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Owner object of the entry <see cref="AbstractReferenceTopLevelWidget"/>.
                /// References to the owner object should follow the pattern (private <see cref="AbstractReferenceTopLevelWidget.Owner"/>).
                /// </summary>
                private ReferenceWebBlockInstance Owner => (ReferenceWebBlockInstance)OwnerObject;
                
                /// <summary>
                /// Adds nothing beyond the base entry. The owner is typed as
                /// ReferenceWebBlockInstance, so the private Owner cast holds.
                /// </summary>
                public ReferenceWebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebBlockInstance owner)
                : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// The Scope Cache.
            /// </summary>
            private class ReferenceWebBlockInstanceScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Owner object of the entry (<see cref="ScopeCache.Owner"/>)
                /// References to the owner object should follow the pattern (private <see cref="ScopeCache.Owner"/>).
                /// </summary>
                private ReferenceWebBlockInstance Owner => (ReferenceWebBlockInstance)owner;
            
                /// <summary>
                /// The owner passed in is kept by the base class, and the private Owner property
                /// casts it back.
                /// </summary>
                public ReferenceWebBlockInstanceScopeCache (ReferenceWebBlockInstance owner) : base(owner)
                {
                }


                /// <summary>
                /// Gets the entries for an ESpace element.
                /// </summary>
                protected override void AddEntries()
                {
                    // Adds no entries of its own. Scope contents come entirely from the base
                    // cache.
                    base.AddEntries();
                }
            }
        }
    }
}
