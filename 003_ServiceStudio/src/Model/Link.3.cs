using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using C5;

using BridaNia.ObjectKeys;

using ServiceStudio.Model;

namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets 
	{
		public sealed partial class Link	: AbstractLink
		{
			public IEnumerable<CollectionMetadata> SerializedCollectionMetadata {
				get {
					// Yields the base collections unchanged; a link adds no collections of its
					// own.
					foreach (CollectionMetadata collection in Base_SerializedCollectionMetadata)
						yield return collection;
					
					yield break;
				}
			}
		}
	
			
		public sealed partial class List	: AbstractTopLevelWidget, IHtmlElementWidget
		{
			public sealed partial class Kind : AbstractTopLevelWidgetKind<TutorialWidgets.List.Kind>
			{
				public override string TagName {
					get {
						return "TutorialWidgets.List";
					}
				}
				
				public override string DisplayName {
					get {
						return "List";
					}
				}
				
				public override global::ServiceStudio.Model.Icon Icon {
					get {
						return _icon;
					}
				}
				static global::ServiceStudio.Model.Icon _icon;
				
				/// <summary>
				/// Kept out of the generated documentation.
				/// </summary>
				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}
				
				protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TutorialWidgets.List(key);
				}
				
				/// <summary>
				/// Merging builds the list from its key alone, just as loading does.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TutorialWidgets.List(key);
				}
				
				/// <summary>
				/// A list created in the designer gets its parent at construction, unlike loaded or
				/// merged ones.
				/// </summary>
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new TutorialWidgets.List(parent);
				}
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// A list can sit only directly under a task node, and only where the base kind
					// rules also allow it.
					return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractContentNodeKind<ScriptNodes.Task.Kind>.Instance;
				}
				
				public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return TutorialWidgets.List.SoftwareUnitClass;
					}
				}
				
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						// The only designer property is the custom style shared with other
						// widgets.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield break;
					}
				}
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					// No runtime properties are exposed, so this is always empty.
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}
				
				public override IEnumerable<CollectionMetadata> Children {
					get {
						// The metadata collection comes first and the items collection second; the
						// order here is the order in which the child collections are listed for
						// this kind.
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return TutorialWidgets.List.ItemsCollectionMetadata;
						yield break;
					}
				}
				
				public override bool IsAllowedIn(AbstractObject parent)
				{
					if (!base.IsAllowedIn(parent)) return false;
					// The cast relies on IsAllowedInKind, which admits only task nodes as parents
					// of a list; any other parent would throw here.
					ScriptNodes.Task t = (ScriptNodes.Task) parent;
					// While loading or importing, a task may already hold several lists, so the
					// one-list rule is skipped to avoid rejecting saved or imported content;
					// otherwise a task accepts a list only when it has no direct List child yet.
					return t.IsLoadingOrImporting || t.GetDirectChildrenOfType<TutorialWidgets.List>().IsEmpty();
				}
				
				static Kind()
				{
					// The icon is loaded once per kind by the static constructor and shared by
					// every list.
					_icon = ModelExtensions.ToIcon ("ServiceStudio.Framework/Images/List.ico");
				}
			}
			
			private class ListScopeCache : AbstractTopLevelWidgetScopeCache
			{
				private TutorialWidgets.List Owner {
					get {
						return (TutorialWidgets.List) owner;
					}
				}
				
				public ListScopeCache (TutorialWidgets.List owner) : base(owner) {}
				
				/// <summary>
				/// No scope entries beyond those of the base cache.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			private class ListScopeEntry : AbstractTopLevelWidgetScopeEntry
			{
				private TutorialWidgets.List Owner {
					get {
						return (TutorialWidgets.List) OwnerObject;
					}
				}
				
				public ListScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.List owner) : base(parent, context, owner) {}
			}
			
			public void VerifyUpdated(Dictionary<AbstractObject, List<ObjectFingerprint>> verifyDemand)
			{
				// Checks merge demand for the items collection; items from the system structure
				// are picked out by the filter, and the getter and setter let the merge replace
				// the collection. The shared base checks run after the items.
				Diff.VerifyMergeDemand<TutorialWidgets.ListItem>(_items, verifyDemand, (x) => x.FromSystemStructure, obj => obj._items, (obj, val) => obj._items = val);
				Base_VerifyUpdated(verifyDemand);
			}
		}
		
		public sealed partial class ListItem	: AbstractTutorialWidget, IHtmlElementWidget, ITopLevelTutorialWidgetParent
		{
			public sealed partial class Kind : AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>
			{
				public override string TagName {
					get {
						return "TutorialWidgets.ListItem";
					}
				}
				
				public override string DisplayName {
					get {
						return "List Item";
					}
				}
				
				public override global::ServiceStudio.Model.Icon Icon {
					get {
						return _icon;
					}
				}
				static global::ServiceStudio.Model.Icon _icon;
				
				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}
				
				protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TutorialWidgets.ListItem(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					return new TutorialWidgets.ListItem(key);
				}
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// List items are allowed only directly inside a List, never under a task or
					// another item.
					return BaseIsAllowedInKind(parentKind) && parentKind == TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.List.Kind>.Instance;
				}
				
				public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return TutorialWidgets.ListItem.SoftwareUnitClass;
					}
				}
				
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield break;
					}
				}
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}
				
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						// An item holds top-level widgets as children, so a list can be nested
						// inside an item.
						yield return TutorialWidgets.ListItem.ChildWidgetsCollectionMetadata;
						yield break;
					}
				}
				
				static Kind()
				{
					_icon = ModelExtensions.ToIcon ("ServiceStudio.Framework/Images/ListItem.ico");
				}
			}
			
			private class ListItemScopeCache : AbstractTutorialWidgetScopeCache
			{
				private TutorialWidgets.ListItem Owner {
					get {
						return (TutorialWidgets.ListItem) owner;
					}
				}
				
				public ListItemScopeCache (TutorialWidgets.ListItem owner) : base(owner) {}
				
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			private class ListItemScopeEntry : AbstractTutorialWidgetScopeEntry
			{
				private TutorialWidgets.ListItem Owner {
					get {
						return (TutorialWidgets.ListItem) OwnerObject;
					}
				}
				
				public ListItemScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.ListItem owner) : base(parent, context, owner) {}
			}
			
			public void VerifyUpdated(Dictionary<AbstractObject, List<ObjectFingerprint>> verifyDemand)
			{
				// Same merge check as for list items, applied to the child widgets an item holds;
				// base checks follow.
				Diff.VerifyMergeDemand<TutorialWidgets.AbstractTopLevelWidget>(_childWidgets, verifyDemand, (x) => x.FromSystemStructure, obj => obj._childWidgets, (obj, val) => obj._childWidgets = val);
				Base_VerifyUpdated(verifyDemand);
			}
		}
	}
}
