/*
 * Supplies what EntityDiagram.Kind reports: three static collection metadata entries and no
 * property pairs. Both members are iterators, so each call builds a new lazy sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using System.Linq;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
    public static partial class Flows {
        
        public sealed partial class EntityDiagram : AbstractFlow, Interfaces.IObjectWithChangeTracking {
        
            public sealed partial class Kind : AbstractFlowKind<Kind> {

                /// <summary>Enumerates the metadata of all static collections defined by this type or inherited from supertypes.</summary>
                public System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollections() {
            
                    // These are the same first three entries as in Decision.Kind and
                    // WebScreenAction.Kind, without the local variables or parameter collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }

                /// <summary>Returns a sequence of name-value pairs containing all properties descriptors and metadata.</summary>
                public System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {
                    // Yields nothing, so callers get an empty sequence, not null, and this kind
                    // adds no descriptor–metadata pairs through this method.
                    yield break;
                }
            }
        }
    }
}
