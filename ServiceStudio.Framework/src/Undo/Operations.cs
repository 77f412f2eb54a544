/*
 * A static entry point for recording model edits: each public method passes its arguments
 * unchanged to the static Create of one matching operation type and returns nothing. The class
 * holds no state and needs no call order, so what is recorded and how it is undone depends
 * entirely on each operation type's Create. The nested CacheType enum names the caches that the
 * invalidation helpers target.
 */
using System;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Verify;
using ServiceStudio.Undo.OperationClasses;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Undo
{
	public static class Operations
	{
		/// <summary>
		/// Names the caches that can be invalidated; members are tied to integers by position, so
		/// inserting or reordering shifts the values of later members.
		/// </summary>
		public enum CacheType : int
		{
			Scope,
			VisibleNodes,
			NodesVisibleFromOutside,
			NodesWithinCycleCache,
			Modified,
			ViewGeneration,
			ChildCollectionsViewGeneration,
			ScopeEntryChildrenGeneration,
			AggregatorScopeEntryChildrenGeneration,
			TableLayout,
			StyleSheetDefinitions,
			CombinedStyleSheet,
			SelfPreviewGeneration,
			ChildrenPreviewGeneration,
			ChildCollectionsPreviewGeneration,
			WidgetCountGeneration,
			Verify,
			Hash,
			Signature,
			SaveCache,
			NeedsSignature,
			CssImagesDictionary,
			CssObjectsDictionary,
			DependentUserActions,
			TestableActionDependencies,
			DependentTestCases,
			ThemeGrid,
			CustomPropertyCommonBehaviorsInitialization,
			JavascriptNodeIsAsyncJS,
			DataSetImplicitParameterInferredName,
            /// <summary>
            /// IsUnused takes the implicit value 30, so the explicit numbering that follows starts
            /// right after it at 31; adding an unnumbered member before this line would also make
            /// IsUnused 31, and C# would accept the duplicate value without an error.
            /// </summary>
            IsUnused,
            // Used by ServiceStudio.Framework and missing here; numbers past those in use.
            HierarchyPreviewGeneration = 31,
            HierarchyWithCollectionsPreviewGeneration = 32,
            WebBlockPreview = 33,
            WebBlockPreviewChildren = 34,
            WebBlockPreviewChildCollections = 35,
            OmUpdate_AbsCntNode_PreviewGeneration = 36,
            OmUpdate_AbsCntNode_PreviewGenerationChild = 37,
            OmUpdate_AbsCntNode_PreviewGenerationChildCollections = 38,
            SelfRendering = 39,
            ChildCollectionsRendering = 40,
            ChildrenRendering = 41,
		}

		/// <summary>
		/// Both cacheable helpers pass a getter and setter pair plus the collectionIndex as given;
		/// nothing here checks obj or the delegates for null.
		/// </summary>
		public static void CreateChangeCacheableCollectionField<ObjectType, CollectionFieldType>(ObjectType obj, Func<ObjectType, CollectionFieldType> collectionFieldGetter, Action<ObjectType, CollectionFieldType> collectionFieldSetter, CollectionIndex collectionIndex)
			where ObjectType : ServiceStudio.Model.AbstractObject
			where CollectionFieldType : ServiceStudio.Model.ISSCollection
		{
			ChangeCacheableCollectionField<ObjectType, CollectionFieldType>.Create(obj, collectionFieldGetter, collectionFieldSetter, collectionIndex);
		}

		/// <summary>
		/// Same as the collection form, except the field holds a single AbstractObject child
		/// instead of an ISSCollection.
		/// </summary>
		public static void CreateChangeCacheableChildField<ObjectType, FieldType>(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, CollectionIndex collectionIndex)
			where ObjectType : ServiceStudio.Model.AbstractObject
			where FieldType : ServiceStudio.Model.AbstractObject
		{
			ChangeCacheableChildField<ObjectType, FieldType>.Create(obj, fieldGetter, fieldSetter, collectionIndex);
		}

		/// <summary>
		/// Written as an extension, so any ITrackableObject can call obj.CreateChangeField(getter,
		/// setter) directly.
		/// </summary>
		public static void CreateChangeField<ObjectType, FieldType>(this ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter)
			where ObjectType : ITrackableObject
		{
			// The declared field type is used as the concrete type when none is given.
			CreateChangeField(obj, fieldGetter, fieldSetter, typeof(FieldType));
		}

		public static void CreateChangeField<ObjectType, FieldType>(this ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, Type concreteType)
			where ObjectType : ITrackableObject
		{
			// False is passed for ChangeField's last flag on every change made through these
			// helpers.
			ChangeField<ObjectType, FieldType>.Create(obj, fieldGetter, fieldSetter, concreteType, false);
		}

		/// <summary>
		/// The add and change hidden-message helpers take identical arguments and differ only in
		/// the operation type they forward to.
		/// </summary>
		public static void CreateAddHiddenMessage(VerifyMessage msg, Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter)
		{
			AddHiddenMessage.Create(msg, fieldGetter, fieldSetter);
		}

		public static void CreateChangeHiddenMessage(VerifyMessage msg, Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter)
		{
			ChangeHiddenMessage.Create(msg, fieldGetter, fieldSetter);
		}

		/// <summary>
		/// Takes only the object; no getter or setter is supplied, unlike the other field helpers.
		/// </summary>
		public static void CreateChangeZombieField(AbstractObject obj)
		{
			ChangeIsZombieField.Create(obj);
		}

		/// <summary>
		/// Callers pass dependency through untouched; the overload without it forwards null
		/// instead.
		/// </summary>
		public static void CreateInvalidateCache<ObjectType>(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc, object dependency) where ObjectType : ServiceStudio.Model.AbstractObject
		{
			InvalidateCache<ObjectType>.Create(obj, cacheType, setValueFunc, dependency);
		}

		/// <summary>
		/// Same as the overload above with no dependency object.
		/// </summary>
		public static void CreateInvalidateCache<ObjectType>(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc) where ObjectType : ServiceStudio.Model.AbstractObject
		{
			InvalidateCache<ObjectType>.Create(obj, cacheType, setValueFunc, null);
		}

		/// <summary>
		/// Uses a separate operation class from CreateInvalidateCache for the same kind of
		/// invalidation.
		/// </summary>
		public static void CreateInvalidateCacheAlways<ObjectType>(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc) where ObjectType : ServiceStudio.Model.AbstractObject
		{
			InvalidateCacheAlways<ObjectType>.Create(obj, cacheType, setValueFunc);
		}

		public static void CreateInvalidateHashes(AbstractObject obj, HashType hashesToInvalidate)
		{
			InvalidateHashes.Create(obj, hashesToInvalidate);
		}

		/// <summary>
		/// Unlike the other verify-cache helpers, this one is keyed by an eSpace and an ObjectKey
		/// instead of an object, so it can be called with only a key.
		/// </summary>
		public static void CreateInvalidateVerifyCache(ESpace eSpace, ObjectKey objKey)
		{
			InvalidateVerifyCache.Create(eSpace, objKey);
		}

		public static void CreateCreateVerifyCache(AbstractObject obj)
		{
			CreateVerifyCache.Create(obj);
		}

		public static void CreateDeleteVerifyCache(AbstractObject obj)
		{
			DeleteVerifyCache.Create(obj);
		}

		/// <summary>
		/// The three toolbar helpers lack the Create prefix of their neighbours but follow the same
		/// forwarding pattern, one operation type each.
		/// </summary>
		public static void AddObjectToToolbar(AbstractObject obj)
		{
			AddObjectToToolbarOperation.Create(obj);
		}

		public static void RemoveObjectFromToolbar(AbstractObject obj)
		{
			RemoveObjectFromToolbarOperation.Create(obj);
		}

		public static void UpdateObjectInToolbar(AbstractObject obj)
		{
			UpdateObjectInToolbarOperation.Create(obj);
		}


		/// <summary>
		/// The collection and sequence helpers only forward to the matching operation's Create,
		/// which decides whether the change is recorded.
		/// </summary>
		public static void CreateSSCollectionAdd<ItemType>(ISSCollection<ItemType> col, ItemType item)
			where ItemType : ServiceStudio.Model.Interfaces.IObject
		{
			SSCollectionAdd<ItemType>.Create(col, item);
		}

		public static void CreateSSCollectionRemove<ItemType>(ISSCollection<ItemType> col, ItemType item)
			where ItemType : ServiceStudio.Model.Interfaces.IObject
		{
			SSCollectionRemove<ItemType>.Create(col, item);
		}

		/// <summary>
		/// oldIndex and newIndex are forwarded without a range check; for example, moving the third
		/// item to the front passes oldIndex 2 and newIndex 0 as given.
		/// </summary>
		public static void CreateSSSequenceChangeIndex<ItemType>(ISSSequence<ItemType> col, int oldIndex, int newIndex)
			where ItemType : ServiceStudio.Model.Interfaces.IObject
		{
			SSSequenceChangeIndex<ItemType>.Create(col, oldIndex, newIndex);
		}

		public static void CreateSSSequenceInsert<ItemType>(ISSSequence<ItemType> col, ItemType item, int index)
			where ItemType : ServiceStudio.Model.Interfaces.IObject
		{
			SSSequenceInsert<ItemType>.Create(col, item, index);
		}

		/// <summary>
		/// Both the item and its index are forwarded on removal, so the caller must supply a
		/// matching pair.
		/// </summary>
		public static void CreateSSSequenceRemove<ItemType>(ISSSequence<ItemType> col, ItemType item, int index)
			where ItemType : ServiceStudio.Model.Interfaces.IObject
		{
			SSSequenceRemove<ItemType>.Create(col, item, index);
		}
	}
}
