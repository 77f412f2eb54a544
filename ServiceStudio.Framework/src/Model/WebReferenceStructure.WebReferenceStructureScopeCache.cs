using BridaNia.Model.Enumerations;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public partial class WebReferenceStructure
    {
        /// <summary>
        /// The top level scope cache of a web reference structure.
        /// </summary>
        private class WebReferenceStructureScopeCache : AbstractReferenceableStructure.AbstractReferenceableStructureScopeCache
        {
            /// <summary>
            /// Typed version of the owner.
            /// </summary>
            private new WebReferenceStructure Owner
            {
                // The base owner field is cast to this type. It holds only WebReferenceStructure,
                // because the constructor accepts nothing else.
                get { return (WebReferenceStructure)owner; }
            }

            /// <summary>
            /// Constructor for scope cache 
            /// </summary>
            public WebReferenceStructureScopeCache(WebReferenceStructure owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Add the entries.
            /// </summary>
            protected override void AddEntries()
            {
                // No entries are added beyond the base ones, so scope lookups behave as they do
                // for the base referenceable structure.
                base.AddEntries();
            }
        }
    }
}
