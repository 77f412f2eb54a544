/*
 * Describes the Email flow node to the model: its tag and display names, its icon, and how
 * instances are built from an ObjectKey, inside a parent, or on behalf of a referring object. It
 * limits where the node may be placed and names the email-specific block-instance, link and
 * container widget kinds. It also declares link limits, compilation and software-unit flags, and
 * the ordered lists of properties and child collections. CreateInstanceFromReferer chooses a
 * target web flow, creating one if the eSpace has none, then picks a name, builds the node and
 * lays it out in that flow.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using global::ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using global::ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel;
using ServiceStudio.Model;
using GoldParser;
using global::BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
namespace ServiceStudio.Model {

	public static partial class Nodes {

		public sealed partial class EmailScreen : Nodes.AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebEmail, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription {

			public sealed partial class Kind : Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind> {
				/// <summary>
				/// Shared by every Kind instance. Because it is static readonly, it can only be
				/// assigned during type initialization; the Icon property returns it unchanged.
				/// </summary>
				private static readonly Icon _icon;

				/// <summary>
				/// This is the fixed identifier for the kind. It is separate from the user-facing
				/// DisplayName and DocName, which both return "Email".
				/// </summary>
				public override string TagName {
					get {
						return "Nodes.EmailScreen";
					}
				}

				public override string DisplayName {
					get {
						return "Email";
					}
				}

				public override Icon Icon {
					get {
						return _icon;
					}
				}

				/// <summary>
				/// Loading and merging both build the node from its ObjectKey alone, through the
				/// same constructor, so the two paths start from the same bare object.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new Nodes.EmailScreen(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new Nodes.EmailScreen(key);
				}

				/// <summary>
				/// The name argument is always null here, unlike CreateInstanceFromReferer, which
				/// may pass the referer's name.
				/// </summary>
				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
					return new Nodes.EmailScreen(parent, null);
				}

				/// <summary>
				/// Both conditions must hold. Even a parent kind that passes the base rule is
				/// rejected unless it equals the WebFlow kind singleton, so an Email node can only
				/// be placed under that flow kind.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return this.BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance;
				}

				/// <summary>
				/// Each widget-kind property returns the shared Instance singleton of an
				/// email-specific kind, so every caller receives the same object.
				/// </summary>
				public override IDraggableKind WebBlockInstanceWidgetKind {
					get {
						return WebWidgets.AbstractWebBlockInstanceKind<WebWidgets.EmailWebBlockInstance.Kind>.Instance;
					}
				}

				public override IDraggableKind LinkWidgetKind {
					get {
						return WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.EmailLink.Kind>.Instance;
					}
				}

				public override IDraggableKind ContainerWidgetKind {
					get {
						return WebWidgets.AbstractContainerKind<WebWidgets.EmailContainer.Kind>.Instance;
					}
				}

				public override int AllowedNonCommentInLinks {
					get {
						return 0;
					}
				}

				public override int AllowedOutLinks {
					get {
						return -2;
					}
				}

				public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
					get {
						return (BridaNia.MetaModel.Enumerations.RuntimeKind)1L;
					}
				}

				/// <summary>
				/// The node counts both as a compilation unit and as a software unit.
				/// </summary>
				public override bool IsCompilationUnit {
					get {
						return true;
					}
				}

				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}

				public override string DocName {
					get {
						return "Email";
					}
				}

				public override bool CountReferers {
					get {
						return true;
					}
				}

				public override bool DocSummary {
					get {
						return true;
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return BridaNia.Model.Implementation.SoftwareUnitClass.Nodes_SMSScreen;
					}
				}

				/// <summary>
				/// The order is fixed: the position and disabled flag from AbstractNode, then the
				/// name from AbstractContentNode. After those come the five created and modified or
				/// merged audit fields from AbstractWebContentNode, and finally the description and
				/// subject declared on EmailScreen.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.CreatedByPropertyDescriptor, Nodes.AbstractWebContentNode.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastModifiedByPropertyDescriptor, Nodes.AbstractWebContentNode.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastModifiedDatePropertyDescriptor, Nodes.AbstractWebContentNode.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastMergedByPropertyDescriptor, Nodes.AbstractWebContentNode.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastMergedDatePropertyDescriptor, Nodes.AbstractWebContentNode.LastMergedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.EmailScreen.DescriptionPropertyDescriptor, Nodes.EmailScreen.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.EmailScreen.SubjectPropertyDescriptor, Nodes.EmailScreen.SubjectPropertyMetadata);
					}
				}

				/// <summary>
				/// No runtime properties are declared, so callers get an empty sequence rather than
				/// null.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					get {
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Eight collections are yielded in this order, from the links through to
				/// preparation. Anything that walks the node's children sees them in this sequence.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
						yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
						yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
						yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
						yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
						yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
						yield return Nodes.EmailScreen.PreparationCollectionMetadata;
					}
				}

				public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, ServiceStudio.Presenter.IPresenter targetPresenter) {
					// The nearest enclosing WebFlow of the referer is preferred. If one exists,
					// the node is created there and the eSpace's flow list is never consulted.
					Flows.WebFlow a = referer.FindParent<Flows.WebFlow>();
					if (a == null) {
						// Flows are ordered with the flow itself as the key, and the first one not
						// named "Common" is chosen. For example, with flows "Common" and
						// "MainFlow", "MainFlow" wins.
						Flows.WebFlow i = System.Linq.Enumerable.FirstOrDefault<Flows.WebFlow>(System.Linq.Enumerable.OrderBy<Flows.WebFlow, Flows.WebFlow>(referer.OwnerESpace.WebFlows, delegate(Flows.WebFlow flow) {
							return flow;
						}), (Flows.WebFlow flow) => flow.Name != "Common");
						// This fallback covers an eSpace whose only web flows are named "Common".
						// In that case the first flow of any name is used.
						if (i == null) {
							i = System.Linq.Enumerable.FirstOrDefault<Flows.WebFlow>(System.Linq.Enumerable.OrderBy<Flows.WebFlow, Flows.WebFlow>(referer.OwnerESpace.WebFlows, delegate(Flows.WebFlow flow) {
								return flow;
							}));
						}
						a = i;
						// If the eSpace has no web flows at all, a new one is created in it with a
						// null name so the node still has a parent.
						if (a == null) {
							a = new Flows.WebFlow(referer.OwnerESpace, null);
						}
					}
					string name;
					// The referer's name is reused only if it does not start with the fixed
					// display name of its own kind. For example, if that fixed name is "Button",
					// then "Button3" gives null while "SubmitOrder" is kept.
					if (!referer.Name.StartsWith(BridaNia.RuntimeCommon.StringUtils.FixName(referer.AbstractObjectKind.GetDisplayName(referer), HasExtendedName))) {
						name = referer.Name;
					} else {
						name = null;
					}
					Nodes.EmailScreen b = new Nodes.EmailScreen(a, name);
					// Only the new node is handed to the arranger, so existing nodes in the flow
					// are not re-laid out by this call.
					FlowArrange.ArrangeNodesInFlow(a, b.ToEnumerable<AbstractNode>());
					return b;
				}

				public Kind() {
				}
			}
		}
	}
}
