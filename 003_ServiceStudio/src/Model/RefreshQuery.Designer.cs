using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Compilation;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Interoperability.Commons;
using ServiceStudio.Interoperability.Parsers;
using ServiceStudio.Interoperability.Serializers;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Errors;
using BridaNia.Communication.IdentityModel;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands.RelationComposition;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NodeFeatures;
using ServiceStudio.Misc;
using ServiceStudio.EspaceStructure;
using ServiceStudio.Utils;
using ModelExtensions = BridaNia.Model.ModelExtensions;
using System.Reactive.Linq;
using ServiceStudio.Appearance;
namespace ServiceStudio.Model  {
public static partial class Nodes {
#region RefreshQuery
public sealed partial class RefreshQuery : AbstractNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IRefreshDataNode
{
}
#endregion
}
}
