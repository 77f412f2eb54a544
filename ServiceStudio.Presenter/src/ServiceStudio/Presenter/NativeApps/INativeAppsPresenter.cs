/*
 * Disposable presenter informed through VisibilityChanged when it is shown or hidden.
 */
using System;

namespace ServiceStudio.Presenter.NativeApps
{
    public interface INativeAppsPresenter : IBasePresenter, IDisposable
    {
        void VisibilityChanged(bool isVisible);
    }
}
