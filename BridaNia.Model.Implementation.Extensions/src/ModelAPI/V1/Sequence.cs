using System.Collections.Generic;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	/// <summary>
	/// Ordered children of an extension object: a list of the concrete objects that the model API
	/// sees as a reorderable sequence of their interface.
	/// </summary>
	internal class Sequence<TInterface, TConcrete> : List<TConcrete>, ISequence<TInterface> where TConcrete : TInterface {

		IEnumerator<TInterface> IEnumerable<TInterface>.GetEnumerator() {
			foreach (var item in this) {
				yield return item;
			}
		}

		/// <summary>
		/// Puts the given elements first, in the given order; the others keep their relative order after them.
		/// </summary>
		public void SetOrderTo(IEnumerable<TInterface> order) {
			var ordered = new List<TConcrete>();
			foreach (var element in order) {
				if (element is TConcrete item && Remove(item)) {
					ordered.Add(item);
				}
			}
			InsertRange(0, ordered);
		}

		public void MoveToStart(TInterface element) {
			MoveTo(element, () => 0);
		}

		public void MoveToEnd(TInterface element) {
			MoveTo(element, () => Count);
		}

		public void MoveBeforeSibling(TInterface sibling, TInterface element) {
			MoveTo(element, () => IndexOf((TConcrete)sibling));
		}

		public void MoveAfterSibling(TInterface sibling, TInterface element) {
			MoveTo(element, () => IndexOf((TConcrete)sibling) + 1);
		}

		/// <summary>
		/// Takes the element out and puts it back at the position computed once it is out.
		/// </summary>
		private void MoveTo(TInterface element, System.Func<int> newIndex) {
			var item = (TConcrete)element;
			if (!Remove(item)) {
				throw new System.ArgumentException("The element is not in this sequence", nameof(element));
			}
			Insert(newIndex(), item);
		}
	}
}
