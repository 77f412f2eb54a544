/*
 * Lists, for the JavaScript node's kind, the node's child collections and its properties as two
 * lazily built sequences of static metadata. The nested Kind hides the inherited Kind through new,
 * derives from AbstractNodeKind<Kind> and also implements a lightweight-expressions kind
 * interface. Both methods read static members of AbstractNode and JavascriptNode only when a
 * caller enumerates them, and each enumeration runs the body again and reads the fields afresh.
 * Entries declared on AbstractNode (the links collection and the X, Y and IsDisabled properties)
 * come first, ahead of the node's own entries.
 */
namespace ServiceStudio.Model {

    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    public static partial class NRNodes {

        public sealed partial class JavascriptNode : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJavaScriptNode, Interfaces.IInputParametersProvider, Interfaces.IReferedByName, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.IReferedInScope, Interfaces.IObjectWithChangeTracking, Interfaces.IObjectThatMayContainJavaScript, Interfaces.IObjectWithSyntaxValidation, Interfaces.IBreakpointable, Interfaces.IWatchable, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName {

            public sealed new partial class Kind : AbstractNodeKind<Kind>, Interfaces.IObjectWithLightweightExpressionsKind {

                /// <summary>
                /// Yields five collection metadata entries in a fixed order: links from
                /// AbstractNode, then the JavaScript input parameters, output parameters, arguments
                /// and metadata collections from JavascriptNode. Because this is an iterator,
                /// nothing runs until enumeration, and each yielded value is whatever the static
                /// field holds at that moment, null included, with no check made here.
                /// </summary>
                internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return NRNodes.JavascriptNode.JSInputParametersCollectionMetadata;
                    yield return NRNodes.JavascriptNode.JSOutputParametersCollectionMetadata;
                    yield return NRNodes.JavascriptNode.ArgumentsCollectionMetadata;
                    yield return NRNodes.JavascriptNode.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Yields fourteen descriptor-and-metadata pairs: three from AbstractNode, then
                /// eleven declared on JavascriptNode, from the name through the merge fields. Each
                /// Pair.Create names its type arguments, so every pair has exactly the iterator's
                /// element type instead of a type inferred from the fields' declared types.
                /// </summary>
                internal static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.NamePropertyDescriptor, NRNodes.JavascriptNode.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.DescriptionPropertyDescriptor, NRNodes.JavascriptNode.DescriptionPropertyMetadata);
                    // JavascriptSource and JsSource are two separate properties, each with its own
                    // descriptor and metadata, and they are yielded in this order.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.JavascriptSourcePropertyDescriptor, NRNodes.JavascriptNode.JavascriptSourcePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.JsSourcePropertyDescriptor, NRNodes.JavascriptNode.JsSourcePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.HasSyntaxErrorsPropertyDescriptor, NRNodes.JavascriptNode.HasSyntaxErrorsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.IsAsyncJSPropertyDescriptor, NRNodes.JavascriptNode.IsAsyncJSPropertyMetadata);
                    // The last five pairs carry authoring data: who created the node, who last
                    // modified it and when, and who last merged it and when.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.CreatedByPropertyDescriptor, NRNodes.JavascriptNode.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.LastModifiedByPropertyDescriptor, NRNodes.JavascriptNode.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.LastModifiedDatePropertyDescriptor, NRNodes.JavascriptNode.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.LastMergedByPropertyDescriptor, NRNodes.JavascriptNode.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.JavascriptNode.LastMergedDatePropertyDescriptor, NRNodes.JavascriptNode.LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
