using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Attributes;
using ServiceStudio.Serialization;
using ServiceStudio.UI.Converters;
using ServiceStudio.Undo;

using ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Utils;
using ServiceStudio.Properties;

namespace ServiceStudio.Model {
  public static partial class Flows {
    /// <summary>
    /// Decision step used in logic flows; its behaviour comes entirely from
    /// AbstractActivityNodeAction.
    /// </summary>
    public sealed class Decision : AbstractActivityNodeAction {
    }
  }
}
