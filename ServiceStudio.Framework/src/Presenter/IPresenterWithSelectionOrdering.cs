/*
 * A presenter that supplies an ISelectionOrdering for its selected command targets.
 */
namespace ServiceStudio.Presenter {
    public interface IPresenterWithSelectionOrdering : IPresenter, IBasePresenter {
        ISelectionOrdering SelectionOrdering { get; }


    }
}
