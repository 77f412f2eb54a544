// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
using BridaNia.Model.Events;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Processes.Nodes {
    public partial interface IAutomaticActivityNode : IFlowNode, IObject {
        /// <summary>
        /// This node holds an inner flow of action nodes and local variables inside a process node,
        /// created through these methods. Unlike IAction, its LocalVariables is a plain
        /// IEnumerable.
        /// </summary>
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// The node's outputs are activity output parameters, each with a settable DataType and
        /// IsCloseActivityInput.
        /// </summary>
        IActivityOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        string Description { get; set; }
        string Label { get; set; }
        IEnumerable<ILocalVariable> LocalVariables { get; }
        string Name { get; set; }
        IEnumerable<IActionNode> Nodes { get; }
        ISequence<IActivityOutputParameter> OutputParameters { get; }
        void SetStartDate(string value);
        IExpression StartDate { get; }
        /// <summary>
        /// Targets is an ICollection, so outgoing process nodes are added and removed on the
        /// collection itself. It can hold several nodes, unlike the single Target of action nodes.
        /// </summary>
        ICollection<IProcessNode> Targets { get; }
    }

    public partial interface ICommentConnector : IConnector {
        string Label { get; set; }
    }

    public partial interface ICommentNode : IObject {
        /// <summary>
        /// These connectors lead to process nodes. The qualified names keep them apart from the
        /// same-named Logic.Nodes comment types.
        /// </summary>
        IEnumerable<BridaNia.Model.Processes.Nodes.ICommentConnector> Connectors { get; }
        BridaNia.Model.Processes.Nodes.ICommentConnector CreateConnector(IProcessNode target);
        bool IsReminder { get; set; }
        string Text { get; set; }
    }

    public partial interface IConditionalStartNode : IFlowNode, IConditionalStartNodeSignature {
        /// <summary>
        /// OnReady and OnStart are read-only. Their callbacks come from CreateOnReady and
        /// CreateOnStart.
        /// </summary>
        ICallback CreateOnReady();
        ICallback CreateOnStart();
        IActivityOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        new string Description { get; set; }
        new string Label { get; set; }
        ICallback OnReady { get; }
        ICallback OnStart { get; }
        /// <summary>
        /// This hides the signature's IEnumerable of output parameter signatures with an ISequence
        /// of activity output parameters.
        /// </summary>
        new ISequence<IActivityOutputParameter> OutputParameters { get; }
        bool Public { get; set; }
        /// <summary>
        /// StartOn is a read-only activity trigger, and its Entity and Action are set on it.
        /// </summary>
        IActivityTrigger StartOn { get; }
        ICollection<IProcessNode> Targets { get; }
    }

    public partial interface IConditionalStartNodeSignature : IObjectSignature {
        string Description { get; }
        string Label { get; }
        string Name { get; set; }
        IEnumerable<IActivityOutputParameterSignature> OutputParameters { get; }
        /// <summary>
        /// StartActivityAction is read-only and typed IActionSignature, so it fits the Action
        /// property of execute-action nodes.
        /// </summary>
        IActionSignature StartActivityAction { get; }
    }

    public partial interface IDecisionNode : IFlowNode, IObject {
        /// <summary>
        /// Like IAutomaticActivityNode, a decision node owns an inner action-node flow and local
        /// variables. It declares no output parameters and no Targets.
        /// </summary>
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        string Description { get; set; }
        string Label { get; set; }
        IEnumerable<ILocalVariable> LocalVariables { get; }
        string Name { get; set; }
        IEnumerable<IActionNode> Nodes { get; }
    }

    public partial interface IEndNode : IFlowNode, IObject {
        /// <summary>
        /// Unlike the memberless IEndNode in Logic.Nodes, this process end node adds
        /// TerminateProcess.
        /// </summary>
        bool TerminateProcess { get; set; }
    }

    public partial interface IExecuteProcessNode : IProcessNode {
        /// <summary>
        /// This node derives from IProcessNode directly. Process accepts any IProcessSignature, and
        /// Arguments is read-only.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        string Description { get; set; }
        string Label { get; set; }
        string Name { get; set; }
        IProcessSignature Process { get; set; }
        ICollection<IProcessNode> Targets { get; }
    }

    public partial interface IHumanActivityNode : IFlowNode, IObject, IHumanActivityNodeSignature {
        /// <summary>
        /// AllowSkip, Description, Instructions and Label are re-declared from
        /// IHumanActivityNodeSignature as settable. Detail is re-declared as the same read-only
        /// expression, changed through SetDetail.
        /// </summary>
        new bool AllowSkip { get; set; }
        IEnumerable<IArgument> Arguments { get; }
        IActivityTrigger CloseOn { get; }
        ICallback CreateOnClose();
        ICallback CreateOnOpen();
        ICallback CreateOnReady();
        ICallback CreateOnSkip();
        IActivityOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        new string Description { get; set; }
        /// <summary>
        /// Destination is typed IScreenSignature.
        /// </summary>
        IScreenSignature Destination { get; set; }
        new IExpression Detail { get; }
        IExpression DueDate { get; }
        new string Instructions { get; set; }
        new string Label { get; set; }
        ICallback OnClose { get; }
        ICallback OnOpen { get; }
        ICallback OnReady { get; }
        ICallback OnSkip { get; }
        new ISequence<IActivityOutputParameter> OutputParameters { get; }
        bool Public { get; set; }
        /// <summary>
        /// Roles is an ICollection of role signatures, so roles are added and removed on the
        /// collection itself.
        /// </summary>
        ICollection<IRoleSignature> Roles { get; }
        void SetDetail(string value);
        void SetDueDate(string value);
        void SetStartDate(string value);
        /// <summary>
        /// User, DueDate and StartDate are read-only expressions, each changed by passing text to
        /// its Set method.
        /// </summary>
        void SetUser(string value);
        IExpression StartDate { get; }
        ICollection<IProcessNode> Targets { get; }
        IExpression User { get; }
    }

    public partial interface IHumanActivityNodeSignature : IObjectSignature {
        bool AllowSkip { get; }
        /// <summary>
        /// CloseActivityAction is read-only and typed IActionSignature.
        /// </summary>
        IActionSignature CloseActivityAction { get; }
        string Description { get; }
        IExpression Detail { get; }
        string Instructions { get; }
        string Label { get; }
        /// <summary>
        /// Name is settable even on this signature.
        /// </summary>
        string Name { get; set; }
        IEnumerable<IActivityOutputParameterSignature> OutputParameters { get; }
    }

    public partial interface IProcessNode : IFlowNode, IProcessNodeSignature {
        /// <summary>
        /// This re-declares the read-only audit fields of IProcessNodeSignature with setters.
        /// Connectors and IncomingConnectors are read-only lists of process connectors.
        /// </summary>
        IEnumerable<IProcessConnector> Connectors { get; }
        new string CreatedBy { get; set; }
        IEnumerable<IProcessConnector> IncomingConnectors { get; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
    }

    public partial interface IProcessNodeSignature : IObjectSignature {
        string CreatedBy { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
    }

    public partial interface ISendEmailNode : IObject {
        /// <summary>
        /// This type declares only IObject as a base, not IProcessNode, yet has a Targets
        /// collection. It is a separate type from Logic.Nodes.ISendEmailNode, which has a single
        /// Target.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        IExpression Bcc { get; }
        IExpression Cc { get; }
        string Description { get; set; }
        IWebEmail Email { get; set; }
        IExpression From { get; }
        string Label { get; set; }
        bool LogContent { get; set; }
        string Name { get; set; }
        void SetBcc(string value);
        void SetCc(string value);
        void SetFrom(string value);
        void SetTo(string value);
        ICollection<IProcessNode> Targets { get; }
        IExpression To { get; }
    }

    public partial interface IStartNode : IFlowNode, IObject {
        /// <summary>
        /// Outgoing links are held in a Targets collection rather than in the single Target of the
        /// Logic.Nodes start node.
        /// </summary>
        ICollection<IProcessNode> Targets { get; }
    }

    public partial interface IWaitNode : IFlowNode, IWaitNodeSignature {
        /// <summary>
        /// AllowSkip, Description and Label hide the read-only IWaitNodeSignature members with
        /// settable ones.
        /// </summary>
        new bool AllowSkip { get; set; }
        IActivityTrigger CloseOn { get; }
        ICallback CreateOnClose();
        ICallback CreateOnReady();
        ICallback CreateOnSkip();
        IActivityOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        new string Description { get; set; }
        new string Label { get; set; }
        ICallback OnClose { get; }
        ICallback OnReady { get; }
        ICallback OnSkip { get; }
        new ISequence<IActivityOutputParameter> OutputParameters { get; }
        bool Public { get; set; }
        /// <summary>
        /// Timeout is re-declared read-only with the same type as in IWaitNodeSignature. It is
        /// changed by passing expression text to SetTimeout.
        /// </summary>
        void SetTimeout(string value);
        ICollection<IProcessNode> Targets { get; }
        new IExpression Timeout { get; }
    }

    public partial interface IWaitNodeSignature : IObjectSignature {
        bool AllowSkip { get; }
        IActionSignature CloseActivityAction { get; }
        string Description { get; }
        string Label { get; }
        string Name { get; set; }
        IEnumerable<IActivityOutputParameterSignature> OutputParameters { get; }
        IExpression Timeout { get; }
    }
}
