/*
 * Reorders a selection of command targets and returns them in the order it chooses.
 */
using ServiceStudio.Commands;
using System.Collections.Generic;

namespace ServiceStudio.Presenter {
    public interface ISelectionOrdering {
        IEnumerable<ICommandTarget> OrderSelection(IEnumerable<ICommandTarget> selection);
    }
}
