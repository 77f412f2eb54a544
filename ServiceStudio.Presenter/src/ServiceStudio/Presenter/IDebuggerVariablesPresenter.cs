using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter;

/// <summary>
/// A grid of the debugger pane (locals, watches, module/session variables) whose rows are the variables of the
/// suspended thread; DebuggerVariablesPresenter implements it.
/// </summary>
public interface IDebuggerVariablesPresenter : IDataGridEditorPresenter<VariableContainer>
{
}
