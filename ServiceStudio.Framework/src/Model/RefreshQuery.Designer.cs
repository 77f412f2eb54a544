using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using System.Reactive.Linq;
namespace ServiceStudio.Model  {
public static partial class Nodes {
#region RefreshQuery
public sealed partial class RefreshQuery : AbstractNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IRefreshDataNode
{
}
#endregion
}
}
