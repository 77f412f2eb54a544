/*
 * Adds a join or filter condition to a simple query and opens it for editing, bound to the numpad
 * plus key.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands.QueryEditor {
  public partial class QueryCommands  {

    ///<summary>
    /// Add new query condition to target SimpleQuery...
    ///</summary>
    public sealed class AddQueryCondition 
        : NewObjectChildWithFolderCommand<AddQueryCondition, SimpleQuery> {

      protected override AbstractObjectKind AbstractObjectKind {
        get {
          return QueryCondition.Kind.Instance;
        }
      }

      protected override CommandResult InnerExecute(SimpleQuery target) {
        var ret = new QueryCondition(target);
        // Uses Open on the condition's default property rather than SelectNew, so editing can
        // start on that property right away.
        return CommandResult.Open(ret, ret.DefaultProperty);
      }

      protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter,
        ShortcutKeysMappings mappings)
      {
        // The key is fixed here and does not come from the mappings passed in.
        return ShortcutKey.NumpadAdd;
      }
    }
  }
}
