/*
 * Debugger context-menu command that copies the selected variable rows to the clipboard as text,
 * offered only while at least one row is selected. Both the applicability check and the copy read
 * the selection by casting the target presenter, so that presenter has to implement both grid
 * interfaces used here, or the cast throws InvalidCastException.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using System.Linq;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Copies the selected variable values to the clipboard
    /// </summary>
    [Command(InteractionType.AllDebuggerContextMenus, DisplayName = "_Copy",
        Icon = "ServiceStudio.Common/Images/Copy.ico")]
    public class CopyVariableContainer : AutoRegistryCommand<CopyVariableContainer, VariableContainerCommandTarget>
    {
        /// <summary>
        /// An empty selection hides the command; Any() stops at the first selected item, so large
        /// selections cost nothing extra here.
        /// </summary>
        protected override bool InnerAppliesTo(VariableContainerCommandTarget target, IPresenter targetPresenter)
        {
            return ((IVariableContainerDataGridPresenter)targetPresenter).SelectedItems.Any();
        }
        internal void CopySelectedEntries(IPresenter presenter)
        {
            // Each entry's column values (FullUnescapedValue) are joined with one looked-up
            // separator, then the per-entry strings are joined with a second one; two selected
            // rows of three columns give two groups of three values.
            string url = ((IDataGridEditorPresenter<VariableContainerEntry>)presenter).SelectedItems.Select(e =>
                e.Object.Columns.Select(v => v.FullUnescapedValue).StrCat(global::StringResources.LookupString(288825))).StrCat(global::StringResources.LookupString(288827));
            Runtime.Instance.CopyToClipboard(null, url, null);
        }
        protected override CommandResult InnerExecute(VariableContainerCommandTarget target, IPresenter targetPresenter)
        {
            CopySelectedEntries(targetPresenter);
            // No CommandResult is produced; the clipboard copy is the only effect.
            return null;
        }
    }
}
