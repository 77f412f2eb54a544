/*
 * Handles saving, merging, reference tracking and scope support for a Reference model object,
 * which sits in an optional model folder and owns many child collections. SaveChildren writes each
 * child collection that the serializer asks for, sorted by OriginalKey. During a merge,
 * MergeRegularProperties copies every property the match does not skip from the matched foreign
 * Reference, mapping its folder into the local tree. CallEventsForMergedProperties then raises an
 * update event for each property its predicate reports as set. ReplaceReferences,
 * CleanupReferences and ReferedObjects keep the _folder link in step when that folder is swapped
 * or removed, and InnerRefreshState fills in a missing sentinel and coerces the folder after an
 * import or merge.
 */
#pragma warning disable CS0109
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using BridaNia.MetaModel;
using ServiceStudio.Merge;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Communication;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CrashAPI;
using System.Data;

namespace ServiceStudio.Model {
	#region Classes
	public sealed partial class Reference :
	AbstractObject, BridaNia.Model.IReference, ITopLevelReferenceElementParent, ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.CopyPaste.IPasteTarget, IObjectWithTopLevelJsModel, IObjectWithServerSideController, IObjectWithJsController, IObjectWithTopLevelJsController, IObjectWithJsModel, IObjectWithExtendedActions, global::ServiceStudio.DragDrop.IDraggableObject, IReferedByName, IReferedInScope, IObjectWithClientVariables, IObjectWithCustomizableIcon, IObjectWithEntities, IObjectWithDescription, IObjectWithModelFolder, IObjectWithWritableName {
		#region Public Methods
		/// <summary>
		/// Each collection is written only when ShouldSave allows it, and its items are sorted by
		/// OriginalKey. The saved order therefore depends on the keys and not on the order items
		/// were added in memory. The item count is passed alongside the sorted sequence.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, ReferenceProcessesCollectionMetadata))
				saver.SaveChildren(this, ReferenceProcessesCollectionMetadata, ReferenceProcesses.OrderBy(o => o.OriginalKey), ReferenceProcesses.Count);
			if (saver.ShouldSave(this, ReferenceWebFlowsCollectionMetadata))
				saver.SaveChildren(this, ReferenceWebFlowsCollectionMetadata, ReferenceWebFlows.OrderBy(o => o.OriginalKey), ReferenceWebFlows.Count);
			if (saver.ShouldSave(this, ReferenceNRWebFlowsCollectionMetadata))
				saver.SaveChildren(this, ReferenceNRWebFlowsCollectionMetadata, ReferenceNRWebFlows.OrderBy(o => o.OriginalKey), ReferenceNRWebFlows.Count);
			if (saver.ShouldSave(this, ReferenceActionsCollectionMetadata))
				saver.SaveChildren(this, ReferenceActionsCollectionMetadata, ReferenceActions.OrderBy(o => o.OriginalKey), ReferenceActions.Count);
			if (saver.ShouldSave(this, ReferenceServiceAPIMethodsCollectionMetadata))
				saver.SaveChildren(this, ReferenceServiceAPIMethodsCollectionMetadata, ReferenceServiceAPIMethods.OrderBy(o => o.OriginalKey), ReferenceServiceAPIMethods.Count);
			if (saver.ShouldSave(this, ReferenceClientActionsCollectionMetadata))
				saver.SaveChildren(this, ReferenceClientActionsCollectionMetadata, ReferenceClientActions.OrderBy(o => o.OriginalKey), ReferenceClientActions.Count);
			if (saver.ShouldSave(this, ReferenceEntitiesCollectionMetadata))
				saver.SaveChildren(this, ReferenceEntitiesCollectionMetadata, ReferenceEntities.OrderBy(o => o.OriginalKey), ReferenceEntities.Count);
			if (saver.ShouldSave(this, ReferenceStructuresCollectionMetadata))
				saver.SaveChildren(this, ReferenceStructuresCollectionMetadata, ReferenceStructures.OrderBy(o => o.OriginalKey), ReferenceStructures.Count);
			if (saver.ShouldSave(this, ReferenceRolesCollectionMetadata))
				saver.SaveChildren(this, ReferenceRolesCollectionMetadata, ReferenceRoles.OrderBy(o => o.OriginalKey), ReferenceRoles.Count);
			if (saver.ShouldSave(this, ReferenceImagesCollectionMetadata))
				saver.SaveChildren(this, ReferenceImagesCollectionMetadata, ReferenceImages.OrderBy(o => o.OriginalKey), ReferenceImages.Count);
			// Extension content is a single child, so it is written with SaveChild and is not
			// sorted like the collections around it.
			if (saver.ShouldSave(this, ReferenceExtensionContentCollectionMetadata)) {
				saver.SaveChild(this, ReferenceExtensionContentCollectionMetadata, ReferenceExtensionContent);
			}
			if (saver.ShouldSave(this, ReferenceThemesCollectionMetadata))
				saver.SaveChildren(this, ReferenceThemesCollectionMetadata, ReferenceThemes.OrderBy(o => o.OriginalKey), ReferenceThemes.Count);
			if (saver.ShouldSave(this, NRReferenceThemesCollectionMetadata))
				saver.SaveChildren(this, NRReferenceThemesCollectionMetadata, NRReferenceThemes.OrderBy(o => o.OriginalKey), NRReferenceThemes.Count);
			if (saver.ShouldSave(this, ReferenceScriptsCollectionMetadata))
				saver.SaveChildren(this, ReferenceScriptsCollectionMetadata, ReferenceScripts.OrderBy(o => o.OriginalKey), ReferenceScripts.Count);
			if (saver.ShouldSave(this, ReferenceResourcesCollectionMetadata))
				saver.SaveChildren(this, ReferenceResourcesCollectionMetadata, ReferenceResources.OrderBy(o => o.OriginalKey), ReferenceResources.Count);
			// Sentinel is also a single child and is written with SaveChild.
			if (saver.ShouldSave(this, SentinelCollectionMetadata))
				saver.SaveChild(this, SentinelCollectionMetadata, Sentinel);
			if (saver.ShouldSave(this, ReferenceFoldersCollectionMetadata))
				saver.SaveChildren(this, ReferenceFoldersCollectionMetadata, ReferenceFolders.OrderBy(o => o.OriginalKey), ReferenceFolders.Count);
			if (saver.ShouldSave(this, ReferenceDatabaseViewsCollectionMetadata))
				saver.SaveChildren(this, ReferenceDatabaseViewsCollectionMetadata, ReferenceDatabaseViews.OrderBy(o => o.OriginalKey), ReferenceDatabaseViews.Count);
		}

