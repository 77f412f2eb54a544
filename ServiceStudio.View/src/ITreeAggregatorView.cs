/*
 * Tree aggregator view: joins its module contract with web-view, selection and drag-drop roles,
 * and creates tree views by id.
 */
using ServiceStudio.CopyPaste;

namespace ServiceStudio.View
{
    public interface ITreeAggregatorView : ITreeAggregatorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        ITreeView CreateTreeView(string treeId);
    }
}
