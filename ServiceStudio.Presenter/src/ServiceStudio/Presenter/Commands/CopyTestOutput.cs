/*
 * Copies the rows selected in the query test output grid to the clipboard, with columns separated
 * by tabs and rows by newlines.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.QueryEditors;

namespace ServiceStudio.Presenter.Commands {
    [Command(InteractionType.QueryTestOutputsDataGridContextMenu, "_Copy", "ServiceStudio.Common/Images/Copy.ico")]
    public class CopyTestOutput : AutoRegistryCommand<CopyTestOutput, QueryRecordAttributeCommandTarget> {
        /// <summary>
        /// Applies only while something is selected; the presenter is cast to the test outputs grid
        /// presenter.
        /// </summary>
        protected override bool InnerAppliesTo(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) {
            return ((IQueryTestOutputsDataGridPresenter)targetPresenter).SelectedItems.Any();
        }

        internal void CopyOutputToClipboard(IPresenter presenter) {
            // Each selected row's unescaped column values are joined with tabs, and the rows are
            // then joined with newlines.
            var strToCopy = ((IQueryTestOutputsDataGridPresenter)presenter).SelectedItems.Select(entries => entries.Object.UnescapedColumns.ToArray().StrCat("\t")).StrCat("\n");
            Runtime.Instance.CopyToClipboard(null, strToCopy, null);
        }

        protected override CommandResult InnerExecute(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter) {
            CopyOutputToClipboard(targetPresenter);
            return null;
        }
    }
}
