using System;
using C5;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation {

	/// <summary>
	/// An indexed sequence of items with a self contained index, based on an hashed array list which provides the following complexities:
	/// indexing, insert at the end and remove at the end operations are in amortised constant time.
	/// Removal given a key, removal given a value and IndexOf given a key, IndexOf (given a value), LastIndexOf (given a value) and Contains (given a value)
	/// are amortised constant operations.
	/// Note that every other list operation which is not described as constant time is O(n) where n is the number of items in the collection.
	/// </summary>
	/// <typeparam name="Type">Type of the items contained in this collection.</typeparam>
	/// <seealso cref="KeyedCollection{Type}"/>
	/// <seealso cref="HashSet{Type}"/>
	/// <seealso cref="HashedArrayList{Type}"/>
	public class KeyedSequence<Type> : HashedArrayList<Type>, IKeyedSequence<Type> {
		private readonly Func<Type, ObjectKey> keyGetter;
		/// <summary>
		/// Protected so subclasses can run their own key lookups with the same matching rule; the
		/// pair holds the item and its index in the list.
		/// </summary>
		protected readonly Func<ObjectKey, KeyValuePair<Type, int>, bool> keyItemEqualityComparer;
		
		public KeyedSequence(Func<Type, ObjectKey> keyGetter, int capacity) : base(capacity) {
			this.keyGetter = keyGetter;
			// Only the item half of the pair is compared; the index plays no part in matching.
			this.keyItemEqualityComparer = (k, kvp) => this.keyGetter(kvp.Key).Equals(k);
		}

		/// <summary>
		/// Gets an item from the sequence by its key.
		/// </summary>
		/// <exception cref="NoSuchItemException">If no item with the given key exists.</exception>
		public Type this[ObjectKey key] {
			get {
				Type item;
				int index;
				if (FindByKey(key, this.keyItemEqualityComparer, out item, out index))
					return item;

				// Throws on a miss, unlike TryGetValue, which returns false.
				throw new NoSuchItemException("Item with key " + key + " not found");
			}
		}

		/// <summary>
		/// Determines if an item exists in the sequence, given its key and retrieves it if it exists.
		/// </summary>
		public bool TryGetValue(ObjectKey key, out Type item, out int index) {
			return FindByKey(key, this.keyItemEqualityComparer, out item, out index);
		}

		/// <summary>
		/// Determines if an item exists in the sequence, given its key and retrieves it if it exists.
		/// </summary>
		public bool TryGetValue(ObjectKey key, out Type item)
		{
			int index;
			return FindByKey(key, this.keyItemEqualityComparer, out item, out index);
		}

		/// <summary>
		/// Removing from the middle shifts the indexes of every later item, so indexes read earlier
		/// may no longer be valid.
		/// </summary>
		public bool Remove(ObjectKey key) {
			Type dummy;
			int dummy2;
			return RemoveByKey(key, this.keyItemEqualityComparer, out dummy, out dummy2);
		}

		public bool Contains(ObjectKey key) {
			Type dummy;
			int dummy2;
			return FindByKey(key, this.keyItemEqualityComparer, out dummy,out dummy2);
		}

		public int IndexOf(ObjectKey key) {
			Type dummy;
			int index;
			// The result of FindByKey is ignored, so on a miss this returns whatever index
			// FindByKey put out rather than a value checked here.
			FindByKey(key, this.keyItemEqualityComparer, out dummy, out index);
			return index;
		}

		public int LastIndexOf(ObjectKey key) {
			Type dummy;
			int index;
			// Uses the same single key lookup as IndexOf, so both return the same index for a key.
			FindByKey(key, this.keyItemEqualityComparer, out dummy, out index);
			return index;
		}
	}
}
