using ServiceStudio.Commands;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Presenter that hands out a command target per widget, used for alignment.
    /// </summary>
    public interface IPresenterWithAlignment : IPresenter, IBasePresenter {
        IWidgetCommandTarget GetWidgetCommandTarget(string widgetId);
    }
}