		/// <summary>
		/// After the base replacement, the folder link is updated only if the replaced object is
		/// the current folder. The `as` cast yields null when newObject is not an
		/// AbstractModelFolder, so in that case SetFolder clears the folder.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);

			if (_folder != null && previousObject == _folder) {
				AbstractModelFolder newFolder = newObject as AbstractModelFolder;
				SetFolder(newFolder, SetReason.ReferenceReplaced);
			}
		}

		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);

			// The check requires that the owner eSpace is not tracking changes, because the field
			// below is written directly instead of through SetFolder.
			BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			// Clearing the field matches only the current folder; any other object leaves _folder
			// untouched.
			if (_folder != null && previousObject == _folder)
				_folder = null;
		}

		/// <summary>
		/// Adds the folder to the base set of referred objects, and it is yielded only when one is
		/// set. This is the same link that ReplaceReferences and CleanupReferences update.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects {
			get {
				foreach (AbstractObject o in base.ReferedObjects)
					yield return o;
				if (_folder != null) yield return _folder;
			}
		}
		/// <summary>
		/// Runs after the base class and raises OnPropertyUpdate only for properties the wasSet
		/// predicate reports. It covers the same properties, in the same order, that
		/// MergeRegularProperties assigns.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(NamePropertyMetadata))
				OnPropertyUpdate(NamePropertyMetadata);
			if (wasSet(DescriptionPropertyMetadata))
				OnPropertyUpdate(DescriptionPropertyMetadata);
			if (wasSet(ReferenceKeyPropertyMetadata))
				OnPropertyUpdate(ReferenceKeyPropertyMetadata);
			if (wasSet(ReferenceKindPropertyMetadata))
				OnPropertyUpdate(ReferenceKindPropertyMetadata);
			if (wasSet(ReferenceHashPropertyMetadata))
				OnPropertyUpdate(ReferenceHashPropertyMetadata);
			if (wasSet(ImagePropertyMetadata))
				OnPropertyUpdate(ImagePropertyMetadata);
			if (wasSet(JQueryVersionPropertyMetadata))
				OnPropertyUpdate(JQueryVersionPropertyMetadata);
			if (wasSet(EspaceTypePropertyMetadata))
				OnPropertyUpdate(EspaceTypePropertyMetadata);
			if (wasSet(ReferenceTypePropertyMetadata))
				OnPropertyUpdate(ReferenceTypePropertyMetadata);
			if (wasSet(IsMobilePluginPropertyMetadata))
				OnPropertyUpdate(IsMobilePluginPropertyMetadata);
			if (wasSet(CreatedByToolPropertyMetadata))
				OnPropertyUpdate(CreatedByToolPropertyMetadata);
			if (wasSet(CreatedByPropertyMetadata))
				OnPropertyUpdate(CreatedByPropertyMetadata);
			if (wasSet(LastModifiedByPropertyMetadata))
				OnPropertyUpdate(LastModifiedByPropertyMetadata);
			if (wasSet(LastModifiedDatePropertyMetadata))
				OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			if (wasSet(LastMergedByPropertyMetadata))
				OnPropertyUpdate(LastMergedByPropertyMetadata);
			if (wasSet(LastMergedDatePropertyMetadata))
				OnPropertyUpdate(LastMergedDatePropertyMetadata);
			if (wasSet(FolderPropertyMetadata))
				OnPropertyUpdate(FolderPropertyMetadata);
		}
		/// <summary>
		/// Every property follows the same pattern. If Match says to skip it, its metadata is added
		/// to skippedProperties and the local value stays. Otherwise the foreign value is assigned
		/// with SetReason.Merge. The cast fails with InvalidCastException if the match's foreign
		/// object is not a Reference.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			Reference referenceForeign = (Reference)Match.ForeignObject;

			if (Match.SkipProperty(NamePropertyMetadata))
				skippedProperties.Add(NamePropertyMetadata);
			else
				SetName(referenceForeign.Name, SetReason.Merge);
			if (Match.SkipProperty(DescriptionPropertyMetadata))
				skippedProperties.Add(DescriptionPropertyMetadata);
			else
				SetDescription(referenceForeign.Description, SetReason.Merge);
			if (Match.SkipProperty(ReferenceKeyPropertyMetadata))
				skippedProperties.Add(ReferenceKeyPropertyMetadata);
			else
				SetReferenceKey(referenceForeign.ReferenceKey, SetReason.Merge);
			if (Match.SkipProperty(ReferenceKindPropertyMetadata))
				skippedProperties.Add(ReferenceKindPropertyMetadata);
			else
				SetReferenceKind(referenceForeign.ReferenceKind, SetReason.Merge);
			if (Match.SkipProperty(ReferenceHashPropertyMetadata))
				skippedProperties.Add(ReferenceHashPropertyMetadata);
			else
				SetReferenceHash(referenceForeign.ReferenceHash, SetReason.Merge);
			if (Match.SkipProperty(ImagePropertyMetadata))
				skippedProperties.Add(ImagePropertyMetadata);
			else
				SetImage(referenceForeign.Image, SetReason.Merge);
			if (Match.SkipProperty(JQueryVersionPropertyMetadata))
				skippedProperties.Add(JQueryVersionPropertyMetadata);
			else
				SetJQueryVersion(referenceForeign.JQueryVersion, SetReason.Merge);
			if (Match.SkipProperty(EspaceTypePropertyMetadata))
				skippedProperties.Add(EspaceTypePropertyMetadata);
			else
				SetEspaceType(referenceForeign.EspaceType, SetReason.Merge);
			if (Match.SkipProperty(ReferenceTypePropertyMetadata))
				skippedProperties.Add(ReferenceTypePropertyMetadata);
			else
				SetReferenceType(referenceForeign.ReferenceType, SetReason.Merge);
			if (Match.SkipProperty(IsMobilePluginPropertyMetadata))
				skippedProperties.Add(IsMobilePluginPropertyMetadata);
			else
				SetIsMobilePlugin(referenceForeign.IsMobilePlugin, SetReason.Merge);
			if (Match.SkipProperty(CreatedByToolPropertyMetadata))
				skippedProperties.Add(CreatedByToolPropertyMetadata);
			else
				SetCreatedByTool(referenceForeign.CreatedByTool, SetReason.Merge);
			if (Match.SkipProperty(CreatedByPropertyMetadata))
				skippedProperties.Add(CreatedByPropertyMetadata);
			else
				SetCreatedBy(referenceForeign.CreatedBy, SetReason.Merge);
			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			else
				SetLastModifiedBy(referenceForeign.LastModifiedBy, SetReason.Merge);
			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			else
				SetLastModifiedDate(referenceForeign.LastModifiedDate, SetReason.Merge);
			if (Match.SkipProperty(LastMergedByPropertyMetadata))
				skippedProperties.Add(LastMergedByPropertyMetadata);
			else
				SetLastMergedBy(referenceForeign.LastMergedBy, SetReason.Merge);
			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			else
				SetLastMergedDate(referenceForeign.LastMergedDate, SetReason.Merge);
			if (Match.SkipProperty(FolderPropertyMetadata))
				skippedProperties.Add(FolderPropertyMetadata);
			else {
				// The foreign folder belongs to the other tree, so it is translated to its local
				// counterpart through MatchTree. A null foreign folder stays null.
				AbstractModelFolder folder = referenceForeign.Folder;
				AbstractModelFolder newfolder = folder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(folder);

				// A local counterpart that is a zombie is not used. For example, if the foreign
				// reference is in folder F and F's local match is a zombie, the merged reference
				// ends up with no folder.
				if (newfolder != null && newfolder.IsZombie)
					newfolder = null;
				SetFolder(newfolder, SetReason.Merge);
			}
		}
		/// <summary>
		/// The scope entry wraps this reference together with the given parent entry and context.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new ReferenceScopeEntry(parent, context, this);
		}

		/// <summary>
		/// The cache of top-level scope entries is built by ReferenceScopeCache for this reference.
		/// </summary>
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new ReferenceScopeCache(this);
		}
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
			
			// Only imported or merged objects are handled here. If such an object has no Sentinel,
			// one is constructed with this reference before the base refresh runs.
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				if (Sentinel == null)
					new ReferenceSentinel(this);
			
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			
			// After the base refresh, the folder value of imported or merged objects is passed
			// through FolderPropertyDescriptor.CoerceValueAndKeepPrevious.
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
		}
		#endregion //Public Methods

		#region IObjectWithWritableName
		/// <summary>
		/// The name is required and cannot be left empty.
		/// </summary>
		bool IObjectWithWritableName.NameIsOptional => false;
		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
		#endregion

		#region IObjectWithModelFolder Members
		IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata  => FolderPropertyMetadata;
		#endregion
		
		#region IRefreshable Members
		/// <summary>
		/// The folder acts as the custom view parent, and it is null when the reference is not in a
		/// folder.
		/// </summary>
		public override AbstractObject CustomViewParent => Folder;
		#endregion
		
		#region IReferedInScope
		/// <summary>
		/// The folder's display name is prefixed with a backslash separator. For example, folder
		/// "Core" and a base name "Users" give "Core\Users". Without a folder, only the base name
		/// is returned.
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer) {
			return Folder != null ? $"{Folder.DisplayName}\\{base.GetDisplayNameUsedInReference(referer)}" : base.GetDisplayNameUsedInReference(referer);
		}
		#endregion
		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
		/// <summary>
		/// The complete description is the plain Description, with nothing added.
		/// </summary>
		string IObjectWithDescription.CompleteDescription => Description;
		#region NameDependentChildren Methods
		/// <summary>
		/// The Sentinel, when present, is passed to the action before the base class visits its own
		/// name-dependent children.
		/// </summary>
		protected override void ForEachNameDependentChildren(Action<AbstractObject> action) {
			if (Sentinel != null)
				action(Sentinel);
			base.ForEachNameDependentChildren(action);
		}
		#endregion
	} // Reference
	#endregion // Classes
} //ServiceStudio.Model
