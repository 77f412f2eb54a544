using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Properties;

namespace ServiceStudio.Model {
  public static partial class Flows {
    /// <summary>
    /// Decision step used in logic flows; its behaviour comes entirely from
    /// AbstractActivityNodeAction.
    /// </summary>
    public sealed partial class Decision : AbstractActivityNodeAction {
    }
  }
}
