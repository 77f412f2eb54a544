/*
 * Declares, for the send-email node's kind, the node's child collections and its properties as
 * lazily enumerated sequences of static metadata. The nested Kind hides the inherited Kind and
 * derives from AbstractNodeKind<Kind>; unlike the JavaScript node's kind, it implements no extra
 * interface. Each method starts with the entries declared on AbstractNode and then adds those
 * declared on SendEmail, reading the static fields only during enumeration.
 */
namespace ServiceStudio.Model {

    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    public static partial class NRNodes {

        public sealed partial class SendEmail : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, Interfaces.IReferedInScope, Interfaces.IReferedByName, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.IBreakpointable, Interfaces.IWatchable, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithCalculatedName, Interfaces.IObjectWithPropertiesReferedByName, Interfaces.IReferer {

            public sealed new partial class Kind : AbstractNodeKind<Kind> {

                /// <summary>
                /// Yields four entries: the base links collection, then the arguments, attachment
                /// type conversion and metadata collections from SendEmail. A second enumeration
                /// reruns the body and reads the fields again.
                /// </summary>
                internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return NRNodes.SendEmail.ArgumentsCollectionMetadata;
                    // Attachment type conversion is listed as a collection here, while Attachments
                    // below is a single property, so the two appear in different sequences.
                    yield return NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata;
                    yield return NRNodes.SendEmail.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Yields thirteen pairs: X, Y and IsDisabled from AbstractNode, then ten from
                /// SendEmail covering the name, sender and recipients, content storage, email
                /// screen, attachments and the custom name settings.
                /// </summary>
                internal static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.NamePropertyDescriptor, NRNodes.SendEmail.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.FromPropertyDescriptor, NRNodes.SendEmail.FromPropertyMetadata);
                    // To, CC and BCC each get their own descriptor and metadata pair, yielded in
                    // that order after From.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.ToPropertyDescriptor, NRNodes.SendEmail.ToPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.CCPropertyDescriptor, NRNodes.SendEmail.CCPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.BCCPropertyDescriptor, NRNodes.SendEmail.BCCPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.StoreContentPropertyDescriptor, NRNodes.SendEmail.StoreContentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.EmailScreenPropertyDescriptor, NRNodes.SendEmail.EmailScreenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.AttachmentsPropertyDescriptor, NRNodes.SendEmail.AttachmentsPropertyMetadata);
                    // CustomName and CustomNameIsSuffix close the sequence; as with every pair
                    // here, the explicit type arguments keep the pair typed as the iterator's
                    // element type rather than inferred from the fields.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.CustomNamePropertyDescriptor, NRNodes.SendEmail.CustomNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRNodes.SendEmail.CustomNameIsSuffixPropertyDescriptor, NRNodes.SendEmail.CustomNameIsSuffixPropertyMetadata);
                }
            }
        }
    }
}
