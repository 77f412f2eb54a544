/*
 * Orders model objects by their depth. The second OrderBy is a stable sort, so objects of equal
 * depth keep the order given by their own comparison from the first OrderBy.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.SelectionOrdering
{
    public class AbstractObjectSelectionOrdering : AbstractSelectionOrdering<AbstractObject>
    {
        protected override IEnumerable<AbstractObject> OrderSelection(IEnumerable<AbstractObject> selection)
        {
            return selection.OrderBy(obj => obj).OrderBy(obj => obj.GetObjectDepth());
        }
    }
}
