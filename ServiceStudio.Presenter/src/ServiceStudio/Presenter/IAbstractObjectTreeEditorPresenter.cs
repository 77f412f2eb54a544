/*
 * Animated tree editor presenter over model objects that names its tab, says whether an object is
 * shown or is a placeholder for a moved object, and handles merge matches through an attached
 * selection service.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using System.Collections.Generic;

namespace ServiceStudio.Presenter;

public interface IAbstractObjectTreeEditorPresenter : ITreeEditorPresenter<AbstractObject>, IPresenterWithAnimation
{
    string Tab { get; }
    bool IsShown(AbstractObject obj);
    bool IsPlaceholderForMovedObject(AbstractObject obj);
    IEnumerable<Match> GetSelectableMatches();
    void AttachMatchElementsSelectionService(IMatchElementsSelectionService matchElementsSelectionService);
}
