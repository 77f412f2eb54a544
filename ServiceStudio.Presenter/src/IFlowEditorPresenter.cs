/*
 * Flow editor presenter that also reports pending state and its current flow.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;

internal interface IFlowEditorPresenter : IFrameworkFlowEditorPresenter, IPendingStateProvider
{
	AbstractFlow CurrentFlow { get; }
}
