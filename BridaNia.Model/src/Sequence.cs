using System.Collections.Generic;

namespace BridaNia.Model {
    /// <summary>
    /// Ordered children of a model object, which can be reordered.
    /// </summary>
    public interface ISequence<T> : IEnumerable<T> {
        void SetOrderTo(IEnumerable<T> order);
        void MoveToStart(T element);
        void MoveToEnd(T element);
        void MoveBeforeSibling(T sibling, T element);
        void MoveAfterSibling(T sibling, T element);
    }

    /// <summary>
    /// A top-level element that other modules can reference.
    /// </summary>
    public interface IShareable : IObjectSignature {
    }

    /// <summary>
    /// A shareable element with its concrete and signature (reference) interfaces.
    /// </summary>
    public interface IShareable<TConcrete, TSignature> : IShareable {
    }
}
