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
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI.Mobile {
    public partial interface IComment : IObject {
        /// <summary>
        /// IComment in this namespace is BridaNia.Model.UI.Mobile.IComment. BridaNia.Model.UI.Web
        /// declares its own IComment with the same seven members. Inside this namespace the local
        /// declaration wins, even though the file also imports the web namespace. Code that imports
        /// both namespaces and uses the bare name IComment is ambiguous and must qualify it.
        /// </summary>
        string CreatedBy { get; set; }
        bool IsReminder { get; set; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// DateTime is a value type, so LastMergedDate and LastModifiedDate cannot hold null. A
        /// comment that has never been merged still returns some DateTime value.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// Text is a plain string, not an IExpression. It is set directly and is not parsed as an
        /// expression the way the widgets' SetX(string) members are.
        /// </summary>
        string Text { get; set; }
    }

    public partial interface IContent : IObject, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Mobile.IContentSignature {
        /// <summary>
        /// The new keyword re-declares members that the base interfaces already declare. A caller
        /// holding an IContent gets ISequence&lt;IMobileWidget&gt; and ISequence&lt;IMetadata&gt;.
        /// The same object seen through IContentSignature yields
        /// IEnumerable&lt;IMobileWidgetSignature&gt;. An implementation must supply each
        /// declaration separately.
        /// </summary>
        new T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// T must be a signature type and is also the return type, so the caller chooses which
        /// widget kind to create. Name and key are optional and default to null.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IMetadata> Metadata { get; }
        new ISequence<IMobileWidget> Widgets { get; }
    }

    public partial interface IContentSignature : BridaNia.Model.UI.IWidgetSignature {
        /// <summary>
        /// These four translation members hide the same-named members inherited from
        /// IWidgetSignature. Calls made through an IContentSignature reference bind to these
        /// declarations, not to the base ones.
        /// </summary>
        new void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new void SetTranslationBehavior(string id, TranslationBehavior behavior);
        new IEnumerable<ITextResource> TextResources { get; }
        new IEnumerable<string> TextResourcesIds { get; }
        IEnumerable<IMobileWidgetSignature> Widgets { get; }
    }

    public partial interface IDataAction : IFlow, IObject {
        /// <summary>
        /// Each factory returns the new object already typed. Name and key are optional, as in
        /// every Create method in this file.
        /// </summary>
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        /// <summary>
        /// CreateNode&lt;T&gt; builds an action node of the requested signature type. Nodes exposes
        /// the nodes as IActionNode through a read-only IEnumerable.
        /// </summary>
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        DataSourceFetch Fetch { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        IEnumerable<IActionNode> Nodes { get; }
        /// <summary>
        /// OnAfterFetch is declared getter-only. Callers configure the returned lifecycle event
        /// object rather than assigning a new one. IScreenAggregate declares the same member.
        /// </summary>
        IUILifeCycleEvent OnAfterFetch { get; }
        ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
        /// <summary>
        /// ServerRequestTimeout is int?, so null is a state distinct from 0. Code reading it has to
        /// handle HasValue before using the number.
        /// </summary>
        int? ServerRequestTimeout { get; set; }
    }

    public partial interface IExternalSite : IFlowNode, IObject {
        /// <summary>
        /// This mobile IExternalSite takes input parameters through CreateInputParameter and keeps
        /// URL as a plain string. The web IExternalSite of the same name also carries audit fields
        /// and IsFrequentDestination.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        string Description { get; set; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        string Name { get; set; }
        string URL { get; set; }
    }

    public partial interface IMobileBlock : IBlock, IMobileBlockSignature {
        /// <summary>
        /// CreateDataAction, CreateScreenAction and CreateScreenAggregate mirror the same three
        /// factories on IMobileScreen. CreateScreenAggregate requires isClientSide as its first
        /// argument with no default, so every call must choose it explicitly.
        /// </summary>
        IDataAction CreateDataAction(string name = null, IKey key = null);
        BridaNia.Model.UI.Mobile.IScreenAction CreateScreenAction(string name = null, IKey key = null);
        IScreenAggregate CreateScreenAggregate(bool isClientSide, string name = null, IKey key = null);
        /// <summary>
        /// The new CreateWidget&lt;T&gt; hides the one inherited through IBlock. It keeps the
        /// IObjectSignature constraint on T.
        /// </summary>
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        IEnumerable<IDataAction> DataActions { get; }
        /// <summary>
        /// The lifecycle events are getter-only event objects. The block declares
        /// OnParametersChanged in addition to the destroy, initialize, ready and render events that
        /// IMobileScreen also declares.
        /// </summary>
        IUILifeCycleEvent OnDestroy { get; }
        IUILifeCycleEvent OnInitialize { get; }
        IUILifeCycleEvent OnParametersChanged { get; }
        IUILifeCycleEvent OnReady { get; }
        IUILifeCycleEvent OnRender { get; }
        /// <summary>
        /// RequiredScripts and Targets are ICollection, so callers can add and remove entries on
        /// them directly. DataActions, ScreenActions and ScreenAggregates are read-only IEnumerable
        /// views.
        /// </summary>
        ICollection<IScriptSignature> RequiredScripts { get; }
        IEnumerable<BridaNia.Model.UI.Mobile.IScreenAction> ScreenActions { get; }
        IEnumerable<IScreenAggregate> ScreenAggregates { get; }
        ICollection<IUIFlowNode> Targets { get; }
        new ISequence<IMobileWidget> Widgets { get; }
    }

    public partial interface IMobileBlockSignature : IBlockSignature {
        /// <summary>
        /// HasScreenDestination is declared read-only, with no setter on the signature or on
        /// IMobileBlock.
        /// </summary>
        bool HasScreenDestination { get; }
        new IEnumerable<IMobileWidgetSignature> Widgets { get; }
    }

    public partial interface IMobileFlow : IFlow, IObject, IMobileFlowSignature {
        /// <summary>
        /// Blocks, screens and generic nodes are each created through the flow. Nodes, re-declared
        /// with new, returns them typed as IMobileFlowNode instead of the signature type.
        /// </summary>
        IMobileBlock CreateBlock(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        IMobileScreen CreateScreen(string name = null, IKey key = null);
        /// <summary>
        /// The batch overload takes the templates and the new keys as two separate sequences and
        /// returns a sequence of screens. The single overload takes one template and one key and
        /// returns one screen.
        /// </summary>
        IEnumerable<IMobileScreen> Instantiate(IEnumerable<IMobileScreen> templateScreen, IEnumerable<IKey> newScreensKeys);
        IMobileScreen Instantiate(IMobileScreen templateScreen, IKey newScreenKey);
        new IEnumerable<IMobileFlowNode> Nodes { get; }
        /// <summary>
        /// Theme is typed IMobileThemeSignature, so only a mobile theme signature can be assigned
        /// to a mobile flow at compile time.
        /// </summary>
        IMobileThemeSignature Theme { get; set; }
    }

    public partial interface IMobileFlowNode : IFlowNode, IObject, IMobileFlowNodeSignature {
    }

    public partial interface IMobileFlowNodeSignature : IUIFlowNodeSignature {
    }

    public partial interface IMobileFlowSignature : IObjectSignature {
        /// <summary>
        /// The signature exposes nodes as IMobileFlowNodeSignature. IMobileFlow hides this with
        /// IMobileFlowNode, which extends that signature, so both views list node objects.
        /// </summary>
        IEnumerable<IMobileFlowNodeSignature> Nodes { get; }
    }

    public partial interface IMobileScreen : IScreen, IMobileScreenSignature {
        IDataAction CreateDataAction(string name = null, IKey key = null);
        BridaNia.Model.UI.Mobile.IScreenAction CreateScreenAction(string name = null, IKey key = null);
        IScreenAggregate CreateScreenAggregate(bool isClientSide, string name = null, IKey key = null);
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// CustomURL is a flag declared beside URLStructure and PageName, all of which
        /// IMobileScreen makes writable.
        /// </summary>
        bool CustomURL { get; set; }
        IEnumerable<IDataAction> DataActions { get; }
        IUILifeCycleEvent OnDestroy { get; }
        IUILifeCycleEvent OnInitialize { get; }
        IUILifeCycleEvent OnReady { get; }
        IUILifeCycleEvent OnRender { get; }
        /// <summary>
        /// PageName and URLStructure are read-only on IMobileScreenSignature and gain setters here
        /// through new.
        /// </summary>
        new string PageName { get; set; }
        ICollection<IScriptSignature> RequiredScripts { get; }
        IEnumerable<BridaNia.Model.UI.Mobile.IScreenAction> ScreenActions { get; }
        IEnumerable<IScreenAggregate> ScreenAggregates { get; }
        /// <summary>
        /// Title is exposed as an IExpression getter with no setter. SetTitle(string) is the write
        /// path, taking the expression as text.
        /// </summary>
        void SetTitle(string value);
        ICollection<IUIFlowNode> Targets { get; }
        IExpression Title { get; }
        new URLStructure URLStructure { get; set; }
        new ISequence<IMobileWidget> Widgets { get; }
    }

    public partial interface IMobileScreenSignature : IScreenSignature {
        /// <summary>
        /// These read-only members are what code holding only a screen signature can see.
        /// </summary>
        string PageName { get; }
        URLStructure URLStructure { get; }
    }

    public partial interface IMobileTheme : ITheme, IMobileThemeSignature {
        /// <summary>
        /// Each slot is re-declared with a setter and narrowed to the mobile signature types. A web
        /// block or web theme therefore cannot be assigned to a mobile theme without a compile
        /// error.
        /// </summary>
        new IMobileThemeSignature BaseTheme { get; set; }
        new IMobileBlockSignature Footer { get; set; }
        new IMobileBlockSignature Header { get; set; }
        new IMobileBlockSignature Layout { get; set; }
        new IMobileBlockSignature Menu { get; set; }
    }

    public partial interface IMobileThemeSignature : IThemeSignature {
        new IMobileThemeSignature BaseTheme { get; }
        new IMobileBlockSignature Footer { get; }
        new IMobileBlockSignature Header { get; }
        new IMobileBlockSignature Layout { get; }
        new IMobileBlockSignature Menu { get; }
    }

    public partial interface IPreviousScreen : IObject {
        /// <summary>
        /// IPreviousScreen carries only metadata and translation members. CreateMetadata&lt;T&gt;
        /// takes a name and a managedBy string, and T must be an IMetadata type.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IScreenAction : BridaNia.Model.Logic.IAction, IFlow, IObject {
    }

    public partial interface IScreenAggregate : IFlowNode, IObject {
        /// <summary>
        /// The aggregate exposes the same getter-only OnAfterFetch event as IDataAction.
        /// </summary>
        IUILifeCycleEvent OnAfterFetch { get; }
    }
}
