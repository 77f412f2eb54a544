/*
 * Describes what WebScreenAction.Kind exposes for web screen actions: six static collection
 * metadata entries and nine property pairs, each produced lazily in a fixed order. The collections
 * extend the Decision set with the action's input and output parameters. The properties add name,
 * description and an Ajax-call flag to the six shared session and authorship entries.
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
        
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, BridaNia.Model.UI.Web.IScreenAction, Interfaces.IObjectWithCustomCreateForProperty {

            public sealed partial class Kind : AbstractScreenActionFlowKind<Kind> {

                /// <summary>Enumerates the metadata of all static collections defined by this type or inherited from supertypes.</summary>
                public System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollections() {
            
                    // The first four entries are identical, and in the same order, to those of
                    // Decision.Kind.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    // Qualifying these with Flows.WebScreenAction ties them to the fields of the
                    // enclosing class rather than to any member with the same name that Kind can
                    // reach.
                    yield return Flows.WebScreenAction.InputParametersCollectionMetadata;
                    yield return Flows.WebScreenAction.OutputParametersCollectionMetadata;
                }

                /// <summary>Returns a sequence of name-value pairs containing all properties descriptors and metadata.</summary>
                public System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {

                    // There are no extra block braces here, unlike in Decision and WebPreparation.
                    // The yield order alone fixes the order callers see.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    // Name and description come after the six shared entries, so those shared
                    // entries keep the same positions as in the other kinds.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    // IsCalledByAjax closes the sequence as the ninth pair. A new property needs
                    // its own line here before this kind reports it.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsCalledByAjaxPropertyDescriptor, IsCalledByAjaxPropertyMetadata);
                }
            }
        }
    }
}
