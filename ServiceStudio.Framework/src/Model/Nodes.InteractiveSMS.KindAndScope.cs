/*
 * Describes the InteractiveSMS node type to the model framework and gives it its scope classes.
 * The nested Kind lists, in a fixed order, the property descriptor and metadata pairs and the
 * child collections a node of this type exposes. It reports no runtime properties and sets the
 * type's icon once. The two scope classes add nothing to their base classes beyond a typed view of
 * the owning node, so scope building for this node runs on the non-queue SMS base behaviour.
 */
namespace ServiceStudio.Model {

	public static partial class Nodes {

		public sealed partial class InteractiveSMS : Nodes.AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestination, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
		 {
			public sealed partial class Kind : Nodes.AbstractNonQueueSMSContentNodeKind<Nodes.InteractiveSMS.Kind> {
  				/// <summary>
  				/// Yields 18 pairs, inherited properties first (position, disabled flag, name, then
  				/// the shared SMS content properties) and this node's own Priority, DeliveryReport
  				/// and LargeAccount last. Being an iterator, the body runs again on every
  				/// enumeration and calls Pair.Create afresh each time. PreviousLargeAccountValue
  				/// has metadata in the node class but is not listed here, so code that walks this
  				/// list does not see it.
  				/// </summary>
  				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.MaxLengthPropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.CreatedByPropertyDescriptor, AbstractSMSContentNode.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedByPropertyDescriptor, AbstractSMSContentNode.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastModifiedDatePropertyDescriptor, AbstractSMSContentNode.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedByPropertyDescriptor, AbstractSMSContentNode.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.LastMergedDatePropertyDescriptor, AbstractSMSContentNode.LastMergedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InteractiveSMS.PriorityPropertyDescriptor, InteractiveSMS.PriorityPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InteractiveSMS.DeliveryReportPropertyDescriptor, InteractiveSMS.DeliveryReportPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InteractiveSMS.LargeAccountPropertyDescriptor, InteractiveSMS.LargeAccountPropertyMetadata);
					}
				}
				
				/// <summary>
				/// Returns the shared empty sequence from Enumerable.Empty, so this node kind
				/// contributes no runtime properties and enumerating it allocates nothing.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>> RuntimeProperties {
					get {
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>>();
					}
				}

				 /// <summary>
				 /// Lists the eight child collections in order from the most general base (links)
				 /// to the non-queue SMS base (preparation, screen actions, SMS patterns). This
				 /// type adds no collection of its own, and like Properties the sequence is
				 /// produced lazily on each enumeration.
				 /// </summary>
				 public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractContentNode.LocalVariablesCollectionMetadata;
						yield return AbstractContentNode.MetadataCollectionMetadata;
						yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
						yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
						yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
						yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
						yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
					}
				}
				

				public Kind(){
				}

				/// <summary>
				/// Runs once, before the first use of Kind, and assigns a static field, so a single
				/// icon is shared by every Kind instance rather than set per node.
				/// </summary>
				static Kind(){
					_icon = "ServiceStudio.Framework/Images/InteractiveSMS.ico".ToIcon();
				}
			}

			/// <summary>
			/// Scope cache for one InteractiveSMS node; it keeps the base cache's behaviour and
			/// only narrows the owner's type.
			/// </summary>
			private class InteractiveSMSScopeCache : AbstractNonQueueSMSContentNodeScopeCache {
				private Nodes.InteractiveSMS Owner {
					get {
						// The cast succeeds as long as owner holds the node handed to the
						// constructor, whose parameter type already requires an InteractiveSMS.
						return ((Nodes.InteractiveSMS)(owner));
					}
				}
				public InteractiveSMSScopeCache(Nodes.InteractiveSMS owner) : base(owner) {
				}
				
				/// <summary>
				/// Adds exactly the entries of the base cache; nothing specific to this node is
				/// added on top.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			private class InteractiveSMSScopeEntry : AbstractNonQueueSMSContentNodeScopeEntry {
				private Nodes.InteractiveSMS Owner {
					get {
						return ((Nodes.InteractiveSMS)(OwnerObject));
					}
				}
				/// <summary>
				/// Passes parent, context and owner straight to the base; Owner above reads the
				/// node back from OwnerObject with a cast.
				/// </summary>
				public InteractiveSMSScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Nodes.InteractiveSMS owner) : base(parent, context, owner) {
				}
			}
		}
	}
}
