using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget
        {
            /// <summary>
            /// ScopeEntry for Text Widget elements
            /// </summary>
            private class ReferenceTextScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Owner object of the entry <see cref="AbstractReferenceTopLevelWidget"/>.
                /// References to the owner object should follow the pattern (private <see cref="AbstractReferenceTopLevelWidget.Owner"/>).
                /// </summary>
                private ReferenceText Owner => (ReferenceText)OwnerObject;
                
                /// <summary>
                /// Adds nothing to the base entry. The owner is kept as a ReferenceText, so the
                /// private Owner cast above never fails.
                /// </summary>
                public ReferenceTextScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceText owner)
                : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// The Scope Cache.
            /// </summary>
            private class ReferenceTextScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Owner object of the entry (<see cref="ScopeCache.Owner"/>)
                /// References to the owner object should follow the pattern (private <see cref="ScopeCache.Owner"/>).
                /// </summary>
                private ReferenceText Owner => (ReferenceText)owner;
            
                /// <summary>
                /// The owner passed in becomes the cache's owner, which the private Owner property
                /// casts back to ReferenceText.
                /// </summary>
                public ReferenceTextScopeCache (ReferenceText owner) : base(owner)
                {
                }


                /// <summary>
                /// Gets the entries for an ESpace element.
                /// </summary>
                protected override void AddEntries()
                {
                    // Adds no entries of its own. Scope contents come entirely from the top-level
                    // reference widget base.
                    base.AddEntries();
                }
            }
        }
    }
}
