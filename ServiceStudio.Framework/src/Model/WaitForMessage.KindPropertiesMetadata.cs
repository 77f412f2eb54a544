/*
 * Adds one multi-line text entry to the property metadata that the WaitForMessage node kind
 * reports. The base kind's list is passed through lazily, and the new entry is placed directly
 * before any inherited entry whose descriptor equals the one visited from UserMessage's descriptor
 * keys, taking that entry's group.
 */
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

using BridaNia.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IServerScreenFlowNode, IScreenFlowNode, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IDestinationWithUrl, IDestination, IInputParametersProvider, IReferedByName, ISMSDestination, INodeWithScreenActions, INode, IObjectWithPreparation, IBreakpointable, IServerScreenFlowNodeWithNavigationLinks, IScreenFlowNodeWithNavigationLinks, INodeWithFlowInNameUsedInReference, IServerScreenFlowNodeWithLabeledNavigationLinks, IScreenFlowNodeWithLabeledNavigationLinks, IObjectWithChangeTracking, IObjectWithDescription, IObjectWithWritableName {

            public sealed partial class Kind : AbstractNodeKind<WaitForMessage.Kind> {

                /// <summary>
                /// Returns the base sequence unchanged when no inherited descriptor matches. Each
                /// match adds one entry, so two matches would give two more items.
                /// </summary>
                protected sealed override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesMetadata() {
                    foreach (Pair<PropertyDescriptor, PropertyMetadata> p in base.PropertiesMetadata()) {
                        if (p.First.Equals(((IPropertyDescriptorVisitor<PropertyDescriptor>)UserMessage.DescriptorKeys.AllDescriptors.PropertyDescriptor).Visit())) {
                            // A new pair is built on every match, so setting its group below
                            // changes no other metadata object.
                            Pair<PropertyDescriptor, PropertyMetadata> pair = new Pair<PropertyDescriptor, PropertyMetadata>(((IPropertyDescriptorVisitor<PropertyDescriptor>)Keys.AllDescriptors.AwaitForMessageIt).Visit(), new MultiLineTextPropertyMetadata("", uint.MaxValue, 0, "$nextMessage"));
                            pair.Second.Group = p.Second.Group;
                            yield return pair;
                        }
                        // Yielded after the inserted pair in every case, so no inherited entry is
                        // dropped and each keeps its order.
                        yield return p;
                    }
                }
            }
        }
    }
}
