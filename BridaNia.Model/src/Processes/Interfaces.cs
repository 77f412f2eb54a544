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

namespace BridaNia.Model.Processes {
    public partial interface IActivityOutputParameter : BridaNia.Model.IOutputParameter, BridaNia.Model.IParameter, IActivityOutputParameterSignature {
        /// <summary>
        /// The parameter derives from the model output parameter, the model parameter and its own
        /// signature. It therefore carries members from both the editable and signature sides.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        /// <summary>
        /// DataType and IsCloseActivityInput hide the read-only members of
        /// IActivityOutputParameterSignature with settable ones. DataType is narrowed to
        /// IBasicType.
        /// </summary>
        new IBasicType DataType { get; set; }
        /// <summary>
        /// Despite its name, this holds an ActivityInputType value, not a bool.
        /// </summary>
        new ActivityInputType IsCloseActivityInput { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IActivityOutputParameterSignature : IObjectSignature {
        IBasicType DataType { get; }
        ActivityInputType IsCloseActivityInput { get; }
    }

    public partial interface IActivityTrigger : ITrigger {
    }

    public partial interface IProcess : IFlow, IObject, IProcessSignature {
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        ICallback CreateOnActivityClose();
        /// <summary>
        /// Each On… callback property is read-only in this interface. The matching Create… method
        /// is the member declared here that yields a callback.
        /// </summary>
        ICallback CreateOnActivityOpen();
        ICallback CreateOnActivityReady();
        ICallback CreateOnActivitySkip();
        ICallback CreateOnActivityStart();
        ICallback CreateOnProcessStart();
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        /// <summary>
        /// Detail is read-only and is changed by passing expression text to SetDetail.
        /// </summary>
        IExpression Detail { get; }
        new bool ExposeProcessEntity { get; set; }
        new IFolder Folder { get; set; }
        new byte[] Icon { get; set; }
        new ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        new string Label { get; set; }
        /// <summary>
        /// LaunchOn is a read-only IProcessTrigger. Its Entity and Action are set on the trigger
        /// object itself.
        /// </summary>
        IProcessTrigger LaunchOn { get; }
        /// <summary>
        /// Nodes holds process nodes, not the action nodes held by IAction.Nodes.
        /// </summary>
        IEnumerable<IProcessNode> Nodes { get; }
        ICallback OnActivityClose { get; }
        ICallback OnActivityOpen { get; }
        ICallback OnActivityReady { get; }
        ICallback OnActivitySkip { get; }
        ICallback OnActivityStart { get; }
        ICallback OnProcessStart { get; }
        new ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
        IEnumerable<IRecordType> ProcessEntities { get; }
        bool Public { get; set; }
        void SetDetail(string value);
    }

    public partial interface IProcessConnector : IConnector {
        /// <summary>
        /// Source has no setter through this interface, while Target can be reassigned. Both are
        /// narrowed to IProcessNode.
        /// </summary>
        new IProcessNode Source { get; }
        new IProcessNode Target { get; set; }
    }

    public partial interface IProcessSignature : IFlowSignature {
        string CreatedBy { get; }
        string Description { get; }
        bool ExposeProcessEntity { get; }
        IFolderSignature Folder { get; }
        byte[] Icon { get; }
        IEnumerable<IInputParameterSignature> InputParameters { get; }
        string Label { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// LaunchProcessAction is an IActionSignature, so it can be assigned as the Action of an
        /// execute-action node or of ITimer.
        /// </summary>
        IActionSignature LaunchProcessAction { get; }
        IEnumerable<IOutputParameterSignature> OutputParameters { get; }
    }

    public partial interface IProcessTrigger : ITrigger {
    }

    public partial interface ITrigger {
        /// <summary>
        /// Entity and Action are both settable. IProcessTrigger and IActivityTrigger add no
        /// members, so their types alone tell a process launch trigger apart from an activity start
        /// or close trigger.
        /// </summary>
        IEntitySignature Entity { get; set; }
        EntityActionKind Action { get; set; }
    }

    /// <summary>
    /// The members take the implicit values 0, 1 and 2 in order. Create is therefore the default
    /// value, and reordering or inserting members shifts the values that follow.
    /// </summary>
    public enum EntityActionKind {
        Create,
        Update,
        Destroy
    }
}
