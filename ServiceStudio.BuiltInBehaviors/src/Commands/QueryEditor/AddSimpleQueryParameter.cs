/*
 * Adds a new parameter to a simple query and selects it. It does not override GetShortcutKey, so
 * it has no shortcut of its own, unlike its advanced counterpart.
 */
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands.QueryEditor {
  public partial class QueryCommands {
    ///<summary>
    /// Add new simple query parameter...
    ///</summary>
    public sealed class AddSimpleQueryParameter 
        : NewObjectChildWithFolderCommand<AddSimpleQueryParameter, SimpleQuery> {

      protected override AbstractObjectKind AbstractObjectKind {
        get {
          return AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance;
        }
      }

      protected override CommandResult InnerExecute(SimpleQuery target) {
        // The parameter is created with a null second argument.
        return CommandResult.SelectNew(new SimpleQueryParameter(target, null));
      }
    }
  }
}
