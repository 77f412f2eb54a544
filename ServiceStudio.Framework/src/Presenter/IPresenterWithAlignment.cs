using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Presenter that hands out a command target per widget, used for alignment.
    /// </summary>
    public interface IPresenterWithAlignment : IPresenter, IBasePresenter {
        IWidgetCommandTarget GetWidgetCommandTarget(string widgetId);
        /// <summary>
        /// The widgets that share the selection with the widget of the given HTML id; they are enclosed
        /// together when they get a new parent container to align in.
        /// </summary>
        IEnumerable<AbstractWidget> GetWidgetAlignmentTargets(string widgetId);
    }
}
