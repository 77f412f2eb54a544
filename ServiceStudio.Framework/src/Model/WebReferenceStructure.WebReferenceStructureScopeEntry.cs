using BridaNia.Model.Enumerations;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public partial class WebReferenceStructure
    {
        /// <summary>
        /// The scope entry of a web reference structure.
        /// </summary>
        private class WebReferenceStructureScopeEntry : AbstractReferenceableStructure.AbstractReferenceableStructureScopeEntry
        {
            /// <summary>
            /// Typed version of the owner.
            /// </summary>
            private new WebReferenceStructure Owner
            {
                // The owner is cast from OwnerObject. The cast holds because the constructor only
                // takes a WebReferenceStructure.
                get { return (WebReferenceStructure)OwnerObject; }
            }
            
            /// <summary>
            /// Constructor of a structure with a given parent and context.
            /// </summary>
            public WebReferenceStructureScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceStructure owner)
                : base(parent, context, owner)
            {                
            }
        }
    }
}
