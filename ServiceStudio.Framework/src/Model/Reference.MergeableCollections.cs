/*
 * Lists, in a fixed order, the collection metadata that Reference and its nested Kind expose, and
 * walks a Reference's children together with its folder. Reference caches its collection list in a
 * static array, while Kind keeps its own identical iterator. Kind also pairs each property
 * descriptor with its metadata, yielding the pairs lazily in a fixed order. Nothing here modifies
 * state.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using System.IO;
using System.Xml.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using System.Xml.XPath;
using Path = System.IO.Path;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;

#endregion

namespace ServiceStudio.Model
{
	/// <summary>
/// Represents a reference to external code, but not the code itself.
/// </summary>
[StudioModel("Reference", "Reference", "ReferenceFullName", "Model.Browser.Nodes.ReferenceDetailsConfiguration", true)]
public sealed partial class Reference : AbstractObject, global::BridaNia.Model.IReference
, ITopLevelReferenceElementParent
, IReferedByName, IReferedInScope
, ICustomCommandTarget
, IObjectWithWritableName, IObjectWithEntities, IObjectWithModelFolder, IReferer
{
	/// <summary>
	/// Built once, when the type is initialised. ToArray runs the iterator to completion, so the
	/// array holds 18 entries in yield order: Processes at index 0 and DatabaseViews at index 17.
	/// Callers can index into it without re-running the iterator.
	/// </summary>
	private static readonly CollectionMetadata[] _mergeableCollectionMetadatas = EnumerateMergeableCollections().ToArray();

	/// <summary>
	/// The yield order defines the array order above, so inserting or moving an entry shifts the
	/// index of every entry after it. Kind declares its own copy of this same sequence, and editing
	/// one copy leaves the other unchanged.
	/// </summary>
	private static IEnumerable<CollectionMetadata> EnumerateMergeableCollections()
	{
		yield return ReferenceProcessesCollectionMetadata;
		yield return ReferenceWebFlowsCollectionMetadata;
		yield return ReferenceNRWebFlowsCollectionMetadata;
		yield return ReferenceActionsCollectionMetadata;
		yield return ReferenceServiceAPIMethodsCollectionMetadata;
		yield return ReferenceClientActionsCollectionMetadata;
		yield return ReferenceEntitiesCollectionMetadata;
		yield return ReferenceStructuresCollectionMetadata;
		yield return ReferenceRolesCollectionMetadata;
		yield return ReferenceImagesCollectionMetadata;
		yield return ReferenceExtensionContentCollectionMetadata;
		yield return ReferenceThemesCollectionMetadata;
		yield return NRReferenceThemesCollectionMetadata;
		yield return ReferenceScriptsCollectionMetadata;
		yield return ReferenceResourcesCollectionMetadata;
		yield return SentinelCollectionMetadata;
		yield return ReferenceFoldersCollectionMetadata;
		yield return ReferenceDatabaseViewsCollectionMetadata;
	}

	/// <summary>
	/// The iterator is lazy and yields the base children first, then the folder when one is set.
	/// For example, three base children and a non-null _folder give four items with the folder
	/// fourth. With _folder null, the result is just the base children.
	/// </summary>
	private IEnumerable<AbstractObject> EnumerateChildrenAndFolder()
	{
		// The base call skips any GetChildren override declared on Reference itself. That keeps
		// this iterator from dispatching back into such an override.
		foreach (AbstractObject child in base.GetChildren())
		{
			yield return child;
		}
		// Because the method is an iterator, _folder is read only when enumeration gets this far,
		// not when the method is called. A folder assigned or cleared between those moments is
		// reflected in the result.
		if (_folder != null)
		{
			yield return _folder;
		}
	}

	public sealed partial class Kind : AbstractObjectKind<Kind>
	{
		/// <summary>
		/// This is Kind's private copy of the same 18 collections, in the same order as Reference's
		/// list. It is private to Kind and does not feed Reference's cached array.
		/// </summary>
		private static IEnumerable<CollectionMetadata> EnumerateMergeableCollections()
		{
			yield return ReferenceProcessesCollectionMetadata;
			yield return ReferenceWebFlowsCollectionMetadata;
			yield return ReferenceNRWebFlowsCollectionMetadata;
			yield return ReferenceActionsCollectionMetadata;
			yield return ReferenceServiceAPIMethodsCollectionMetadata;
			yield return ReferenceClientActionsCollectionMetadata;
			yield return ReferenceEntitiesCollectionMetadata;
			yield return ReferenceStructuresCollectionMetadata;
			yield return ReferenceRolesCollectionMetadata;
			yield return ReferenceImagesCollectionMetadata;
			yield return ReferenceExtensionContentCollectionMetadata;
			yield return ReferenceThemesCollectionMetadata;
			yield return NRReferenceThemesCollectionMetadata;
			yield return ReferenceScriptsCollectionMetadata;
			yield return ReferenceResourcesCollectionMetadata;
			yield return SentinelCollectionMetadata;
			yield return ReferenceFoldersCollectionMetadata;
			yield return ReferenceDatabaseViewsCollectionMetadata;
		}

		/// <summary>
		/// Yields 17 descriptor-and-metadata pairs, with Name first and Folder last. Each
		/// enumeration creates new Pair instances, so callers that enumerate repeatedly get fresh
		/// pairs carrying the same descriptor and metadata values. Consumers matching descriptors
		/// to metadata rely on each pair keeping its own two items together rather than on
		/// position.
		/// </summary>
		public IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> EnumeratePropertyMetadatas()
		{
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceKeyPropertyDescriptor, ReferenceKeyPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceKindPropertyDescriptor, ReferenceKindPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceHashPropertyDescriptor, ReferenceHashPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(JQueryVersionPropertyDescriptor, JQueryVersionPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EspaceTypePropertyDescriptor, EspaceTypePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceTypePropertyDescriptor, ReferenceTypePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMobilePluginPropertyDescriptor, IsMobilePluginPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByToolPropertyDescriptor, CreatedByToolPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
			yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
		}
	}
}
}
