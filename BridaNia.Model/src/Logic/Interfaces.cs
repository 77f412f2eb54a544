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
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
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

namespace BridaNia.Model.Logic {
    public partial interface IAction : IFlow, IActionSignature {
        /// <summary>
        /// Creates an input parameter on this action. Both arguments may be omitted, in which case
        /// they pass null.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        /// <summary>
        /// T is constrained only to IObjectSignature, so the compiler accepts any signature type
        /// here. The node comes back already typed as T, with no cast needed.
        /// </summary>
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        /// <summary>
        /// This hides IActionSignature.InputParameters. Through IAction the parameters are an
        /// ISequence of full input parameters, while code holding only an IActionSignature sees an
        /// IEnumerable of signatures. Both members exist, so an implementation must supply each,
        /// and which one a caller gets depends on the static type it holds.
        /// </summary>
        new ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        ISequence<ILocalVariable> LocalVariables { get; }
        /// <summary>
        /// Nodes is a plain IEnumerable with no add member, so new nodes come from CreateNode.
        /// </summary>
        IEnumerable<IActionNode> Nodes { get; }
        /// <summary>
        /// This hides IActionSignature.OutputParameters the same way InputParameters does, swapping
        /// the signature enumerable for an ISequence of output parameters.
        /// </summary>
        new ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
    }

    public partial interface IActionConnector : IConnector {
        /// <summary>
        /// Source has no setter through this interface, so a connector's origin cannot be changed
        /// here, while Target can be reassigned. Both are narrowed to IActionNode and marked new
        /// over the IConnector members of the same names.
        /// </summary>
        new IActionNode Source { get; }
        new IActionNode Target { get; set; }
    }

    public partial interface IActionSignature : IObjectSignature {
        /// <summary>
        /// These are read-only views. Editable interfaces deriving from this one, such as IAction,
        /// hide them with ISequence-typed members.
        /// </summary>
        IEnumerable<IInputParameterSignature> InputParameters { get; }
        IEnumerable<IOutputParameterSignature> OutputParameters { get; }
    }

