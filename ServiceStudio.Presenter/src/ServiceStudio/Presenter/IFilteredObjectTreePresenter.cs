/*
 * Object tree editor presenter with a selection confirmation event and a query for leaf objects
 * after filtering.
 */
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IFilteredObjectTreePresenter : IAbstractObjectTreeEditorPresenter
    {
        event System.Action SelectionConfirmed;

        /// <summary>
        /// The predicate takes a tree node and returns a bool, so the caller decides what counts as
        /// a leaf.
        /// </summary>
        System.Collections.Generic.IEnumerable<AbstractObject> GetFilteredLeafObjects(System.Func<TreeViewNode<AbstractObject>, bool> isLeafOverride);
    }
}
