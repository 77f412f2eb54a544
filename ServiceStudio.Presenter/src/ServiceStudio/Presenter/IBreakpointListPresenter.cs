using ServiceStudio.Presenter.Debugger;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// List of the debugger's breakpoints in the debugger pane.
    /// </summary>
    public interface IBreakpointListPresenter : IListPresenter<ExtendedBreakpointId>
    {
    }
}
