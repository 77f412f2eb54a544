/*
 * Lists the metadata that Decision.Kind reports for Decision nodes: four static collection
 * metadata entries and six descriptor–metadata property pairs. Both methods are lazy iterators, so
 * each enumeration yields the same fixed entries again, in declaration order, and nothing is
 * cached. The pairs cover read-only sessions in screens, the creator, and the last modifier and
 * last merger with their dates.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class Flows {
        
        public sealed partial class Decision : AbstractActivityNodeAction {

            public sealed partial class Kind : AbstractActivityNodeActionKind<Kind> {

                /// <summary>Enumerates the metadata of all static collections defined by this type or inherited from supertypes.</summary>
                public System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollections() {
            
                    // The four entries always come in the same layout, the two node collections
                    // first, so callers that compare or index the sequence see a stable order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    // Local variables appear here but not in EntityDiagram.Kind, which stops after
                    // the metadata collection.
                    yield return LocalVariablesCollectionMetadata;
                }

                /// <summary>Returns a sequence of name-value pairs containing all properties descriptors and metadata.</summary>
                public System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {

                    {
                        // The explicit type arguments make each pair a Pair of the base
                        // PropertyDescriptor and PropertyMetadata types, which matches the element
                        // type of the return value even if a field is declared with a derived
                        // type.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        // Enumeration ends after this sixth pair. The extra braces around the
                        // block only group the statements and change nothing.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }
            }
        }
    }
}
