/*
 * Extension helpers over model collections and sequences. They cover null-tolerant iteration,
 * splitting by a predicate, keyed lookups that yield null when nothing is found, and reordering a
 * local sequence to follow another ordering. Each SetOrderTo overload maps foreign items to local
 * ones and then funnels into the overload that takes a foreignToLocal function, which does the
 * reordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
	public static partial class SSCollectionsExtensions {
		/// <summary>
		/// A null collection is treated as empty, so the action is never invoked.
		/// </summary>
		public static void Apply(this ISSCollection collection, Action<AbstractObject> action) {
			if (collection != null) {
				foreach (AbstractObject element in collection)
					action(element);
			}
		}

		/// <summary>
		/// Splits the collection, in its order, into the elements that satisfy the predicate (First)
		/// and the others (Second). Both parts are taken at once, so the collection may change after.
		/// </summary>
		public static global::BridaNia.RuntimeCommon.Pair<IEnumerable<Type>, IEnumerable<Type>> Partition<Type>(this ISSCollection<Type> collection, Func<Type, bool> predicate) where Type : AbstractObject {
			var matching = new System.Collections.Generic.List<Type>();
			var others = new System.Collections.Generic.List<Type>();
			foreach (Type element in collection) {
				(predicate(element) ? matching : others).Add(element);
			}
			return global::BridaNia.RuntimeCommon.Pair.Create<IEnumerable<Type>, IEnumerable<Type>>(matching, others);
		}

		public static void Apply<Type>(this ISSCollection<Type> collection, Action<Type> action) where Type : AbstractObject {
			if (collection != null) {
				foreach (Type element in collection)
					action(element);
			}
		}

		/// <summary>
		/// Each foreign item is mapped to the one local element that equals accepts. Single throws
		/// if no local element matches, or if more than one does.
		/// </summary>
		public static Boolean SetOrderTo<Type1, Type2>(this ISSSequence<Type1> list, IEnumerable<Type2> orderList, Func<Type1, Type2, Boolean> equals) where Type1 : ServiceStudio.Model.Interfaces.IObject {
			return list.SetOrderTo(orderList, (el2) => list.Single((el1) => equals(el1, el2)));
		}

		// This method might return TRUE when no effective changes were performed. This is allowed since it enables an optimization
		// when diffing resources.
		public static Boolean SetOrderTo<Type1, Type2>(this ISSSequence<Type1> list, IEnumerable<Type2> orderList, Func<Type2, Type1> foreignToLocal) where Type1 : ServiceStudio.Model.Interfaces.IObject {
			list.MustBeSet();

			List<Type1> localOrderList = new List<Type1>();
			// Foreign items that map to null, or to an object not in this list, are skipped. Only
			// matched elements are repositioned.
			foreach (Type2 foreign in orderList) {
				Type1 local = foreignToLocal(foreign);
				if (local != null && list.Contains(local))
					localOrderList.Add(local);
			}

			// Matched elements are requested at indices 0, 1, 2… in foreign order. Example: list
			// [A,B,C] with order [C,X,A], where X has no local match, asks for C at 0 and A at 1.
			// The result is the OR of every ChangeIndex report.
			Boolean activeChanges = false;
			Int32 index = 0;
			foreach (Type1 local in localOrderList)
				activeChanges |= list.ChangeIndex(local.AsAbstractObject, index++, false);

			return activeChanges;
		}

		public static Boolean SetOrderTo<Type>(this ISSSequence<Type> localSequence, IEnumerable<Type> foreignSequence) where Type : AbstractObject {
			// Identity mapping, so the foreign items must be the very objects held by the local
			// sequence, or they are dropped.
			return localSequence.SetOrderTo<Type, Type>(foreignSequence, (Type foreign) => foreign);
		}

		public static Boolean MergeOrderWith<Type>(this ISSSequence<Type> localSequence, ISSSequence<Type> foreignSequence) where Type : AbstractObject {
			// Each foreign element is translated through its Match.LocalObject. A null local
			// object is filtered out by the null check in the reordering loop.
			return localSequence.SetOrderTo(foreignSequence, (Type foreign) => (Type) foreign.Match.LocalObject);
		}

		public static T GetValueOrDefault<T>(this ISSCollection<T> collection, ObjectKey key) where T : class, ServiceStudio.Model.Interfaces.IObject {
			// A null collection or a missing key both give default(T), which is null because T is
			// constrained to a class.
			if (collection != null && collection.TryGetValue(key, out T value))
				return value;
			return default(T);
		}

		public static AbstractObject GetValueOrDefault(this ISSCollection collection, ObjectKey key) {
			if (collection != null && collection.TryGetValue(key, out AbstractObject value))
				return value;
			return null;
		}
	}
}
