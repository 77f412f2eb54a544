using System;
using C5;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.Implementation {
	/// <summary>
	/// An indexed collection of items, based on an hash set that provides amortised constant lookup and removal given a key.
	/// </summary>
	/// <typeparam name="Type">Type of the items contained in this collection.</typeparam>
	/// <seealso cref="KeyedSequence{Type}"/>
	/// <seealso cref="HashSet{Type}"/>
	/// <seealso cref="HashedArrayList{Type}"/>
	public class KeyedCollection<Type> : HashSet<Type>, IKeyedCollection<Type> {
		/// <summary>
		/// Must return the key an item had when it was added; if an item's key changes while
		/// stored, key lookups can stop finding it.
		/// </summary>
		private readonly Func<Type, ObjectKey> keyGetter;
		private readonly Func<ObjectKey, Type, bool> keyItemEqualityComparer;

		public KeyedCollection(Func<Type, ObjectKey> keyGetter, int capacity) : base(capacity) {
			this.keyGetter = keyGetter;
			// Keys are matched with ObjectKey.Equals on the key taken from each item, so the key
			// getter must not return null for a stored item.
			this.keyItemEqualityComparer = (k, i) => this.keyGetter(i).Equals(k);
		}

		/// <summary>
		/// Gets an item from the collection by its key.
		/// </summary>
		/// <exception cref="NoSuchItemException">If no item with the given key exists.</exception>
		public Type this[ObjectKey key] {
			get {
				Type item;
				if (FindByKey(key, this.keyItemEqualityComparer, out item))
					return item;

				// The indexer throws on a miss; callers that expect misses should use TryGetValue
				// or Contains.
				throw new NoSuchItemException("Item with key " + key + " not found");
			}
		}

		public bool TryGetValue(ObjectKey key, out Type item) {
			return FindByKey(key, this.keyItemEqualityComparer, out item);
		}

		public bool Contains(ObjectKey key) {
			Type item;
			return FindByKey(key, this.keyItemEqualityComparer, out item);
		}

		public bool Remove(ObjectKey key) {
			Type item;
			return RemoveByKey(key, this.keyItemEqualityComparer, out item);
		}
	}
}
