/*
 * Opens a viewer for a debugger variable chosen by its type and reports whether anything was
 * opened. Scalar values are re-evaluated and shown in a data grid. Structure values that need an
 * external editor are fully evaluated and shown as JSON in a language editor dialog. Every other
 * case returns false.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using System;

namespace ServiceStudio.Presenter
{
    public class VariablesNavigationService : IVariablesNavigationService
    {
        const string ScalarValueViewer = "ScalarValueViewer";

        public bool NavigateTo(VariableContainer variableContainer,  IPresenter presenter, IAggregatorPresenter aggregator)
        {
            switch (variableContainer.Type)
            {
                case VariableType.ScalarValue:

                    // Re-evaluates the variable as a slow operation before it is displayed.
                    Runtime.Instance.DoSlowOperation(aggregator, () => DebuggerManager.ReevaluateVariables(aggregator, variableContainer.ToEnumerable(), 3));

                    // Takes the first non-null of the variable key, the root object key and the
                    // root variable's key. Adding a new GUID gives every display its own id.
                    string id = $"{ScalarValueViewer}{variableContainer.VariableKey??variableContainer.RootObjectKey??variableContainer.RootVariable.VariableKey}{Guid.NewGuid()}";
                    VariableContainerDataGridProvider.Display(id, aggregator, variableContainer);

                    return true;

                case VariableType.StructureFullValue:
                    if (variableContainer.NeedsExternalEditor)
                    {
                        variableContainer.ForceFullEvaluation();

                        // Opens the dialog only when full evaluation completed; otherwise the
                        // method falls through and returns false.
                        if (variableContainer.IsFullyEvaluated)
                        {
                            var heading = $"Variable {variableContainer.VariableKey} value Updated";

                            LanguagePropertyEditor.OpenLanguageEditorDialog(heading, presenter, variableContainer.DisplayName, variableContainer.FullUnescapedValue, LanguageType.JSON, true);

                            return true;
                        }
                    }
                    return false;
                default:
                    return false;
            }
        }
    }
}
