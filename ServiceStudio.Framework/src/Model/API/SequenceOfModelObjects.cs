/*
 * Exposes a live model collection as a sequence of projected elements, and reorders it by casting
 * each element back to AbstractObject and calling its move methods. Each enumeration calls the
 * getter again, so results follow the current collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.API
{
    internal class SequenceOfModelObjects<ElementType, DeclaredType> : ISequence<ElementType> where ElementType : BridaNia.Model.IObjectSignature where DeclaredType : ServiceStudio.Model.Interfaces.IObject
    {
        private readonly Func<IEnumerable<DeclaredType>> collectionGetter;
        private readonly Func<DeclaredType, ElementType> selector;

        public SequenceOfModelObjects(Func<IEnumerable<DeclaredType>> collectionGetter, Func<DeclaredType, ElementType> selector)
        {
            this.collectionGetter = collectionGetter;
            this.selector = selector;
        }

        public IEnumerator<ElementType> GetEnumerator() => collectionGetter().Select(e => selector(e)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => collectionGetter().Select(e => selector(e)).GetEnumerator();

        public void SetOrderTo(IEnumerable<ElementType> order)
        {
            // The first element goes to index 0 and each later one is placed right after its
            // predecessor, so [c, a, b] becomes c at 0, then a after c, then b after a.
            for (int i = 0; i < order.Count(); i++)
            {
                // The cast goes through object because ElementType has no declared relation to
                // AbstractObject, and it throws if the element is not one.
                AbstractObject element = (AbstractObject)(object)order.ElementAt(i);
                if (i == 0)
                {
                    element.MoveToNewAbsoluteIndex(i);
                }
                else
                {
                    AbstractObject sibling = (AbstractObject)(object)order.ElementAt(i - 1);
                    element.MoveAfterSibling(sibling);
                }
            }
        }

        public void MoveToStart(ElementType element) => ((AbstractObject)(object)element).MoveToNewAbsoluteIndex(0);

        /// <summary>
        /// The last index comes from a fresh count, so one element gives index 0.
        /// </summary>
        public void MoveToEnd(ElementType element) => ((AbstractObject)(object)element).MoveToNewAbsoluteIndex(collectionGetter().Count() - 1);

        public void MoveBeforeSibling(ElementType sibling, ElementType element) => ((AbstractObject)(object)element).MoveBeforeSibling((AbstractObject)(object)sibling);

        public void MoveAfterSibling(ElementType sibling, ElementType element) => ((AbstractObject)(object)element).MoveAfterSibling((AbstractObject)(object)sibling);
    }
}
