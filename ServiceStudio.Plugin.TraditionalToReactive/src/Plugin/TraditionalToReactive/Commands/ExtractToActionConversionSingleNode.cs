/*
 * Extracts one flow node into a new action through the shared extract-to-action command, using a
 * scope filter that matches any scope entry whose nearest enclosing local variable has the
 * description "#DeleteAfter".
 */
using ServiceStudio.Commands;
using ServiceStudio.Commands.FlowEditor;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Scope;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    public class ExtractToActionConversionSingleNode
    {
        /// <summary>
        /// Wraps the single node in a one-element array and returns the command's result unchanged.
        /// </summary>
        public CommandResult InnerExecute(AbstractNode target, MockAggregatorPresenter mockAggregator)
        {
            CommandResult result = ExtractToActionCommand.Execute(
                new AbstractObject[] { target },
                mockAggregator,
                true,
                IsMarkedForDeletionLocalVariableScope
            );
            return result;
        }

        /// <summary>
        /// Walks from the entry up its Parent chain, stopping before the root entry or at null, and
        /// decides on the first local variable owner found.
        /// </summary>
        private static bool IsMarkedForDeletionLocalVariableScope(ServiceStudio.Scope.ScopeEntry entry)
        {
            for (ScopeEntry currentEntry = entry; currentEntry != null && !(currentEntry is ScopeEntryRoot); currentEntry = currentEntry.Parent)
            {
                LocalVariable localVariable = currentEntry.OwnerObject as LocalVariable;
                if (localVariable != null)
                {
                    // The innermost local variable decides alone: when its description differs,
                    // the walk returns false without checking outer scopes.
                    return string.Equals(localVariable.Description, "#DeleteAfter", System.StringComparison.Ordinal);
                }
            }

            return false;
        }
    }
}
