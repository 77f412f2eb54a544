/*
 * Adds a new parameter to an advanced query through the folder-based new-child command base, and
 * takes its shortcut from the user's key mappings.
 */
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands.QueryEditor {
  public partial class QueryCommands {
    ///<summary>
    /// Add new advanced query parameter...
    ///</summary>
    public sealed class AddAdvancedQueryParameter
        : NewObjectChildWithFolderCommand<AddAdvancedQueryParameter, AdvancedQuery> {

      protected override AbstractObjectKind AbstractObjectKind {
        get {
          // The parameter kind, not the query, is what this command reports as the object it
          // creates.
          return AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance;
        }
      }

      protected override CommandResult InnerExecute(AdvancedQuery target) {
        // The parameter is created with a null second argument and then selected.
        return CommandResult.SelectNew(new AdvancedQueryParameter(target, null));
      }

      protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter,
        ShortcutKeysMappings mappings) {
        // This shortcut is read from the configurable mappings, unlike AddQueryCondition's fixed
        // NumpadAdd.
        return mappings.CreateNewElementShortcutKey;
      }
    }
  }
}
