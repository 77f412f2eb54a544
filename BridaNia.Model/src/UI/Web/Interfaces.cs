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
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI.Web {
    public partial interface IComment : IObject {
        /// <summary>
        /// This web IComment repeats the seven members of BridaNia.Model.UI.Mobile.IComment. The
        /// two are distinct types, so a value of one cannot be passed where the other is expected.
        /// </summary>
        string CreatedBy { get; set; }
        bool IsReminder { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Text { get; set; }
    }

    public partial interface IContent : IObject, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Web.IContentSignature {
        /// <summary>
        /// As in the mobile IContent, the new members give IContent writable sequences. The Widgets
        /// sequence here holds IWebWidget, so mobile widgets cannot be added through it at compile
        /// time.
        /// </summary>
        new T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IMetadata> Metadata { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IContentSignature : BridaNia.Model.UI.IWidgetSignature {
        /// <summary>
        /// These four translation members hide those of IWidgetSignature for callers holding an
        /// IContentSignature reference.
        /// </summary>
        new void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new void SetTranslationBehavior(string id, TranslationBehavior behavior);
        new IEnumerable<ITextResource> TextResources { get; }
        new IEnumerable<string> TextResourcesIds { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IEntry : IFlowNode, IObject {
        string Description { get; set; }
        /// <summary>
        /// IsDefault and Target are plain settable properties. Target is a full IUIFlowNode, not a
        /// signature.
        /// </summary>
        bool IsDefault { get; set; }
        string Name { get; set; }
        IUIFlowNode Target { get; set; }
    }

    public partial interface IExternalSite : IFlowNode, IObject {
        /// <summary>
        /// The web external site adds audit fields, CreatedBy and the LastMerged and LastModified
        /// pairs, plus IsFrequentDestination, on top of the members it shares with the mobile
        /// IExternalSite.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        bool IsFrequentDestination { get; set; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// The date fields are non-nullable DateTime values.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Name { get; set; }
        string URL { get; set; }
    }

    public partial interface IGoToDestination : IFlowNode {
        /// <summary>
        /// Destination is typed IUIFlowNodeSignature, so any UI flow node signature can be
        /// assigned, including those of other flows.
        /// </summary>
        IUIFlowNodeSignature Destination { get; set; }
    }

    public partial interface IPreparation : IObject {
        /// <summary>
        /// A preparation owns its own action nodes. CreateNode&lt;T&gt; builds a node of the
        /// requested signature type, and Nodes lists the results as IActionNode.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        IEnumerable<IActionNode> Nodes { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        /// <summary>
        /// UserReadOnlySessionsInScreens is a plain flag, declared with the same name on
        /// IScreenAction.
        /// </summary>
        bool UserReadOnlySessionsInScreens { get; set; }
    }

    public partial interface IScreenAction : IObject {
        /// <summary>
        /// The web screen action declares input, output and local-variable factories, each with
        /// optional name and key. The matching InputParameters, OutputParameters and LocalVariables
        /// are ISequence getters.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        /// <summary>
        /// IsCalledByAjax is getter-only, with no setter on this interface.
        /// </summary>
        bool IsCalledByAjax { get; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        IEnumerable<IActionNode> Nodes { get; }
        ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        bool UserReadOnlySessionsInScreens { get; set; }
    }

    public partial interface IWebBlock : IBlock, IWebBlockSignature {
        /// <summary>
        /// CacheInMinutes is int?, so null is a distinct state from 0, as on IWebScreen.
        /// </summary>
        int? CacheInMinutes { get; set; }
        /// <summary>
        /// CreatePreparation takes no name or key and returns the IPreparation. Preparation is a
        /// getter with no setter. IWebScreen and IWebEmail declare the same pair.
        /// </summary>
        IPreparation CreatePreparation();
        BridaNia.Model.UI.Web.IScreenAction CreateScreenAction(string name = null, IKey key = null);
        /// <summary>
        /// This CreateWidget&lt;T&gt; is declared with no generic constraint, unlike the
        /// IObjectSignature-constrained versions elsewhere in these interfaces.
        /// </summary>
        new T CreateWidget<T>(string name = null, IKey key = null);
        /// <summary>
        /// The three flags are read-only on IWebBlockSignature and become writable here through
        /// new.
        /// </summary>
        new bool HasValidationBehavior { get; set; }
        new bool IncludeRuntimeJavaScript { get; set; }
        new bool IsNotAjaxSelfRefreshable { get; set; }
        IPreparation Preparation { get; }
        IEnumerable<BridaNia.Model.UI.Web.IScreenAction> ScreenActions { get; }
        /// <summary>
        /// Targets is an ICollection, so entries can be added or removed directly.
        /// </summary>
        ICollection<IUIFlowNode> Targets { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IWebBlockSignature : IBlockSignature {
        int? CacheInMinutes { get; }
        /// <summary>
        /// HasInputs and HasNotification are read-only on the signature and are not re-declared on
        /// IWebBlock.
        /// </summary>
        bool HasInputs { get; }
        bool HasNotification { get; }
        bool HasValidationBehavior { get; }
        bool IncludeRuntimeJavaScript { get; }
        bool IsNotAjaxSelfRefreshable { get; }
        new IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IWebEmail : IEmail {
        /// <summary>
        /// The e-mail gets its own preparation and extended properties. Its Widgets is narrowed to
        /// ISequence&lt;IWebWidget&gt; with new.
        /// </summary>
        IExtendedProperty CreateExtendedProperty();
        IPreparation CreatePreparation();
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        ISequence<IExtendedProperty> ExtendedProperties { get; }
        IPreparation Preparation { get; }
        ICollection<IUIFlowNode> Targets { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IWebFlow : IFlow, IObject, IWebFlowSignature {
        /// <summary>
        /// The flow creates blocks, e-mails, screens and generic nodes. Nodes, re-declared with
        /// new, returns them as IWebFlowNode.
        /// </summary>
        IWebBlock CreateBlock(string name = null, IKey key = null);
        IWebEmail CreateEmail(string name = null, IKey key = null);
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        IWebScreen CreateScreen(string name = null, IKey key = null);
        /// <summary>
        /// HTTPSecurity, IntegratedAuthentication and InternalAccessOnly are read-only on
        /// IWebFlowSignature and writable here.
        /// </summary>
        new HTTPSecurityWithCertificates HTTPSecurity { get; set; }
        /// <summary>
        /// The batch Instantiate takes the templates and new keys as separate sequences. The single
        /// overload maps one template and one key to one new IWebScreen.
        /// </summary>
        IEnumerable<IWebScreen> Instantiate(IEnumerable<IWebScreen> templateScreen, IEnumerable<IKey> newScreensKeys);
        IWebScreen Instantiate(IWebScreen templateScreen, IKey newScreenKey);
        new bool IntegratedAuthentication { get; set; }
        new bool InternalAccessOnly { get; set; }
        new IEnumerable<IWebFlowNode> Nodes { get; }
        /// <summary>
        /// Theme is narrowed to IWebThemeSignature, so mobile themes cannot be assigned at compile
        /// time.
        /// </summary>
        IWebThemeSignature Theme { get; set; }
    }

    public partial interface IWebFlowNode : IFlowNode, IObject, IWebFlowNodeSignature {
    }

    public partial interface IWebFlowNodeSignature : IFlowNodeSignature {
    }

    public partial interface IWebFlowSignature : IFlowSignature {
        HTTPSecurityWithCertificates HTTPSecurity { get; }
        bool IntegratedAuthentication { get; }
        bool InternalAccessOnly { get; }
        IEnumerable<IWebFlowNodeSignature> Nodes { get; }
    }

    public partial interface IWebScreen : IScreen, IWebScreenSignature {
        int? CacheInMinutes { get; set; }
        IExtendedProperty CreateExtendedProperty();
        IPreparation CreatePreparation();
        BridaNia.Model.UI.Web.IScreenAction CreateScreenAction(string name = null, IKey key = null);
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        ISequence<IExtendedProperty> ExtendedProperties { get; }
        /// <summary>
        /// On a screen, HTTPSecurity uses HTTPSecurityWithCertificatesAndInheritance and
        /// IntegratedAuthentication uses BooleanWithInheritance. These are different types from the
        /// HTTPSecurityWithCertificates and bool that IWebFlow uses.
        /// </summary>
        new HTTPSecurityWithCertificatesAndInheritance HTTPSecurity { get; set; }
        BooleanWithInheritance IntegratedAuthentication { get; set; }
        bool IsFrequentDestination { get; set; }
        /// <summary>
        /// JavaScript is a plain string, and IsFrequentDestination is a plain flag.
        /// </summary>
        string JavaScript { get; set; }
        IPreparation Preparation { get; }
        IEnumerable<BridaNia.Model.UI.Web.IScreenAction> ScreenActions { get; }
        /// <summary>
        /// Title is a getter-only IExpression written through SetTitle(string), as on
        /// IMobileScreen.
        /// </summary>
        void SetTitle(string value);
        ICollection<IUIFlowNode> Targets { get; }
        IExpression Title { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IWebScreenSignature : IFlowNodeSignature, IScreenSignature {
        /// <summary>
        /// IWebScreenSignature inherits both IFlowNodeSignature and IScreenSignature and adds the
        /// read-only HTTPSecurity.
        /// </summary>
        HTTPSecurityWithCertificatesAndInheritance HTTPSecurity { get; }
    }

    public partial interface IWebTheme : IObject, ITheme, IWebThemeSignature {
        /// <summary>
        /// Every theme slot here is re-declared writable and narrowed to web signature types. The
        /// block slots are IWebBlockSignature and the image slots are IImageSignature.
        /// </summary>
        new IWebThemeSignature BaseTheme { get; set; }
        new IWebBlockSignature Email { get; set; }
        /// <summary>
        /// ExceptionHandlingFlow is typed as a full IWebFlow with a setter, while
        /// OnExceptionHandler is typed IOnExceptionAction.
        /// </summary>
        IWebFlow ExceptionHandlingFlow { get; set; }
        new IImageSignature FalseImage { get; set; }
        new IWebBlockSignature Footer { get; set; }
        new IWebBlockSignature Header { get; set; }
        new IWebBlockSignature InfoBalloon { get; set; }
        new IImageSignature InfoBalloonImage { get; set; }
        new IWebBlockSignature Layout { get; set; }
        new IWebBlockSignature Menu { get; set; }
        new bool Mobile { get; set; }
        new IOnExceptionAction OnExceptionHandler { get; set; }
        new IWebBlockSignature PopUpEditor { get; set; }
        new IImageSignature TrueImage { get; set; }
    }

    public partial interface IWebThemeSignature : IThemeSignature {
        /// <summary>
        /// The signature exposes each slot read-only. OnExceptionHandler is typed
        /// IOnExceptionActionSignature here, while IWebTheme re-declares it as the writable
        /// IOnExceptionAction.
        /// </summary>
        new IWebThemeSignature BaseTheme { get; }
        IWebBlockSignature Email { get; }
        IImageSignature FalseImage { get; }
        new IWebBlockSignature Footer { get; }
        new IWebBlockSignature Header { get; }
        IWebBlockSignature InfoBalloon { get; }
        IImageSignature InfoBalloonImage { get; }
        new IWebBlockSignature Layout { get; }
        new IWebBlockSignature Menu { get; }
        bool Mobile { get; }
        IOnExceptionActionSignature OnExceptionHandler { get; }
        IWebBlockSignature PopUpEditor { get; }
        IImageSignature TrueImage { get; }
    }
}