    public partial interface ICallback : IObject {
        /// <summary>
        /// A callback creates its own local variables and action nodes through these members, so it
        /// holds an action-node flow of its own. Unlike IAction, it declares no input or output
        /// parameters.
        /// </summary>
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        /// <summary>
        /// An entry is created from a name plus a managedBy string. It is returned as T,
        /// constrained to IMetadata, and the Metadata sequence exposes the entries.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// Translations are addressed by a culture plus a string id. SetTranslationBehavior takes
        /// an id of the same form, and TextResourcesIds lists ids as plain strings.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// DateTime is a value type, so these audit dates can never be null.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        ISequence<IMetadata> Metadata { get; }
        IEnumerable<IActionNode> Nodes { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IClientAction : IFlow, IClientActionSignature {
        /// <summary>
        /// Folder is re-declared with a setter and typed IFolder, hiding the read-only
        /// IFolderSignature Folder of IClientActionSignature. Icon is re-declared the same way as a
        /// settable byte array.
        /// </summary>
        new IFolder Folder { get; set; }
        /// <summary>
        /// Function and Public are declared on this editable interface only, not on
        /// IClientActionSignature.
        /// </summary>
        bool Function { get; set; }
        new byte[] Icon { get; set; }
        bool Public { get; set; }
    }

    public partial interface IClientActionSignature : IFlowSignature, IActionSignature {
        /// <summary>
        /// Every member of this signature is read-only. IClientAction re-declares Folder and Icon
        /// as settable, but none of the audit fields or Description.
        /// </summary>
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        byte[] Icon { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
    }

    public partial interface IEntityActionSignature : IObjectSignature {
        string Name { get; }
    }

    public partial interface IException : IObject {
        /// <summary>
        /// Exceptions carry metadata only. IRoleException derives from this without adding members,
        /// and IException is the type that IExceptionHandlerNode and IRaiseExceptionNode hold in
        /// their Exception property.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface IRole : IRoleSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// Each new property here re-declares a read-only IRoleSignature member with a setter.
        /// Editing therefore needs the role typed as IRole, while code given an IRoleSignature can
        /// only read these values.
        /// </summary>
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        new bool IsPersistent { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        /// <summary>
        /// Public is declared on IRole only, not on IRoleSignature.
        /// </summary>
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IRoleException : IException {
    }

    public partial interface IRoleSignature : IObjectSignature {
        /// <summary>
        /// CheckRoleAction, GrantRoleAction and RevokeRoleAction are read-only. Being
        /// IActionSignature, each one fits the Action property of the execute-action nodes and of
        /// ITimer.
        /// </summary>
        IActionSignature CheckRoleAction { get; }
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        IActionSignature GrantRoleAction { get; }
        bool IsPersistent { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Name is the only settable member of this signature. IRole does not re-declare it, so
        /// renames go through this member even on an IRole.
        /// </summary>
        string Name { get; set; }
        IActionSignature RevokeRoleAction { get; }
    }

    public partial interface ISQLInputParameter : BridaNia.Model.IInputParameter, IObject {
        /// <summary>
        /// The parameter derives from both the model input parameter and IObject. It also carries
        /// the audit and translation members that other editable objects in this file declare.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        /// <summary>
        /// DataType is narrowed to IBasicType, hiding the inherited member of the same name.
        /// Through this interface only basic types can be assigned.
        /// </summary>
        new IBasicType DataType { get; set; }
        bool ExpandInline { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IServerAction : IObject, BridaNia.Model.Logic.IAction, IServerActionSignature {
        /// <summary>
        /// Description is re-declared as settable, hiding IServerActionSignature.Description.
        /// IClientAction adds no such setter.
        /// </summary>
        new string Description { get; set; }
        /// <summary>
        /// CacheInMinutes is nullable, so null stays distinct from zero minutes.
        /// </summary>
        int? CacheInMinutes { get; set; }
        new IFolder Folder { get; set; }
        bool Function { get; set; }
        new byte[] Icon { get; set; }
        bool Public { get; set; }
    }

    public partial interface IServerActionSignature : IFlowSignature, IActionSignature {
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        byte[] Icon { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
    }

    public partial interface IServiceAction : IObject, BridaNia.Model.Logic.IAction, IServiceActionSignature {
        /// <summary>
        /// Like IServerAction, this derives from IAction, so parameters and nodes are created
        /// through the same members. It re-declares Folder and Icon as settable but declares no
        /// Function or CacheInMinutes.
        /// </summary>
        new IFolder Folder { get; set; }
        new byte[] Icon { get; set; }
        bool Public { get; set; }
    }

    public partial interface IServiceActionSignature : IFlowSignature, IActionSignature {
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        byte[] Icon { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
    }

    public partial interface ISystemEvent : IFlow {
        /// <summary>
        /// ISystemEvent declares the same create members and collections as IAction without
        /// deriving from IAction or IActionSignature. Its parameter lists therefore hide nothing,
        /// and an ISystemEvent cannot be passed where an IAction or IActionSignature is expected.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        ISequence<ILocalVariable> LocalVariables { get; }
        IEnumerable<IActionNode> Nodes { get; }
        ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
    }

    public partial interface ISystemException : IObject {
    }

    public partial interface ITimer : IObject {
        /// <summary>
        /// The action the timer holds is an IActionSignature and can be reassigned. Arguments is
        /// read-only here, so argument values are changed on the IArgument items themselves, the
        /// way ExecuteServerActionNodeExtensions.SetArgumentValue does for server action nodes.
        /// </summary>
        IActionSignature Action { get; set; }
        IEnumerable<IArgument> Arguments { get; }
        T CreateMetadata<T>(string name, string managedBy);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string Description { get; set; }
        IFolder Folder { get; set; }
        BooleanWithInheritance IsMultiTenant { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        Priority Priority { get; set; }
        string Schedule { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        /// <summary>
        /// TimeoutInMinutes is nullable, so null stays distinct from a zero timeout.
        /// </summary>
        int? TimeoutInMinutes { get; set; }
        /// <summary>
        /// WakeTimerAction is read-only and separate from the settable Action.
        /// </summary>
        IActionSignature WakeTimerAction { get; }
    }

    public partial interface IUserException : IObject {
        /// <summary>
        /// Unlike IException, this declares no metadata members. It has audit fields, a settable
        /// Name and translation members instead.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }
}
