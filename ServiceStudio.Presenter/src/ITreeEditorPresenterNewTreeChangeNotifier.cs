/*
 * Two presenter-pair contracts: one tests how presenters relate (related, descendant, sibling) and
 * reorders or swaps them, the other adds inserting a presenter before a reference presenter.
 */
using ServiceStudio.Presenter;

internal interface IPresenterPairComparer
{
    bool ArePresentersRelated(IPresenter first, IPresenter second);
    bool IsDescendantOf(IPresenter presenter, IPresenter ancestor);
    bool IsSiblingOf(IPresenter presenter, IPresenter other);
    /// <summary>
    /// placeAfter picks which side of reference the presenter lands on.
    /// </summary>
    void ReorderPresenter(IPresenter presenter, IPresenter reference, bool placeAfter);
    void SwapPresenters(IPresenter first, IPresenter second);
    bool CanSwapPresenters(IPresenter first, IPresenter second);
}
internal interface IPresenterPairActions : IPresenterPairComparer
{
    void InsertPresenterBefore(IPresenter presenter, IPresenter reference);
}
