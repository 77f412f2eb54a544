/*
 * Menu command on a query's record folders that builds a new query record and asks the user to
 * pick its entity or structure. If the pick succeeds, the record takes the picked item's name and
 * is selected. If it is cancelled, the current command is rolled back.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands.QueryEditor {
  public partial class QueryCommands {

    ///<summary>
    /// Adds a new named query record to the Entities / Structures or Output Entities / Structures folder.
    /// Automatically opens a picker to select the target entity.
    ///</summary>
    [Command(InteractionType.Menu, "(Add Another Entity / Structure...)", ShortcutKey= ShortcutKey.NumpadAdd)]
    public sealed class AddQueryRecordWithPicker : AutoRegistryCommand<AddQueryRecordWithPicker, IFolder> {

      protected override bool InnerAppliesTo(IFolder target) {
        // Folders are recognised by exact name, so a folder with any other name, including a
        // renamed one, gets no menu entry.
        return target.Name == "Entities / Structures" || target.Name == "Output Entities / Structures";
      }

      protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter) {
        AbstractQueryRecord queryRecord;

        // The same name check chooses the record class: the input folder's parent is cast to
        // SimpleQuery, and any other folder's parent to AdvancedQuery. A parent of another type
        // throws InvalidCastException.
        if (target.Name == "Entities / Structures") {
          var query = (SimpleQuery)target.Parent;
          queryRecord = new SimpleQueryRecord(query, null);
        } else {
          queryRecord = new AdvancedQueryRecord((AdvancedQuery)target.Parent, null);
        }

        if (Runtime.Instance.ShowPickerFor(targetPresenter.Aggregator, queryRecord, AbstractQueryRecord.RecordPropertyDescriptor, true)) {
          // The record is named after the chosen entity or structure, for example "Customer" when
          // Customer is picked.
          queryRecord.SetName(queryRecord.Record.Name);
          return CommandResult.SelectNew(queryRecord);
        } else {
          // On cancel, RollbackCurrentCommand is called instead of keeping the unnamed record, and
          // null is returned rather than a CommandResult.
          Command.RollbackCurrentCommand(targetPresenter.Aggregator);
          return null;
        }
      }
    }
  }
}
