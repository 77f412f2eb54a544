/*
 * Base for ordering a command selection by one target type. Items of other types are dropped by
 * OfType, and the typed items are ordered by the subclass unless the filtered selection is empty
 * or single.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.SelectionOrdering
{
    public abstract class AbstractSelectionOrdering<Type> : ISelectionOrdering
        where Type : class, ICommandTarget
    {
        public IEnumerable<ICommandTarget> OrderSelection(IEnumerable<ICommandTarget> selection)
        {
            return this.OrderIfNeeded(selection.OfType<Type>()).Cast<ICommandTarget>();
        }

        private IEnumerable<Type> OrderIfNeeded(IEnumerable<Type> selection)
        {
            // Selections for which IsEmpty or IsSingle hold skip the subclass and are returned as
            // filtered, without ordering.
            if (selection.IsEmpty() || selection.IsSingle())
            {
                return selection;
            }

            return this.OrderSelection(selection);
        }

        protected abstract IEnumerable<Type> OrderSelection(IEnumerable<Type> selection);
    }
}
