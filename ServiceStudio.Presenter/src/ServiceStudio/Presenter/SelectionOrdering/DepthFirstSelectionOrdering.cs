/*
 * Yields a selection of tree nodes in depth-first order, walking each root in turn and using the
 * supplied parent and child delegates. OrderSelection picks one of two walks by a feature flag:
 * one keeps the pending items in a HashSet, the other in a chained deferred Except sequence. Each
 * walk stores its pending items in an instance field, which it sets on the first MoveNext and
 * clears once enumeration finishes, so only one ordering should be enumerated at a time. For
 * example, with root A having children B and C and the selection {C, A}, the result is A then C.
 */
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.SelectionOrdering
{
    public class DepthFirstSelectionOrdering<Type> : AbstractSelectionOrdering<Type> where Type : class, ICommandTarget
    {
        public DepthFirstSelectionOrdering(IEnumerable<Type> roots, Func<Type, Type> getParent, Func<Type, IEnumerable<Type>> getChildren)
        {
            this.roots = roots;
            this.getParent = getParent;
            this.getChildren = getChildren;
        }
        protected override IEnumerable<Type> OrderSelection(IEnumerable<Type> selection)
        {
            // When the flag is on, the HashSet walk is used; otherwise the deferred Except walk is
            // used.
            return FeaturesProvider.Values.FixStackOverflowInSelectionOrdering ? OrderSelectionInternal(selection) : OrderSelectionIterative(selection);
        }

        private IEnumerable<Type> OrderSelectionInternal(IEnumerable<Type> selection) 
        {

            // Copying into a HashSet gives constant-time Remove and drops duplicate items.
            this.selection = new HashSet<Type>(selection);

            foreach (Type root in roots) {
                foreach (Type type in OrderSelectionBelow(root)) {
                    yield return type;
                }
            }

            // Every selected item should have been found under some root by now.
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeEmpty(this.selection);

            this.selection = null;
        }

        private IEnumerable<Type> OrderSelectionBelow(Type root)
        { 

            // Subtrees with no pending item at or below them are skipped entirely, without
            // visiting their children.
            if (IsSelectedBelow(root)) {   
                
                // The root is yielded only if it was still pending, so it is never produced twice.
                if (selection.Remove(root)) {
                    yield return root;
                }

                // Once at most one item is pending, it is yielded directly instead of searched
                // for, and this branch stops. The array snapshot lets the set be modified inside
                // the loop.
                if (selection.Count <= 1)
                {
                    // hack to avoid Linq enumeration issues from selection modification
                    var take = selection.ToArray();
                    for (int i = 0; i < take.Length; i += 1)
                    {
                        var item = take[i];
                        selection.Remove(item);
                        yield return item; 
                    }
       
                    yield break;
                }

                foreach (Type child in getChildren(root))
                {
                    foreach (Type type in OrderSelectionBelow(child))
                    {
                        yield return type; 
                    }
                }
            }
        }

        private IEnumerable<Type> OrderSelectionIterative(IEnumerable<Type> selection)
        {
            this.remaining = selection;

            foreach (var root in roots)
            {
                foreach (var type in OrderSelectionBelowIterative(root))
                {
                    yield return type;
                }
            }

            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeEmpty(this.remaining);

            this.remaining = null; 
        }
        private IEnumerable<Type> OrderSelectionBelowIterative(Type root)
        {
            if (IsSelectedBelowIterative(root))
            {
                if (remaining.Contains(root))
                {
                    // Except is deferred, so each removal wraps the previous sequence in another
                    // layer rather than changing a collection.
                    remaining = remaining.Except(root.ToEnumerable());
                    yield return root;
                }

                // hack to avoid Linq enumeration issues from selection modification
                if (remaining.IsEmpty() || remaining.IsSingle()) 
                {
                    // foreach evaluates remaining once, so reassigning it inside the loop does not
                    // change what this loop visits.
                    foreach (var item in remaining) 
                    {
                        remaining = remaining.Except(item.ToEnumerable());
                        yield return item;
                    }
                    yield break; 
                }

                foreach (var child in getChildren(root))
                {
                    foreach (var type in OrderSelectionBelowIterative(child))
                    {
                        yield return type;
                    }
                }
            }
        }

        private bool IsSelectedBelow(Type root)
        {
            return selection.Any(type => IsBelow(type, root));
        }

        private bool IsSelectedBelowIterative(Type root)
        { 
            return remaining.Any(type => IsBelow(type, root));
        }

        /// <summary>
        /// The walk starts at a itself, so a node counts as below itself. It climbs until getParent
        /// returns null, and it compares by reference because of the class constraint.
        /// </summary>
        private bool IsBelow(Type a, Type b)
        {
            for (Type t = a; t != null; t = getParent(t))
            {
                if (t == b)
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<Type> roots;

        private Func<Type, Type> getParent;
        private Func<Type, IEnumerable<Type>> getChildren;

        private HashSet<Type> selection;
        /// <summary>
        /// Stays null outside an active iterative enumeration.
        /// </summary>
        private IEnumerable<Type> remaining;
    }
}
