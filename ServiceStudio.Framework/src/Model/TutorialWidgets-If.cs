/*
 * Model metadata for a tutorial If widget and its IfBranch children. It declares which child
 * collections each type owns and which collections to walk when looking for objects of a requested
 * type. If holds branches, metadata and a condition. IfBranch holds metadata and child widgets.
 * The IfBranch kind places branches only directly under an If. The type filters compare the
 * requested type exactly, so each lookup returns a fixed list of collections chosen at enumeration
 * time.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using global::BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Internal;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using global::ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {
		#region Root Class
		public sealed partial class If : AbstractTopLevelWidget, Interfaces.IIfWidget, Serialization.IXmlSerializable, Interfaces.IWidgetWithDesignMode {
			/// <summary>
			/// Every If shares the one singleton kind instance of If.Kind, which
			/// IfBranch.Kind.IsAllowedInKind compares against by reference.
			/// </summary>
			public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => AbstractTopLevelWidgetKind<If.Kind>.Instance;


			#region Content Iterator
			/// <summary>
			/// The type test is exact equality, not assignability, so a derived or unlisted type
			/// such as IfBranch falls through all branches. For an unlisted type, control goes to
			/// CheckIfTypeIsInTypesForESpaceElementSelector; if that returns, the sequence is
			/// empty. Because this is an iterator, none of this runs until enumeration starts.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			internal static IEnumerable<CollectionMetadata> GetCollectionsForChildrenOfType<Type>() {
				if(typeof(Type) == typeof(AbstractWidget)) {
					yield return BranchesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
					// Intermediate objects are looked up only in the shared metadata collection,
					// never among the branches.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
					yield return BranchesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWatchable)) {
					yield return BranchesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWidget)) {
					yield return BranchesCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Yields the three design modes in a fixed order: Desktop, then Tablet, then Phone.
			/// </summary>
			internal static IEnumerable<DesignMode> DesignModeIterator() {
				yield return DesignMode.Desktop;
				yield return DesignMode.Tablet;
				yield return DesignMode.Phone;
			}
			#endregion

			#region Metadata
			/// <summary>
			/// Lists all four collections an If owns, including text resources and the condition.
			/// IfBranch's version below has no condition.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> AllCollectionsMetadata() {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return BranchesCollectionMetadata;
				yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				yield return ConditionCollectionMetadata;
			}

			/// <summary>
			/// Yields only the condition collection, so callers can reach the If's condition
			/// without the branches or metadata.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> ConditionCollections() {
				yield return ConditionCollectionMetadata;
			}
			#endregion
		}
		#endregion

		#region Child Class

		public sealed partial class IfBranch : AbstractTutorialWidget,
			Interfaces.ITopLevelTutorialWidgetParent, Interfaces.IIfBranchWidget, Interfaces.IExpandableWidget, Serialization.IXmlSerializable {
			#region Kind

			public new sealed partial class Kind : AbstractTutorialWidgetKind<Kind> {
				/// <summary>
				/// Loaded once when the Kind type is initialised and shared by every IfBranch.
				/// </summary>
				public static readonly global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");

				public override string TagName {
					get { return "TutorialWidgets.IfBranch"; }
				}

				public override string DisplayName {
					get { return "IfBranch"; }
				}

				public override global::ServiceStudio.Model.Icon Icon {
					get { return _icon; }
				}

				/// <summary>
				/// Branches are left out of generated documentation.
				/// </summary>
				public override bool ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// Both loading and merging build the branch straight from the given key, so the
				/// two paths create the same object.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new IfBranch(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new IfBranch(key);
				}

				/// <summary>
				/// Both checks must pass: the base rule, and a parent kind that is the exact If
				/// kind singleton. For example, an IfBranch dropped directly under any other widget
				/// kind is rejected.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTopLevelWidgetKind<If.Kind>.Instance;
				}

				public override SoftwareUnitClass SoftwareUnitClass {
					get { return SoftwareUnitClass.Tutorial; }
				}

				/// <summary>
				/// Custom style is the only property a branch exposes.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					}
				}

				/// <summary>
				/// A branch owns its metadata plus the widgets shown when the branch is taken.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					}
				}

				/// <summary>
				/// Branches publish no runtime properties, so this is always an empty sequence.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}
			}
			#endregion

			#region Scopes

			/// <summary>
			/// Hides the inherited nested cache type. Owner casts the stored owner, which the
			/// constructor only ever receives as an IfBranch.
			/// </summary>
			private new class IfBranchScopeCache : AbstractTutorialWidget.AbstractTutorialWidgetScopeCache {
				private IfBranch Owner {
					get { return (IfBranch)owner; }
				}

				public IfBranchScopeCache(IfBranch owner)
				: base(owner) {

				}

				/// <summary>
				/// Adds only the base tutorial-widget entries; a branch contributes no scope
				/// entries of its own.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry whose OwnerObject is the branch. The Owner cast relies on the
			/// constructor receiving an IfBranch.
			/// </summary>
			private class IfBranchScopeEntry : AbstractTutorialWidget.AbstractTutorialWidgetScopeEntry {
				private IfBranch Owner {
					get { return (IfBranch)OwnerObject; }
				}

				public IfBranchScopeEntry(ScopeEntry parent, AbstractObject context, IfBranch owner)
					: base(parent, context, owner) {
				}
			}
			#endregion

			#region Content Iterator
			/// <summary>
			/// Content lookup differs from the children lookup below in one case only. For
			/// IIntermediateObject it yields both the metadata and the child widget collections, so
			/// intermediate objects nested inside child widgets are reached as well. Every other
			/// listed type maps to ChildWidgets alone.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			internal static IEnumerable<CollectionMetadata> GetCollectionsForContentOfType<Type>() {
				if(typeof(Type) == typeof(AbstractWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IIfWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Metadata is yielded before child widgets, so callers see that order.
				if(typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWatchable)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(HighlightContainer)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same exact-type table as the content lookup, except that IIntermediateObject yields
			/// only the branch's own metadata collection.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			internal static IEnumerable<CollectionMetadata> GetCollectionsForChildrenOfType<Type>() {
				if(typeof(Type) == typeof(AbstractWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IIfWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWatchable)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Interfaces.IWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(HighlightContainer)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Unlisted types end here. If the check returns, the iterator produces nothing.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			#endregion

			#region Metadata
			/// <summary>
			/// The three collections an IfBranch owns. It has no condition collection, unlike If.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> AllCollectionsMetadata() {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return ChildWidgetsCollectionMetadata;
				yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
			}
			#endregion
		}
		#endregion
	}
}
