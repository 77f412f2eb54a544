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
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Logic.Nodes {
    public partial interface IActionNode : IFlowNode {
        /// <summary>
        /// This base interface declares no setter or add member for either list. Concrete node
        /// types expose settable outgoing links such as Target, TrueTarget, FalseTarget,
        /// CycleTarget or OtherwiseTarget.
        /// </summary>
        IEnumerable<IActionConnector> Connectors { get; }
        IEnumerable<IActionConnector> IncomingConnectors { get; }
    }

    public partial interface IAggregateNode : IObject {
        /// <summary>
        /// The aggregate node declares only IObject as a base, not IActionNode, yet its Target is
        /// an action node.
        /// </summary>
        IActionNode Target { get; set; }
    }

    public partial interface IAjaxRefreshNode : IActionNode {
        AjaxRefreshAnimationEffectType AnimationEffect { get; set; }
        /// <summary>
        /// RowNumber is read-only and is changed by passing expression text to SetRowNumber. Every
        /// IExpression member in this file follows this pattern of a getter plus a Set method
        /// taking a string.
        /// </summary>
        IExpression RowNumber { get; }
        void SetRowNumber(string value);
        IActionNode Target { get; set; }
        /// <summary>
        /// WidgetOrWebBlock is typed IObject, so the compiler does not limit it to any kind of
        /// object.
        /// </summary>
        IObject WidgetOrWebBlock { get; set; }
    }

    public partial interface IAssignNode : IActionNode {
        /// <summary>
        /// Assignments are an ordered ISequence. CreateAssignment takes no arguments, so the
        /// variable and value are set afterwards, as AssignNodeExtensions.CreateAssignment does.
        /// </summary>
        ISequence<IAssignment> Assignments { get; }
        IAssignment CreateAssignment();
        string Label { get; set; }
        IActionNode Target { get; set; }
    }

    public partial interface IAssignment : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        /// <summary>
        /// Both sides of an assignment are expressions set from text. A misspelt variable therefore
        /// compiles in C# and is only met when the text is handled.
        /// </summary>
        void SetValue(string value);
        void SetVariable(string value);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        IExpression Value { get; }
        IExpression Variable { get; }
    }

    public partial interface IAttachFileNode : IActionNode {
        IExpression FileContent { get; }
        IExpression FileName { get; }
        IExpression MimeType { get; }
        string Name { get; set; }
        void SetFileContent(string value);
        void SetFileName(string value);
        void SetMimeType(string value);
        IActionNode Target { get; set; }
    }

    public partial interface ICommentConnector : IConnector {
        string Label { get; set; }
    }

    public partial interface ICommentNode : IObject {
        /// <summary>
        /// A comment node is an IObject, not an IActionNode. It links to action nodes through its
        /// own comment connectors made by CreateConnector, and the qualified names pick the
        /// Logic.Nodes connector over the same-named type in Processes.Nodes.
        /// </summary>
        IEnumerable<BridaNia.Model.Logic.Nodes.ICommentConnector> Connectors { get; }
        BridaNia.Model.Logic.Nodes.ICommentConnector CreateConnector(IActionNode target);
        string CreatedBy { get; set; }
        bool IsReminder { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Text { get; set; }
    }

    public partial interface IDecisionOutcomeNode : IObject, IActionNode {
        /// <summary>
        /// An outcome node holds one settable connector of the general IConnector type rather than
        /// a Target node.
        /// </summary>
        IConnector Connector { get; set; }
    }

    public partial interface IDestinationNode : IActionNode {
        /// <summary>
        /// Destination is typed IObjectSignature, so any signature compiles here. Arguments is
        /// read-only, and the node declares no Target.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        IObjectSignature Destination { get; set; }
        TransitionTypeWithInheritance Transition { get; set; }
    }

    public partial interface IDownloadNode : IObject, IActionNode {
        IExpression FileContent { get; }
        IExpression FileName { get; }
        IExpression MimeType { get; }
        bool SaveToDisk { get; set; }
        void SetFileContent(string value);
        void SetFileName(string value);
        void SetMimeType(string value);
    }

    public partial interface IEndNode : IObject, IActionNode {
    }

    public partial interface IExcelToRecordListNode : IObject {
        /// <summary>
        /// This node declares only IObject as a base, not IActionNode, though it has a settable
        /// action-node Target.
        /// </summary>
        IListType DataType { get; set; }
        string Description { get; set; }
        IExpression FileContent { get; }
        string Name { get; set; }
        void SetFileContent(string value);
        void SetSheetName(string value);
        IExpression SheetName { get; }
        IActionNode Target { get; set; }
    }

    public partial interface IExceptionHandlerNode : IObject, IActionNode {
        /// <summary>
        /// AbortTransaction and LogError are separate flags. Exception ties the handler to one
        /// IException.
        /// </summary>
        bool AbortTransaction { get; set; }
        IException Exception { get; set; }
        bool LogError { get; set; }
        string Name { get; set; }
        IActionNode Target { get; set; }
    }

    public partial interface IExecuteClientActionNode : IObject, IActionNode {
        /// <summary>
        /// Action accepts any IActionSignature, including the role, timer and process action
        /// signatures that other interfaces expose read-only.
        /// </summary>
        IActionSignature Action { get; set; }
        IEnumerable<IArgument> Arguments { get; }
        string Name { get; set; }
        IActionNode Target { get; set; }
    }

    public partial interface IExecuteServerActionNode : IObject, IActionNode {
        /// <summary>
        /// ExecuteServerActionNodeExtensions.SetArgumentValue searches Arguments for the entry
        /// whose Parameter equals a given input parameter signature. It then sets that argument's
        /// value text.
        /// </summary>
        IActionSignature Action { get; set; }
        ExecuteActionAnimationEffectType AnimationEffect { get; set; }
        IEnumerable<IArgument> Arguments { get; }
        string Name { get; set; }
        /// <summary>
        /// ServerRequestTimeout is nullable, so null stays distinct from a zero timeout.
        /// </summary>
        int? ServerRequestTimeout { get; set; }
        IActionNode Target { get; set; }
    }

    public partial interface IForEachNode : IObject, IActionNode {
        /// <summary>
        /// The node has two settable outgoing links, CycleTarget and Target. RecordList, StartIndex
        /// and MaximumIterations are expressions set from text.
        /// </summary>
        IActionNode CycleTarget { get; set; }
        string Label { get; set; }
        IExpression MaximumIterations { get; }
        IExpression RecordList { get; }
        void SetMaximumIterations(string value);
        void SetRecordList(string value);
        void SetStartIndex(string value);
        IExpression StartIndex { get; }
        IActionNode Target { get; set; }
    }

    public partial interface IIfNode : IActionNode {
        /// <summary>
        /// The node branches through TrueTarget and FalseTarget instead of a single Target.
        /// </summary>
        IExpression Condition { get; }
        IActionNode FalseTarget { get; set; }
        string Label { get; set; }
        void SetCondition(string value);
        IActionNode TrueTarget { get; set; }
    }

    public partial interface IJSONDeserializeNode : IObject, IActionNode {
        /// <summary>
        /// DataType accepts any ITypeSignature.
        /// </summary>
        ITypeSignature DataType { get; set; }
        JSONDateFormat DateFormat { get; set; }
        string Description { get; set; }
        IExpression JSONString { get; }
        string Name { get; set; }
        void SetJSONString(string value);
        IActionNode Target { get; set; }
    }

    public partial interface IJSONSerializeNode : IObject, IActionNode {
        IExpression Data { get; }
        JSONDateFormat DateFormat { get; set; }
        string Description { get; set; }
        string Name { get; set; }
        bool SerializeDefaultValues { get; set; }
        void SetData(string value);
        IActionNode Target { get; set; }
    }

    public partial interface IJavaScriptNode : IObject, IActionNode {
        /// <summary>
        /// Unlike most nodes, this one owns input and output parameters. They are created through
        /// its own Create members and kept in ISequence lists, alongside a read-only Arguments
        /// list.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        /// <summary>
        /// IsAsynchronous has no setter, so it cannot be changed through this interface.
        /// </summary>
        bool IsAsynchronous { get; }
        string JavaScript { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Name { get; set; }
        ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
        IActionNode Target { get; set; }
    }

    public partial interface IMessageNode : IObject, IActionNode {
        string Label { get; set; }
        IExpression Message { get; }
        void SetMessage(string value);
        IActionNode Target { get; set; }
        MessageType Type { get; set; }
    }

    public partial interface IRaiseExceptionNode : IObject, IActionNode {
        /// <summary>
        /// The node declares no Target. Exception is settable, and the message is set as expression
        /// text.
        /// </summary>
        IException Exception { get; set; }
        IExpression ExceptionMessage { get; }
        void SetExceptionMessage(string value);
    }

    public partial interface IRecordListToExcelNode : IObject, IActionNode {
        /// <summary>
        /// AttributeSelection is read-only, so attribute names are added and removed one string at
        /// a time through these methods.
        /// </summary>
        void AddAttributeSelection(string attribute);
        IEnumerable<string> AttributeSelection { get; }
        string Description { get; set; }
        string Name { get; set; }
        IExpression RecordList { get; }
        void RemoveAttributeSelection(string attribute);
        void SetRecordList(string value);
        IActionNode Target { get; set; }
    }

    public partial interface IRefreshDataNode : IActionNode {
        IEnumerable<IArgument> Arguments { get; }
        /// <summary>
        /// DataSource is typed IObject, so the compiler does not limit it to any kind of object.
        /// </summary>
        IObject DataSource { get; set; }
        IExpression MaxRecords { get; }
        void SetMaxRecords(string value);
        void SetStartIndex(string value);
        IExpression StartIndex { get; }
        IActionNode Target { get; set; }
    }

    public partial interface ISQLNode : IObject, IActionNode {
        /// <summary>
        /// Arguments is read-only. The node's own parameters are ISQLInputParameter items, created
        /// by CreateInputParameter and held in InputParameters.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        int? CacheInMinutes { get; set; }
        ISQLInputParameter CreateInputParameter(string name = null, IKey key = null);
        /// <summary>
        /// Each output is created for an IRecordTypeSignature, and its name may be omitted.
        /// </summary>
        ISQLOutput CreateOutput(IRecordTypeSignature entityOrStructure, string name = null);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<ISQLInputParameter> InputParameters { get; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        IExpression MaxRecords { get; }
        string Name { get; set; }
        ISequence<ISQLOutput> Outputs { get; }
        void SetMaxRecords(string value);
        string Statement { get; set; }
        IActionNode Target { get; set; }
        /// <summary>
        /// CacheInMinutes and Timeout are nullable ints, so null stays distinct from zero.
        /// </summary>
        int? Timeout { get; set; }
        /// <summary>
        /// Type is read-only, and no Set method for it is declared.
        /// </summary>
        IListType Type { get; }
    }

    public partial interface ISQLOutput : IObject {
        T CreateMetadata<T>(string name, string managedBy);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        /// <summary>
        /// EntityOrStructure is settable, so an output's record type can be reassigned after
        /// creation.
        /// </summary>
        IRecordTypeSignature EntityOrStructure { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ISendEmailNode : IObject, IActionNode {
        /// <summary>
        /// To, Cc, Bcc and From are read-only expressions set from text. Email holds an IWebEmail
        /// and can be reassigned.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        IExpression Bcc { get; }
        IExpression Cc { get; }
        IWebEmail Email { get; set; }
        IExpression From { get; }
        bool LogContent { get; set; }
        string Name { get; set; }
        void SetBcc(string value);
        void SetCc(string value);
        void SetFrom(string value);
        void SetTo(string value);
        IActionNode Target { get; set; }
        IExpression To { get; }
    }

    public partial interface IStartNode : IObject, IActionNode {
        IActionNode Target { get; set; }
    }

    public partial interface ISwitchCondition : IActionConnector {
        /// <summary>
        /// A switch condition is itself an IActionConnector. Its inherited Target is where that
        /// branch leads, and Value is the expression it holds.
        /// </summary>
        string Label { get; set; }
        void SetValue(string value);
        IExpression Value { get; }
    }

    public partial interface ISwitchNode : IObject, IActionNode {
        ISequence<ISwitchCondition> Conditions { get; }
        /// <summary>
        /// CreateCondition takes no arguments. OtherwiseTarget is held apart from Conditions and is
        /// not one of the sequence's items.
        /// </summary>
        ISwitchCondition CreateCondition();
        string Label { get; set; }
        IActionNode OtherwiseTarget { get; set; }
    }

    public partial interface ITriggerNode : IObject, IActionNode {
        IEnumerable<IArgument> Arguments { get; }
        string Description { get; set; }
        /// <summary>
        /// Event is an IBlockEvent, and Arguments is read-only.
        /// </summary>
        IBlockEvent Event { get; set; }
        string Name { get; set; }
        IActionNode Target { get; set; }
    }
}
