using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
#nullable disable
namespace ServiceStudio.Model
{
  public static partial class Nodes
  {
    public sealed partial class Assign : AbstractNode, 
    #nullable enable
    IAssignNode, IActionNode, IBreakpointable, IObjectWithWritableLabel
    {
      /// <summary>
      /// Describes the Assign node type to the editor by listing its child collections and editable
      /// properties.
      /// </summary>
      public sealed partial class Kind : AbstractNodeKind<Assign.Kind>
      {
      }
    }

    public sealed partial class AttachEmailContent : AbstractNode, 
    #nullable enable
    IAttachFileNode, IActionNode, IObjectWithWritableName
    {
      /// <summary>
      /// Describes the step that attaches content to an e-mail; it has no child collection beyond
      /// links and metadata.
      /// </summary>
      public sealed partial class Kind : AbstractNodeKind<AttachEmailContent.Kind>
      {
      }
    }

    public sealed partial class Comment : 
    #nullable enable
    AbstractNode, BridaNia.Model.Logic.Nodes.ICommentNode, IActionNode, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IComment, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IComment, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.ICommentNode, IObjectWithChangeTracking
    {
      public sealed partial class Kind : AbstractNodeKind<Comment.Kind>
      {
      }
    }

    public sealed partial class DataSet : 
    #nullable enable
    AbstractDataSet, IAggregateNode, IActionNode, IFlowNode, IFlowNodeSignature, IObjectSignature, IAggregate, IBreakpointable
    {
      /// <summary>
      /// Unlike the other kinds this one derives from AbstractDataSetKind instead of
      /// AbstractNodeKind.
      /// </summary>
      public sealed partial class Kind : AbstractDataSetKind<DataSet.Kind>
      {
      }
    }
  }
}
