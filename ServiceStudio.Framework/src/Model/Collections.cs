/*
 * Provides extension helpers and concrete types for the model's keyed collections and sequences:
 * read-only views, factories that create tracked instances, an Initialize step that swaps a
 * read-only placeholder for a tracked instance, and binary serialization. The tracked SSCollection
 * and SSSequence key items by AsAbstractObject.Key. When built with an owner, they call
 * UndoManager.OnNew and then hook their change events to Operations calls. For undo,
 * SerializeSSCollection writes count, identifier, count and items, and the reader constructors
 * consume them in that order: GetCapacity reads the first count, then ConstructSSCollection reads
 * the rest. The read-only adapters forward reads to a wrapped collection, and the singleton
 * adapter presents one optional item as a sequence; all of them reject writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using C5;

namespace ServiceStudio.Model
{
	using BridaNia.Model.Implementation;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.WeakReferences;


	/// <summary>
	/// Utility class containing methods that operate on collections
	/// </summary>
	public static partial class Collections
	{
		/// <summary>
		/// Lower bound on the initial capacity of tracked collections; a null or smaller requested
		/// capacity is raised to it, e.g. a request of 4 becomes 16.
		/// </summary>
		private const int MinCollectionCapacity = 16;
		/// <summary>
		/// Same lower bound for sequences, e.g. a null capacity becomes 8.
		/// </summary>
		private const int MinSequenceCapacity = 8;

		#region New read-only collections

		/// <summary>
		/// Locally returns a read-only view of this collection. The original collection is not modified.
		/// Any write operation will throw an exception.
		/// </summary>
		/// <returns>Read-only (Locally wrapped)</returns>
		public static ISSCollection<Type> AsReadOnly<Type>(this ISSCollection<Type> collection)
			where Type : IObject
		{
			// An instance that is already read-only, such as the shared Empty ones, is returned
			// unchanged rather than wrapped a second time.
			if (!collection.IsReadOnly)
			{
				// The adapter keeps a reference to the collection and forwards its reads to it, so
				// later changes to the collection are visible through the view.
				return new ReadOnlySSCollectionAdapter<Type>(collection);
			}

			return collection;
		}

		/// <summary>
		/// Locally returns a read-only view of this collection. The original collection is not modified.
		/// Any write operation will throw an exception.
		/// </summary>
		/// <returns>Read-only (Locally wrapped)</returns>
		public static ISSSequence<Type> AsReadOnly<Type>(this ISSSequence<Type> collection)
			where Type : IObject
		{
			if (!collection.IsReadOnly)
			{
				// Same wrapping rule as for collections; the sequence adapter also forwards
				// index-based reads.
				return new ReadOnlySSSequenceAdapter<Type>(collection);
			}

			return collection;
		}

		/// <summary>
		/// Returns a read-only enumerable representing this item. This is an O(1) operation.
		/// </summary>
		public static ISSSequence<Type> ToSSSequence<Type>(this Type item)
			where Type : IObject
		{
			// A null item yields an empty sequence: Count is 0 and enumeration yields nothing.
			return new SingletonToReadOnlySSSequenceAdapter<Type>(item);
		}

		/// <summary>
		/// Creates an empty read-only collection
		/// </summary>
		public static ISSCollection<Type> EmptyCollection<Type>()
			where Type : class, IObject
		{
			// Returns one shared instance per item type instead of a new collection on each call;
			// because it is read-only, code that needs to add items replaces it through
			// Initialize.
			return SSCollection<Type>.Empty;
		}

		/// <summary>
		/// Creates an empty read-only sequence
		/// </summary>
		public static ISSSequence<Type> EmptySequence<Type>()
			where Type : class, IObject
		{
			// Shared read-only instance per item type, like EmptyCollection; Initialize replaces
			// it with a tracked sequence.
			return SSSequence<Type>.Empty;
		}

		/// <summary>
		/// Builds its collection with the parameterless constructor, which sets no owner or
		/// identifier and registers no undo handlers.
		/// </summary>
		public static ISSCollection<Type> CreateSSCollection<Type>(params Type[] items)
			where Type : IObject
		{
			var result = new SSCollection<Type>();
			result.AddAll(items);
			return result;
		}

		/// <summary>
		/// The identifier is derived from owner and metadata, and the metadata is also stored as
		/// ParentCollectionMetadata; a null capacity or one below 16 is raised to 16 by the
		/// constructor.
		/// </summary>
		public static ISSCollection<Type> CreateSSCollection<Type>(this AbstractObject owner, CollectionMetadata collectionMetadata, int? capacity)
			where Type : IObject
		{
			var collection = new SSCollection<Type>(owner, CollectionIdentifier.Create(owner, collectionMetadata), capacity);
			collection.ParentCollectionMetadata = collectionMetadata;
			return collection;
		}

		/// <summary>
		/// Replaces a read-only placeholder with a tracked collection and returns a writable
		/// collection unchanged, so callers must keep the return value, e.g. items =
		/// items.Initialize(this, metadata).
		/// </summary>
		public static ISSCollection<Type> Initialize<Type>(this ISSCollection<Type> collection, AbstractObject owner, CollectionMetadata collectionMetadata, int? capacity = null)
			where Type : IObject
		{
			if (collection.IsReadOnly)
			{
				if (collection.IsEmpty())
				{
					// An empty placeholder is simply replaced by a new tracked collection.
					collection = CreateSSCollection<Type>(owner, collectionMetadata, capacity);
				}
				else
				{
					var oldCollection = collection;
					// Capacity is nullable, so the sum is null when capacity is null and the
					// constructor then falls back to 16. Example: capacity 20 with 5 old items
					// gives 25; capacity null with 5 items gives 16; capacity 4 with 5 items gives
					// 9, raised to 16.
					collection = CreateSSCollection<Type>(owner, collectionMetadata, capacity + oldCollection.Count);
					// Runs after the constructor has registered its handlers, so these copies go
					// through the same ItemsAdded handler as any other add.
					collection.AddAll(oldCollection);
				}
			}

			return collection;
		}

		/// <summary>
		/// Like the collection overload, the result has no owner, identifier or undo handlers.
		/// </summary>
		public static ISSSequence<Type> CreateSSSequence<Type>(params Type[] items)
			where Type : IObject
		{
			var result = new SSSequence<Type>();
			result.AddAll(items);
			return result;
		}

		/// <summary>
		/// Tracked sequence; a null capacity or one below 8 is raised to 8 by the constructor.
		/// </summary>
		public static ISSSequence<Type> CreateSSSequence<Type>(this AbstractObject owner, CollectionMetadata collectionMetadata, int? capacity)
			where Type : IObject
		{
			var collection = new SSSequence<Type>(owner, CollectionIdentifier.Create(owner, collectionMetadata), capacity);
			collection.ParentCollectionMetadata = collectionMetadata;
			return collection;
		}

		/// <summary>
		/// Same return-value rule as the collection overload, but the placeholder must be empty
		/// because its items are not copied.
		/// </summary>
		public static ISSSequence<Type> Initialize<Type>(this ISSSequence<Type> collection, AbstractObject owner, CollectionMetadata collectionMetadata, int? capacity = null)
			where Type : IObject
		{
			if (collection.IsReadOnly)
			{
				// A read-only sequence that still holds items fails this check; the new sequence
				// below is created empty.
				DebugExtensions.MustBeEqualTo(collection.Count, 0);

				collection = CreateSSSequence<Type>(owner, collectionMetadata, capacity);
			}

			return collection;
		}

		#endregion

		#region Read (from undo - update)

		/// <summary>
		/// Rebuilds a collection from undo data, mirroring the undo branch of SerializeSSCollection
		/// after GetCapacity has already consumed the leading count. Both constructors call it
		/// before RegisterUndoHandlers, so the adds made here do not reach the undo handlers.
		/// </summary>
		private static void ConstructSSCollection<Type>(ISSCollection<Type> col, IUndoDeserializer reader, out CollectionIdentifier id)
			where Type : IObject
		{
			reader.Read(out id);

			// The instance is registered with the reader before any of its items are read.
			reader.Register(col);

			int size;
			// Example stream "3, id, 3, a, b, c": GetCapacity read the first 3 (capacity max(3,
			// 16) = 16), the identifier was read above, this reads size 3, and the loop adds a, b
			// and c in stream order.
			reader.Read(out size);
			for (int i = 0; i < size; i++)
			{
				Type t;
				reader.Read(out t);
				col.Add(t);
			}
		}


		#endregion

		#region Write (for undo - update)

		/// <summary>
		/// Writes a collection in one of two layouts, chosen by writer.ForUndo; only the undo
		/// layout is read back by ConstructSSCollection.
		/// </summary>
		private static void SerializeSSCollection<Type>(ISSCollection<Type> col, IBinarySerializer writer)
			where Type : IObject
		{
			if (writer.ForUndo)
			{
				// Count is written twice. The first copy is read by GetCapacity to size the
				// collection before its constructor body runs, and the second by
				// ConstructSSCollection as the item count. Dropping either one shifts every later
				// read.
				writer.Write(col.Count);
				writer.Write(col.Id);

				writer.Write(col.Count);
				foreach (var o in col)
				{
					writer.Write(o);
				}
			}
			else
			{
				// The non-undo layout writes items only, with no count or identifier.
				IEnumerable<Type> toSerialize;
				// Sequences keep their own order. Plain collections are sorted by the writer's key
				// selector, so their output order depends on that selector rather than on internal
				// storage order.
				if (col is ISSSequence)
				{
					toSerialize = col;
				}
				else
				{
					toSerialize = col.OrderBy(o => writer.OrderKeySelector(o));
				}
				foreach (var o in toSerialize)
				{
					writer.Write(o);
				}
			}
		}

		#endregion

		#region ISSCollection

		#region IsEmpty

		/// <summary>
		/// Check if the collection is emtpy. This method is not to be confused with ICollection.CheckIsEmpty which is an O(n) operation.
		/// This is an O(1) operation.
		/// </summary>
		/// <param name="collection">The collection</param>
		/// <remarks>The equivalent for non SSCollection's is ICollection.CheckIsEmpty</remarks>
		public static bool IsEmpty(this ISSCollection collection)
		{
			return collection.Count == 0;
		}

		/// <summary>
		/// Check if the collection is emtpy. This method is not to be confused with ICollection.CheckIsEmpty which is an O(n) operation.
		/// This is an O(1) operation.
		/// </summary>
		/// <param name="collection">The collection</param>
		/// <remarks>The equivalent for non SSCollection's is ICollection.CheckIsEmpty</remarks>
		public static bool IsEmpty<Type>(this ISSCollection<Type> collection)
			where Type : IObject
		{
			return collection.Count == 0;
		}

		#endregion // IsEmpty

		#region IsSingle

		public static bool IsSingle(this ISSCollection collection)
		{
			// Constant time, since only Count is read.
			return collection.Count == 1;
		}

		public static bool IsSingle<Type>(this ISSCollection<Type> collection)
			where Type : IObject
		{
			return collection.Count == 1;
		}

		#endregion

		#region IsEmptyOrSingle

		public static bool IsEmptyOrSingle(this ISSCollection collection)
		{
			// True for counts 0 and 1.
			return collection.Count == 0 || collection.Count == 1;
		}

		public static bool IsEmptyOrSingle<Type>(this ISSCollection<Type> collection)
			where Type : IObject
		{
			return collection.Count == 0 || collection.Count == 1;
		}

		#endregion


		#region Contains

		/// <summary>
		/// Checks if the collection contains an object with the same key.
		/// </summary>
		/// <param name="obj">Should never be null</param>
		/// <returns>true if container, false otherwise</returns>
		/// <remark>
		/// Items are identified by the Key, this means ContainsSpeed is O(1).
		/// </remark>
		public static bool Contains(this ISSCollection collection, AbstractObject obj)
		{
			// Membership is decided by Key, so a different instance that carries the same Key
			// counts as present.
			return collection.Contains(obj.Key);
		}

		#endregion


		#region Remove

		/// <summary>
		/// Removes an object (by using it's Key) from the collection, if it exists.
		/// </summary>
		/// <param name="obj">Should never be null</param>
		/// <returns>true if the object was removed, false if the object wasn't in the collection</returns>
		public static bool Remove(this ISSCollection collection, AbstractObject obj)
		{
			// Removes whichever stored item has obj's Key, even if it is not the same instance as
			// obj.
			return collection.Remove(obj.Key);
		}

		#endregion

		#endregion // ISSCollection

		#region ISSSequence

		#region IndexOf

		/// <summary>
		/// Find the index currently held by an item, between 0 and Count-1, or -1.
		/// </summary>
		/// <param name="sequence"></param>
		/// <param name="obj">The item to find.</param>
		/// <returns>The index, which is non-negative, or -1 meaning the item is not currently present in the list.</returns>
		public static int IndexOf(this ISSSequence sequence, AbstractObject obj)
		{
			// The lookup is by Key, so any instance with the same Key yields the same index.
			return sequence.IndexOf(obj.Key);
		}

		#endregion

		#region LastIndexOf

		/// <summary>
		/// Find the last index currently held by an item, between 0 and Count-1, or -1.
		/// </summary>
		/// <param name="sequence"></param>
		/// <param name="obj">The item to find.</param>
		/// <returns>The index, which is non-negative, or -1 meaning the item is not currently present in the list.</returns>
		public static int LastIndexOf(this ISSSequence sequence, AbstractObject obj)
		{
			// Also keyed: the position of the last stored item whose Key equals obj's Key.
			return sequence.LastIndexOf(obj.Key);
		}

		#endregion

		#endregion // ISSSequence

		#region Read-only adapters

		/// <summary>
		/// Read-only view over a collection. C5's GuardedCollection supplies the generic read
		/// members and blocks their writes. This class adds the model interfaces, forwarding key
		/// lookups, Parent and ParentCollectionMetadata to the wrapped collection. Every setter,
		/// plus Delete, Serialize, Id and New, throws ReadOnlyCollectionException.
		/// </summary>
		private class ReadOnlySSCollectionAdapter<Type> : C5.GuardedCollection<Type>, ISSCollection<Type>
			where Type : IObject
		{
			/// <summary>
			/// Same object passed to the base constructor; kept here for the keyed and model
			/// members that this class forwards itself.
			/// </summary>
			private readonly ISSCollection<Type> owner;

			public ReadOnlySSCollectionAdapter(ISSCollection<Type> owner)
				: base(owner)
			{
				this.owner = owner;
			}

			AbstractObject ISSCollection.Parent
			{
				get { return ((ISSCollection)owner).Parent; }
				set { throw new ReadOnlyCollectionException(); }
			}

			CollectionMetadata ISSCollection.ParentCollectionMetadata
			{
				get { return ((ISSCollection)owner).ParentCollectionMetadata; }
				set { throw new ReadOnlyCollectionException(); }
			}

			/// <summary>
			/// Even reading New throws, so tracking state cannot be queried through a view.
			/// </summary>
			bool ITrackableObject.New
			{
				get { throw new ReadOnlyCollectionException(); }
				set { throw new ReadOnlyCollectionException(); }
			}

			void ISSCollection.Delete(bool trackChanges, AbstractObject owner)
			{
				throw new ReadOnlyCollectionException();
			}

			/// <summary>
			/// A view cannot be serialized; serialization has to be done on the wrapped collection
			/// itself.
			/// </summary>
			void ISSSerializable.Serialize(IBinarySerializer writer)
			{
				throw new ReadOnlyCollectionException();
			}

			/// <summary>
			/// The identifier is hidden as well; reading it throws instead of returning the wrapped
			/// collection's Id.
			/// </summary>
			IObjectIdentifier IObjectWithIdentifier.Id
			{
				get { throw new ReadOnlyCollectionException(); }
			}

			public Type this[ObjectKey key]
			{
				get { return owner[key]; }
			}

			public bool TryGetValue(ObjectKey key, out Type item)
			{
				return ((IKeyedCollection<Type>)owner).TryGetValue(key, out item);
			}

			public bool Remove(ObjectKey key)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Remove(AbstractObject item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Contains(ObjectKey key)
			{
				return ((IKeyedCollection)owner).Contains(key);
			}

			public bool Contains(AbstractObject item)
			{
				// Uses the keyed Contains extension, so membership is decided by Key.
				return Collections.Contains(owner, item);
			}

			AbstractObject ISSCollection.this[ObjectKey key]
			{
				// A missing key fails in the wrapped collection's indexer; nothing is caught here.
				get { return owner[key].AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item)
			{
				return ((ISSCollection)owner).TryGetValue(key, out item);
			}

			public IEnumerable<AbstractObject> AsAbstractObjectEnumerable
			{
				get { return ((ISSCollection)owner).AsAbstractObjectEnumerable; }
			}
		}

		/// <summary>
		/// Read-only view over a sequence, built like the collection adapter on top of C5's
		/// GuardedList. It also forwards index lookups and key-to-index lookups to the wrapped
		/// sequence. ChangeIndex and Add throw ReadOnlyCollectionException.
		/// </summary>
		private class ReadOnlySSSequenceAdapter<Type> : C5.GuardedList<Type>, ISSSequence<Type>
			where Type : IObject
		{
			private readonly ISSSequence<Type> owner;

			public ReadOnlySSSequenceAdapter(ISSSequence<Type> owner)
				: base(owner)
			{
				this.owner = owner;
			}

			AbstractObject ISSCollection.Parent
			{
				get { return ((ISSCollection)owner).Parent; }
				set { throw new ReadOnlyCollectionException(); }
			}

			CollectionMetadata ISSCollection.ParentCollectionMetadata
			{
				get { return ((ISSCollection)owner).ParentCollectionMetadata; }
				set { throw new ReadOnlyCollectionException(); }
			}

			bool ITrackableObject.New
			{
				get { throw new ReadOnlyCollectionException(); }
				set { throw new ReadOnlyCollectionException(); }
			}

			void ISSCollection.Delete(bool trackChanges, AbstractObject owner)
			{
				throw new ReadOnlyCollectionException();
			}

			void ISSSerializable.Serialize(IBinarySerializer writer)
			{
				throw new ReadOnlyCollectionException();
			}

			IObjectIdentifier IObjectWithIdentifier.Id
			{
				get { throw new ReadOnlyCollectionException(); }
			}

			public Type this[ObjectKey key]
			{
				get { return ((ISSCollection<Type>)owner)[key]; }
			}

			public bool TryGetValue(ObjectKey key, out Type item)
			{
				return ((IKeyedCollection<Type>)owner).TryGetValue(key, out item);
			}

			public bool Remove(ObjectKey key)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Remove(AbstractObject item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Contains(ObjectKey key)
			{
				return ((IKeyedCollection)owner).Contains(key);
			}

			public bool Contains(AbstractObject item)
			{
				// Unlike the collection adapter, membership here goes through the wrapped
				// sequence's non-generic IList.Contains instead of the keyed extension.
				return ((System.Collections.IList)owner).Contains(item);
			}

			AbstractObject ISSCollection.this[ObjectKey key]
			{
				get { return ((ISSCollection<Type>)owner)[key].AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item)
			{
				return ((ISSCollection)owner).TryGetValue(key, out item);
			}

			public IEnumerable<AbstractObject> AsAbstractObjectEnumerable
			{
				get { return ((ISSCollection)owner).AsAbstractObjectEnumerable; }
			}

			public bool TryGetValue(ObjectKey key, out Type item, out int index)
			{
				return ((IKeyedSequence<Type>)owner).TryGetValue(key, out item, out index);
			}

			public int IndexOf(ObjectKey key)
			{
				return ((IKeyedSequence)owner).IndexOf(key);
			}

			public int LastIndexOf(ObjectKey key)
			{
				return ((IKeyedSequence)owner).LastIndexOf(key);
			}

			public int IndexOf(AbstractObject item)
			{
				// Also goes through the non-generic IList on the wrapped sequence, while
				// LastIndexOf below uses the keyed extension.
				return ((System.Collections.IList)owner).IndexOf(item);
			}

			public int LastIndexOf(AbstractObject item)
			{
				// Keyed lookup: the last position holding an item with obj's Key.
				return Collections.LastIndexOf(owner, item);
			}

			/// <summary>
			/// Hides the inherited indexer; the item at index in the wrapped sequence is returned
			/// through AsAbstractObject.
			/// </summary>
			public new AbstractObject this[int index]
			{
				get { return owner[index].AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item, out int index)
			{
				return ((ISSSequence)owner).TryGetValue(key, out item, out index);
			}

			/// <summary>
			/// Reordering is a write, so it is blocked by this view.
			/// </summary>
			public bool ChangeIndex(AbstractObject obj, int newIndex, bool relative)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool ChangeIndex(AbstractObject obj, int newIndex, bool relative, out int oldIndex)
			{
				throw new ReadOnlyCollectionException();
			}

			/// <summary>
			/// Returns the wrapped sequence's own backward enumeration rather than one produced by
			/// the guarded base.
			/// </summary>
			public new C5.IDirectedEnumerable<Type> Backwards()
			{
				return ((C5.IDirectedCollectionValue<Type>)owner).Backwards();
			}

			/// <summary>
			/// Hides the base Add and throws, like every other write on this view.
			/// </summary>
			public new void Add(Type item)
			{
				throw new ReadOnlyCollectionException();
			}
		}

		private partial class SingletonToReadOnlySSSequenceAdapter<Type> : ISSSequence<Type>
			where Type : IObject
		{
			/// <summary>
			/// Presents one optional item as a read-only ISSSequence. A null obj means an empty
			/// sequence. Key-based members compare AsAbstractObject.Key values, writes throw
			/// ReadOnlyCollectionException, and members that are not supported for a single item
			/// throw NotSupportedException.
			/// </summary>
			private readonly Type obj;

			public SingletonToReadOnlySSSequenceAdapter(Type obj)
			{
				this.obj = obj;
			}

			public int Count
			{
				// Count is 1 when obj is set and 0 when it is null.
				get { return obj != null ? 1 : 0; }
			}

			public Type this[ObjectKey key]
			{
				get
				{
					// Only obj's own Key matches. Any other key, or any key on an empty sequence,
					// throws NoSuchItemException naming the key.
					if (obj != null && obj.AsAbstractObject.Key == key)
					{
						return obj;
					}
					throw new NoSuchItemException("Key '" + key + "' not present in Collection");
				}
			}

			AbstractObject ISSCollection.this[ObjectKey key]
			{
				get
				{
					if (obj != null && obj.AsAbstractObject.Key == key)
					{
						return obj.AsAbstractObject;
					}
					throw new NoSuchItemException("Key '" + key + "' not present in Collection");
				}
			}

			/// <summary>
			/// On a miss, item is set to default(Type) and false is returned instead of throwing.
			/// </summary>
			public bool TryGetValue(ObjectKey key, out Type item)
			{
				if (obj != null && obj.AsAbstractObject.Key == key)
				{
					item = obj;
					return true;
				}
				item = default(Type);
				return false;
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item)
			{
				if (obj != null && obj.AsAbstractObject.Key == key)
				{
					item = obj.AsAbstractObject;
					return true;
				}
				item = null;
				return false;
			}

			public bool Remove(ObjectKey key)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Contains(ObjectKey key)
			{
				if (obj != null)
				{
					return obj.AsAbstractObject.Key == key;
				}
				return false;
			}

			/// <summary>
			/// Compares by Key, not by reference; item is dereferenced when obj is set, so it must
			/// not be null then.
			/// </summary>
			public bool Contains(Type item)
			{
				if (obj != null)
				{
					return obj.AsAbstractObject.Key == item.AsAbstractObject.Key;
				}
				return false;
			}

			/// <summary>
			/// Returns 1 or 0, since at most one item is held.
			/// </summary>
			public int ContainsCount(Type item)
			{
				if (obj != null && obj.AsAbstractObject.Key == item.AsAbstractObject.Key)
				{
					return 1;
				}
				return 0;
			}

			public IEnumerable<AbstractObject> AsAbstractObjectEnumerable
			{
				get
				{
					if (obj != null)
					{
						yield return obj.AsAbstractObject;
					}
				}
			}

			/// <summary>
			/// Both enumerators yield obj at most once and nothing when it is null.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				if (obj != null)
				{
					yield return obj;
				}
			}

			bool ITrackableObject.New
			{
				get { throw new ReadOnlyCollectionException(); }
				set { throw new ReadOnlyCollectionException(); }
			}

			void ISSCollection.Delete(bool trackChange, AbstractObject owner)
			{
				throw new ReadOnlyCollectionException();
			}

			void ISSSerializable.Serialize(IBinarySerializer writer)
			{
				throw new ReadOnlyCollectionException();
			}

			IObjectIdentifier IObjectWithIdentifier.Id
			{
				get { throw new ReadOnlyCollectionException(); }
			}

			/// <summary>
			/// A membership test is a single Key comparison, so it takes constant time.
			/// </summary>
			public Speed ContainsSpeed
			{
				get { return Speed.Constant; }
			}

			public int GetUnsequencedHashCode()
			{
				throw new NotSupportedException();
			}

			public bool UnsequencedEquals(C5.ICollection<Type> otherCollection)
			{
				throw new NotSupportedException();
			}

			public ICollectionValue<Type> UniqueItems()
			{
				throw new NotSupportedException();
			}

			public ICollectionValue<C5.KeyValuePair<Type, int>> ItemMultiplicities()
			{
				throw new NotSupportedException();
			}

			public bool ContainsAll<U>(IEnumerable<U> items) where U : Type
			{
				throw new NotSupportedException();
			}

			public bool Find(ref Type item)
			{
				// On a Key match, the caller's item is replaced by the stored instance; item must
				// not be null when obj is set.
				if (obj != null && obj.AsAbstractObject.Key == item.AsAbstractObject.Key)
				{
					item = obj;
					return true;
				}
				return false;
			}

			public bool FindOrAdd(ref Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Update(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Update(Type item, out Type olditem)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool UpdateOrAdd(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool UpdateOrAdd(Type item, out Type olditem)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Remove(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Remove(Type item, out Type removeditem)
			{
				throw new ReadOnlyCollectionException();
			}

			public void RemoveAllCopies(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public void RemoveAll<U>(IEnumerable<U> items) where U : Type
			{
				throw new ReadOnlyCollectionException();
			}

			public void Clear()
			{
				throw new ReadOnlyCollectionException();
			}

			public void RetainAll<U>(IEnumerable<U> items) where U : Type
			{
				throw new ReadOnlyCollectionException();
			}

			public bool IsReadOnly
			{
				get { return true; }
			}

			public bool AllowsDuplicates
			{
				// Fixed flags only; with at most one item, duplicates cannot occur.
				get { return true; }
			}

			public IEqualityComparer<Type> EqualityComparer
			{
				get { throw new NotSupportedException(); }
			}

			public bool DuplicatesByCounting
			{
				get { return false; }
			}

			public bool Add(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			void System.Collections.Generic.ICollection<Type>.Add(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public void AddAll<U>(IEnumerable<U> items) where U : Type
			{
				throw new ReadOnlyCollectionException();
			}

			public bool Check()
			{
				throw new NotSupportedException();
			}

			public EventTypeEnum ListenableEvents
			{
				// No events are raised, and subscribing to any of them below throws
				// NotSupportedException.
				get { return EventTypeEnum.None; }
			}

			public EventTypeEnum ActiveEvents
			{
				get { return EventTypeEnum.None; }
			}

			public event CollectionChangedHandler<Type> CollectionChanged
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public event CollectionClearedHandler<Type> CollectionCleared
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public event ItemsAddedHandler<Type> ItemsAdded
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public event ItemInsertedHandler<Type> ItemInserted
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public event ItemsRemovedHandler<Type> ItemsRemoved
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public event ItemRemovedAtHandler<Type> ItemRemovedAt
			{
				add { throw new NotSupportedException(); }
				remove { throw new NotSupportedException(); }
			}

			public Speed CountSpeed
			{
				get { return Speed.PotentiallyInfinite; }
			}

			public void CopyTo(Type[] array, int index)
			{
				// The bounds check uses Count. For an array of length 3 and index 3, the call
				// throws when obj is set (3 + 1 > 3), and passes with nothing written when obj is
				// null (3 + 0 = 3).
				if (index < 0 || index + Count > array.Length)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (obj != null)
				{
					array[index] = obj;
				}
			}

			public Type[] ToArray()
			{
				// The array has length 0 or 1.
				var result = new Type[Count];
				if (obj != null)
				{
					result[0] = obj;
				}
				return result;
			}

			public bool Find(Func<Type, bool> predicate, out Type item)
			{
				// The predicate is not called when the sequence is empty.
				if (obj != null && predicate(obj))
				{
					item = obj;
					return true;
				}
				item = default(Type);
				return false;
			}

			public Type Choose()
			{
				throw new NotSupportedException();
			}

			IEnumerator<Type> IEnumerable<Type>.GetEnumerator()
			{
				if (obj != null)
				{
					yield return obj;
				}
			}

			public bool Show(StringBuilder stringbuilder, ref int rest, IFormatProvider formatProvider)
			{
				throw new NotSupportedException();
			}

			public string ToString(string format, IFormatProvider formatProvider)
			{
				throw new NotSupportedException();
			}

			public object Clone()
			{
				throw new NotSupportedException();
			}

			void System.Collections.ICollection.CopyTo(Array array, int index)
			{
				throw new NotSupportedException();
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get { throw new NotSupportedException(); }
			}

			object System.Collections.ICollection.SyncRoot
			{
				get { throw new NotSupportedException(); }
			}

			public Type this[int index]
			{
				// Positional reads go through LINQ ElementAt over the enumerable that
				// CollectionsExtensions.ToEnumerable builds from obj; the setter always throws.
				get { return CollectionsExtensions.ToEnumerable(obj).ElementAt(index); }
				set { throw new ReadOnlyCollectionException(); }
			}

			public bool TryGetValue(ObjectKey key, out Type item, out int index)
			{
				throw new NotSupportedException();
			}

			public int IndexOf(ObjectKey key)
			{
				// The key comparison is wrapped as a predicate and handed to the shared IndexOf
				// helper.
				return CollectionsExtensions.IndexOf(CollectionsExtensions.ToEnumerable(obj), new Predicate<Type>(item => item.AsAbstractObject.Key == key));
			}

			public int LastIndexOf(ObjectKey key)
			{
				throw new NotSupportedException();
			}

			AbstractObject ISSSequence.this[int index]
			{
				get { return CollectionsExtensions.ToEnumerable(obj).ElementAt(index).AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item, out int index)
			{
				throw new NotSupportedException();
			}

			public bool ChangeIndex(AbstractObject obj, int newIndex, bool relative)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool ChangeIndex(AbstractObject obj, int newIndex, bool relative, out int oldIndex)
			{
				throw new ReadOnlyCollectionException();
			}

			public Type First
			{
				// First and Last both use LINQ over the same enumerable; with one item, each
				// returns obj.
				get { return CollectionsExtensions.ToEnumerable(obj).First(); }
			}

			public Type Last
			{
				get { return CollectionsExtensions.ToEnumerable(obj).Last(); }
			}

			public bool FIFO
			{
				get { throw new ReadOnlyCollectionException(); }
				set { throw new ReadOnlyCollectionException(); }
			}

			public bool IsFixedSize
			{
				// Reported as fixed size because the single slot can never grow or shrink.
				get { return true; }
			}

			public int IndexOf(Type item)
			{
				return CollectionsExtensions.IndexOf(CollectionsExtensions.ToEnumerable(obj), item);
			}

			public Type RemoveAt(int index)
			{
				throw new ReadOnlyCollectionException();
			}

			public void Insert(C5.IList<Type> pointer, Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public void InsertFirst(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public void InsertLast(Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			public void InsertAll<U>(int index, IEnumerable<U> items) where U : Type
			{
				throw new ReadOnlyCollectionException();
			}

			public C5.IList<Type> FindAll(Func<Type, bool> filter)
			{
				throw new NotSupportedException();
			}

			public C5.IList<V> Map<V>(Func<Type, V> mapper)
			{
				throw new NotSupportedException();
			}

			public C5.IList<V> Map<V>(Func<Type, V> mapper, IEqualityComparer<V> equalityComparer)
			{
				throw new NotSupportedException();
			}

			public Type Remove()
			{
				throw new ReadOnlyCollectionException();
			}

			public Type RemoveFirst()
			{
				throw new ReadOnlyCollectionException();
			}

			public Type RemoveLast()
			{
				throw new ReadOnlyCollectionException();
			}

			public C5.IList<Type> View(int start, int count)
			{
				throw new NotSupportedException();
			}

			public C5.IList<Type> ViewOf(Type item)
			{
				throw new NotSupportedException();
			}

			public C5.IList<Type> LastViewOf(Type item)
			{
				throw new NotSupportedException();
			}

			public C5.IList<Type> Underlying
			{
				get { throw new NotSupportedException(); }
			}

			public int Offset
			{
				get { throw new NotSupportedException(); }
			}

			public bool IsValid
			{
				get { return true; }
			}

			public C5.IList<Type> Slide(int offset)
			{
				throw new ReadOnlyCollectionException();
			}

			public C5.IList<Type> Slide(int offset, int size)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool TrySlide(int offset)
			{
				throw new ReadOnlyCollectionException();
			}

			public bool TrySlide(int offset, int size)
			{
				throw new ReadOnlyCollectionException();
			}

			public C5.IList<Type> Span(C5.IList<Type> otherView)
			{
				throw new ReadOnlyCollectionException();
			}

			public void Reverse()
			{
				throw new ReadOnlyCollectionException();
			}

			public bool IsSorted()
			{
				// Reports unsorted for every call, whatever the comparer.
				return false;
			}

			public bool IsSorted(IComparer<Type> comparer)
			{
				return false;
			}

			public void Sort()
			{
				throw new ReadOnlyCollectionException();
			}

			public void Sort(IComparer<Type> comparer)
			{
				throw new ReadOnlyCollectionException();
			}

			public void Shuffle()
			{
				throw new ReadOnlyCollectionException();
			}

			public void Shuffle(Random rnd)
			{
				throw new ReadOnlyCollectionException();
			}

			public Speed IndexingSpeed
			{
				// Reported as PotentiallyInfinite even though indexing touches at most one item.
				get { return Speed.PotentiallyInfinite; }
			}

			public IDirectedCollectionValue<Type> this[int start, int count]
			{
				get { throw new NotSupportedException(); }
			}

			public int LastIndexOf(Type item)
			{
				throw new NotSupportedException();
			}

			public int FindIndex(Func<Type, bool> predicate)
			{
				// The caller's Func is adapted to a Predicate for the same helper used by IndexOf.
				return CollectionsExtensions.IndexOf(CollectionsExtensions.ToEnumerable(obj), new Predicate<Type>(item => predicate(item)));
			}

			public int FindLastIndex(Func<Type, bool> predicate)
			{
				throw new NotSupportedException();
			}

			public void RemoveInterval(int start, int count)
			{
				throw new ReadOnlyCollectionException();
			}

			public int GetSequencedHashCode()
			{
				throw new NotSupportedException();
			}

			public bool SequencedEquals(ISequenced<Type> otherCollection)
			{
				throw new NotSupportedException();
			}

			public IDirectedCollectionValue<Type> Backwards()
			{
				throw new NotSupportedException();
			}

			public bool FindLast(Func<Type, bool> predicate, out Type item)
			{
				throw new NotSupportedException();
			}

			IDirectedEnumerable<Type> IDirectedEnumerable<Type>.Backwards()
			{
				throw new NotSupportedException();
			}

			public EnumerationDirection Direction
			{
				// The only direction offered is forwards; both Backwards members throw.
				get { return EnumerationDirection.Forwards; }
			}

			public void Insert(int index, Type item)
			{
				throw new ReadOnlyCollectionException();
			}

			void System.Collections.Generic.IList<Type>.RemoveAt(int index)
			{
				throw new ReadOnlyCollectionException();
			}

			/// <summary>
			/// Nothing is held that needs releasing, so this does nothing.
			/// </summary>
			public void Dispose()
			{
			}

			/// <summary>
			/// The non-generic IList members all throw NotSupportedException, for reads as well as
			/// writes.
			/// </summary>
			int System.Collections.IList.Add(object value)
			{
				throw new NotSupportedException();
			}

			bool System.Collections.IList.Contains(object value)
			{
				throw new NotSupportedException();
			}

			int System.Collections.IList.IndexOf(object value)
			{
				throw new NotSupportedException();
			}

			void System.Collections.IList.Insert(int index, object value)
			{
				throw new NotSupportedException();
			}

			void System.Collections.IList.Remove(object value)
			{
				throw new NotSupportedException();
			}

			void System.Collections.IList.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}

			object System.Collections.IList.this[int index]
			{
				get { throw new NotSupportedException(); }
				set { throw new NotSupportedException(); }
			}
		}

		#endregion

		#region Tracked collections

		private partial class SSCollection<Type> : KeyedCollection<Type>, ISSCollection<Type>
			where Type : IObject
		{
			/// <summary>
			/// Tracked keyed collection. When built with an owner and identifier, it calls
			/// UndoManager.OnNew and then turns each single-item add or remove into an Operations
			/// call. The parameterless constructor builds an untracked instance with neither step.
			/// This getter is passed to the base class as each item's key.
			/// </summary>
			private static readonly Func<Type, ObjectKey> keyGetter = item => item.AsAbstractObject.Key;
			/// <summary>
			/// Shared read-only empty instance per closed item type, returned by EmptyCollection;
			/// the inner collection comes from the parameterless constructor, so it has no owner,
			/// identifier or handlers.
			/// </summary>
			public static readonly ISSCollection<Type> Empty = Collections.AsReadOnly<Type>(new SSCollection<Type>());

			/// <summary>
			/// Null for instances from the parameterless constructor; set from the constructor
			/// argument or from the undo stream otherwise.
			/// </summary>
			private CollectionIdentifier collectionId;
			/// <summary>
			/// Backing value for ITrackableObject.New; this class only stores and returns it.
			/// </summary>
			private bool isNew;

			IEnumerable<AbstractObject> ISSCollection.AsAbstractObjectEnumerable
			{
				get
				{
					// Items are converted one at a time as the enumeration advances; nothing is
					// copied beforehand.
					foreach (var item in this)
					{
						yield return item.AsAbstractObject;
					}
				}
			}

			public SSCollection()
				: base(keyGetter, MinCollectionCapacity)
			{
			}

			public SSCollection(AbstractObject owner, CollectionIdentifier collectionId, int? capacity)
				: base(keyGetter, Math.Max(capacity ?? 0, MinCollectionCapacity))
			{
				this.collectionId = DebugExtensions.AndCheckNotNull(collectionId);
				this.parent = owner;
				// OnNew is called before the handlers are hooked, so any events during setup are
				// not turned into operations.
				UndoManager.OnNew(this, owner.OwnerESpace);
				RegisterUndoHandlers();
			}

			public SSCollection(IUndoDeserializer reader)
				: base(keyGetter, GetCapacity(reader))
			{
				Collections.ConstructSSCollection<Type>(this, reader, out collectionId);
				// Hooked only after ConstructSSCollection has added the stored items, so
				// rebuilding does not create add operations.
				RegisterUndoHandlers();
			}

			private void RegisterUndoHandlers()
			{
				ItemsAdded += (sender, args) =>
				{
					// Each add event must carry exactly one item, because the operation is created
					// from args.Item alone.
					DebugExtensions.MustBeEqualTo(args.Count, 1);
					Operations.CreateSSCollectionAdd<Type>(this, args.Item);
				};
				ItemsRemoved += (sender, args) =>
				{
					DebugExtensions.MustBeEqualTo(args.Count, 1);
					Operations.CreateSSCollectionRemove<Type>(this, args.Item);
				};
				// Clearing a tracked collection is not supported: the cleared event's handler
				// throws.
				CollectionCleared += (sender, args) =>
				{
					throw new NotSupportedException();
				};
			}

			private static int GetCapacity(IUndoDeserializer reader)
			{
				int capacity;
				reader.Read(out capacity);
				return Math.Max(capacity, MinCollectionCapacity);
			}

			AbstractObject ISSCollection.this[ObjectKey key]
			{
				get { return base[key].AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item)
			{
				Type value;
				bool found = base.TryGetValue(key, out value);
				// On a miss, item is null rather than a converted default value.
				item = value == null ? null : value.AsAbstractObject;
				return found;
			}

			bool ITrackableObject.New
			{
				get { return isNew; }
				set { isNew = value; }
			}

			void ISSSerializable.Serialize(IBinarySerializer writer)
			{
				Collections.SerializeSSCollection<Type>(this, writer);
			}

			IObjectIdentifier IObjectWithIdentifier.Id
			{
				get { return collectionId; }
			}

			public override string ToString()
			{
				return collectionId.ToString();
			}

			/// <summary>
			/// Only notifies UndoManager when trackChange is true; the items themselves are left in
			/// place.
			/// </summary>
			public void Delete(bool trackChange, AbstractObject owner)
			{
				if (trackChange)
				{
					UndoManager.OnDelete(this, owner.OwnerESpace);
				}
			}
		}

		private partial class SSSequence<Type> : KeyedSequence<Type>, ISSSequence<Type>
			where Type : IObject
		{
			/// <summary>
			/// Tracked keyed sequence, built like SSCollection but with a minimum capacity of 8.
			/// Its undo operations are created from insert and remove-at events, which carry
			/// positions, and from ChangeIndex moves. The parameterless constructor builds an
			/// untracked instance.
			/// </summary>
			private static readonly Func<Type, ObjectKey> keyGetter = item => item.AsAbstractObject.Key;
			/// <summary>
			/// Shared read-only empty instance per closed item type, returned by EmptySequence.
			/// </summary>
			public static readonly ISSSequence<Type> Empty = Collections.AsReadOnly<Type>(new SSSequence<Type>());

			private CollectionIdentifier collectionId;
			private bool isNew;

			IEnumerable<AbstractObject> ISSCollection.AsAbstractObjectEnumerable
			{
				get
				{
					foreach (var item in this)
					{
						yield return item.AsAbstractObject;
					}
				}
			}

			public SSSequence()
				: base(keyGetter, MinSequenceCapacity)
			{
			}

			public SSSequence(AbstractObject owner, CollectionIdentifier collectionId, int? capacity)
				: base(keyGetter, Math.Max(capacity ?? 0, MinSequenceCapacity))
			{
				this.collectionId = DebugExtensions.AndCheckNotNull(collectionId);
				this.parent = owner;
				UndoManager.OnNew(this, owner.OwnerESpace);
				RegisterUndoHandlers();
			}

			public SSSequence(IUndoDeserializer reader)
				: base(keyGetter, GetCapacity(reader))
			{
				Collections.ConstructSSCollection<Type>(this, reader, out collectionId);
				RegisterUndoHandlers();
			}

			private void RegisterUndoHandlers()
			{
				// Add and remove events are only checked for single items here. The operations are
				// created by the ItemInserted and ItemRemovedAt handlers below, which also supply
				// the index needed to restore position.
				ItemsAdded += (sender, args) =>
				{
					DebugExtensions.MustBeEqualTo(args.Count, 1);
				};
				ItemsRemoved += (sender, args) =>
				{
					DebugExtensions.MustBeEqualTo(args.Count, 1);
				};
				CollectionCleared += (sender, args) =>
				{
					// As with collections, clearing a tracked sequence throws from this handler.
					throw new NotSupportedException();
				};
				ItemInserted += (sender, args) =>
				{
					// Records the item together with the index at which it was inserted.
					Operations.CreateSSSequenceInsert<Type>(this, args.Item, args.Index);
				};
				ItemRemovedAt += (sender, args) =>
				{
					// Records the item together with the index from which it was removed.
					Operations.CreateSSSequenceRemove<Type>(this, args.Item, args.Index);
				};
			}

			private static int GetCapacity(IUndoDeserializer reader)
			{
				int capacity;
				reader.Read(out capacity);
				return Math.Max(capacity, MinSequenceCapacity);
			}

			AbstractObject ISSCollection.this[ObjectKey key]
			{
				get { return base[key].AsAbstractObject; }
			}

			AbstractObject ISSSequence.this[int index]
			{
				get { return this[index].AsAbstractObject; }
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item, out int index)
			{
				Type value;
				bool found = base.TryGetValue(key, out value, out index);
				item = value == null ? null : value.AsAbstractObject;
				return found;
			}

			public bool TryGetValue(ObjectKey key, out AbstractObject item)
			{
				Type value;
				int index;
				// The index from the base lookup is discarded; only the item and the found flag
				// are returned.
				bool found = base.TryGetValue(key, out value, out index);
				item = value == null ? null : value.AsAbstractObject;
				return found;
			}

			/// <summary>
			/// Moves the item with item's Key. With relative true, newIndex is an offset from the
			/// current position; otherwise it is the target position. Returns true only when a move
			/// was recorded as an operation.
			/// </summary>
			public bool ChangeIndex(AbstractObject item, int newIndex, bool relative, out int oldIndex)
			{
				oldIndex = -1;
				// A relative offset of 0 is a no-op: it returns false with oldIndex -1 and never
				// calls the base.
				if (relative && newIndex == 0)
				{
					return false;
				}

				// The base is called before the check below, so an absolute move to the current
				// index still goes through the base but records nothing.
				oldIndex = base.ChangeIndex(item.Key, keyItemEqualityComparer, newIndex, relative);
				if (relative || oldIndex != newIndex)
				{
					// The recorded target is always absolute. For an item at 2, relative +3
					// records (2, 5), and absolute 5 also records (2, 5).
					Operations.CreateSSSequenceChangeIndex<Type>(this, oldIndex, relative ? oldIndex + newIndex : newIndex);
					return true;
				}

				return false;
			}

			public bool ChangeIndex(AbstractObject item, int newIndex, bool relative)
			{
				int oldIndex;
				// Same as the overload above, discarding the old index.
				return ChangeIndex(item, newIndex, relative, out oldIndex);
			}

			bool ITrackableObject.New
			{
				get { return isNew; }
				set { isNew = value; }
			}

			void ISSSerializable.Serialize(IBinarySerializer writer)
			{
				Collections.SerializeSSCollection<Type>(this, writer);
			}

			IObjectIdentifier IObjectWithIdentifier.Id
			{
				get { return collectionId; }
			}

			public override string ToString()
			{
				return collectionId.ToString();
			}

			public void Delete(bool trackChange, AbstractObject owner)
			{
				// Like SSCollection.Delete, this notifies UndoManager only when trackChange is
				// true.
				if (trackChange)
				{
					UndoManager.OnDelete(this, owner.OwnerESpace);
				}
			}
		}

		#endregion
	}
}
