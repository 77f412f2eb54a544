/*
 * Describes the automatic activity process node to the model and builds its scope. The nested Kind
 * supplies the tag name, display name, icon, help id and documentation flags. It creates Activity
 * instances when loading, merging or adding into a parent, and its Children lists the four child
 * collections. ActivityScopeCache extends the named-activity cache and adds each output parameter
 * after the inherited entries, unless that collection is avoided. ActivityScopeEntry adds a
 * ClosedInstant date-time runtime property after the inherited children and exposes the visible
 * output parameters as extra children.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;


namespace ServiceStudio.Model {
	public static partial class ProcessNodes {
		#pragma warning disable 1591
		public sealed partial class Activity : AbstractNamedProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.IAutomaticActivityNode, ServiceStudio.Model.Interfaces.INodeWithFlow, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName {
			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
				/// <summary>
				/// Assigned once by the static constructor and returned by Icon for every access.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName {
					get {
						return "ProcessNodes.Activity";
					}
				}
				public override string DisplayName {
					get {
						return "Automatic Activity";
					}
				}
				public override Icon Icon {
					get {
						return _icon;
					}
				}
				/// <summary>
				/// Loader and merge both build the activity from an existing object key. Only
				/// CreateInstanceInParent attaches it to a parent, passing null as the second
				/// argument.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new Activity(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new Activity(key);
				}
				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
					return new Activity(parent, null);
				}
				public override bool IsShownInESpaceTree {
					get {
						return true;
					}
				}
				public override int HelpId {
					get {
						return 17010;
					}
				}
				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}
				public override string DocName {
					get {
						return "AutomaticActivity";
					}
				}
				public override bool DocSummary {
					get {
						return true;
					}
				}
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return BridaNia.Model.Implementation.SoftwareUnitClass.ProcessActivity;
					}
				}
				/// <summary>
				/// Yields the child collections in a fixed order: links, metadata, output
				/// parameters, then flow.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return LinksCollectionMetadata;
						yield return MetadataCollectionMetadata;
						yield return ActivityOutputParametersCollectionMetadata;
						yield return FlowCollectionMetadata;
					}
				}
				#region Static Constructors
				
				/// <summary>
				/// Runs once, before Kind is first used, so the icon conversion happens a single
				/// time.
				/// </summary>
				static Kind() {
					_icon = "ServiceStudio.Framework/Images/ProcessAutomaticActivity.ico".ToIcon();
				}
	
				#endregion
			}
			private class ActivityScopeCache : AbstractNamedProcessActivityScopeCache {
				
				/// <summary>
				/// The cast holds because the constructor accepts only an Activity.
				/// </summary>
				private Activity Owner {
					get { return (Activity)this.owner; }
				}
				#region Constructors
	
				public ActivityScopeCache(Activity owner)
					: base(owner) {
	
				}
	
				#endregion
	
				/// <summary>
				/// Base entries, ActivityId among them, are added first. Output parameters follow
				/// one by one and are skipped altogether when AvoidEntry reports their collection
				/// metadata.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
	
					if (!this.AvoidEntry(ActivityOutputParametersCollectionMetadata)) {
						Owner.ActivityOutputParameters.Apply(obj => Add(obj));
					}
				}
			}
			private partial class ActivityScopeEntry : AbstractNamedProcessActivityScopeEntry {
				private Activity Owner {
					get { return (Activity)this.OwnerObject; }
				}
				#region Constructors
	
				public ActivityScopeEntry(ScopeEntry parent, AbstractObject context, Activity owner)
					: base(parent, context, owner) {
				}
				#endregion
				protected override IEnumerable<ScopeEntry> GetChildren() {
					return base.GetChildren().Concat(GetRuntimeProperties());
				}

				/// <summary>
				/// ClosedInstant gets a fixed DateTime type and this entry as parent, unlike
				/// ActivityId, whose type comes from a delegate and whose parent is null.
				/// </summary>
				private IEnumerable<ScopeEntry> GetRuntimeProperties() {
					yield return new RuntimeProperty(this, this.context, "ClosedInstant", true, BridaNia.RuntimeCommon.TypeKind.DateTime);
				}
				/// <summary>
				/// Only the output parameters that VisibleScopeEntries returns for this entry and
				/// context appear here. They are kept apart from the children built by GetChildren.
				/// </summary>
				protected override IEnumerable<ScopeEntry> GetExtraChildren() {
					return Owner.ActivityOutputParameters.VisibleScopeEntries(this, this.context);
				}
			}
		}
		#pragma warning restore 1591
	}
}
