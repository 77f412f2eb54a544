/*
 * Lists the collections carried by the trigger-event node's kind, as a lazily run iterator over
 * static metadata on AbstractNode and TriggerEvent.
 */
namespace ServiceStudio.Model {

    using System.Collections.Generic;

    public static partial class NRNodes {

        public sealed partial class TriggerEvent : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ITriggerNode, Interfaces.IObjectThatTriggersEvent, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.IBreakpointable, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithCalculatedName, Interfaces.IObjectWithPropertiesReferedByName, Interfaces.IReferer {

            public sealed new partial class Kind : AbstractNodeKind<Kind> {

                /// <summary>
                /// Yields three entries in order: the links collection declared on AbstractNode,
                /// then TriggerEvent's arguments and metadata collections. Nothing runs until a
                /// caller enumerates, and each pass reads the static fields anew.
                /// </summary>
                internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata;
                    yield return NRNodes.TriggerEvent.MetadataCollectionMetadata;
                }
            }
        }
    }
}
