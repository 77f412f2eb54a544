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
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI {
    public partial interface IBlock : IUIFlowNode, IFlowNode, IObject, IBlockSignature {
        /// <summary>
        /// Each factory here takes an optional name and IKey, both defaulting to null; Events below
        /// is a plain IEnumerable, so block events have no reordering members, unlike
        /// InputParameters and Widgets.
        /// </summary>
        IBlockEvent CreateEvent(string name = null, IKey key = null);
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        /// <summary>
        /// The constraint is only IObjectSignature, so the compiler doesn't restrict T to widget
        /// types.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// Members marked new hide the get-only members of IBlockSignature with read-write ones of
        /// the same type; through an IBlockSignature reference only their getters are reachable.
        /// </summary>
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        /// <summary>
        /// Narrows IBlockSignature.Events from IBlockEventSignature to the concrete IBlockEvent;
        /// IEnumerable covariance lets one sequence serve both.
        /// </summary>
        new IEnumerable<IBlockEvent> Events { get; }
        new byte[] Icon { get; set; }
        /// <summary>
        /// As an ISequence, input parameters can be reordered here, while IBlockSignature only
        /// enumerates them as signatures.
        /// </summary>
        new ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        new string JavaScript { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// LocalVariables and Public have no counterpart in IBlockSignature, so code holding only
        /// the signature can't see them.
        /// </summary>
        ISequence<ILocalVariable> LocalVariables { get; }
        bool Public { get; set; }
        new string StyleSheet { get; set; }
        /// <summary>
        /// Hides the signature's IEnumerable&lt;IWidgetSignature&gt; with an ordered ISequence of
        /// concrete IWidget.
        /// </summary>
        new ISequence<BridaNia.Model.UI.IWidget> Widgets { get; }
    }

    public partial interface IBlockEvent : IBlockEventSignature {
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// Translations are written per Culture and string id, and SetTranslationBehavior sets a
        /// TranslationBehavior for an id; TextResources and TextResourcesIds expose the text
        /// resources and their ids as enumerations.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string Description { get; set; }
        new ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        new bool IsMandatory { get; set; }
        ISequence<IMetadata> Metadata { get; }
        new string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IBlockEventSignature : IObjectSignature {
        string Description { get; }
        IEnumerable<IInputParameterSignature> InputParameters { get; }
        bool IsMandatory { get; }
        /// <summary>
        /// Name is get-only in this signature and IBlockEvent redeclares it with a setter, unlike
        /// IBlockSignature, whose Name already has one.
        /// </summary>
        string Name { get; }
    }

    public partial interface IBlockSignature : IFlowNodeSignature {
        string CreatedBy { get; }
        string Description { get; }
        IEnumerable<IBlockEventSignature> Events { get; }
        byte[] Icon { get; }
        IEnumerable<IInputParameterSignature> InputParameters { get; }
        string JavaScript { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Unlike the other members here, Name has a setter, so a block can be renamed through its
        /// signature; IImageSignature, IScreenSignature, IScriptSignature, IThemeSignature and
        /// IOnExceptionActionSignature do the same.
        /// </summary>
        string Name { get; set; }
        string StyleSheet { get; }
        IEnumerable<BridaNia.Model.UI.IWidgetSignature> Widgets { get; }
    }

    public partial interface IEmail : IUIFlowNode, IFlowNode, IObject {
        /// <summary>
        /// IEmail derives from no signature interface, so its members are declared here without new
        /// and no read-only view of an email is given.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        string Name { get; set; }
        /// <summary>
        /// Subject is read as an IExpression but written as a string through SetSubject, the same
        /// split as IAttribute.DefaultValue and SetDefaultValue.
        /// </summary>
        void SetSubject(string value);
        IExpression Subject { get; }
        ISequence<BridaNia.Model.UI.IWidget> Widgets { get; }
    }

    public partial interface IEventHandler : IObject {
        /// <summary>
        /// Arguments is read-only; Handler is settable and typed as IObjectSignature, so it can
        /// point at a signature rather than only a concrete object.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// Event has no setter, so the handled block event can't be changed through this interface.
        /// </summary>
        IBlockEventSignature Event { get; }
        IObjectSignature Handler { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IImage : IImageSignature {
        /// <summary>
        /// Locale, bytes and original path are required; only the key is optional.
        /// </summary>
        ILocalizedImage CreateLocalizedImage(ILocale locale, byte[] binary, string originalPath, IKey key = null);
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        new IEnumerable<ILocalizedImage> LocalizedImages { get; }
        ISequence<IMetadata> Metadata { get; }
        bool Public { get; set; }
        /// <summary>
        /// The short overload takes only bytes and path, the long one also an ImageFormat, width
        /// and height; Width, Height and OriginalFormat have no setter in IImage or
        /// IImageSignature, so these overloads are the members here that take such values.
        /// </summary>
        void SetImageContent(byte[] binary, string originalPath);
        void SetImageContent(byte[] binary, string originalPath, ImageFormat format, int width, int height);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IImageSignature : IObjectSignature {
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        int Height { get; }
        /// <summary>
        /// ImageContent, OriginalFilename and RuntimePath are get-only and IImage doesn't redeclare
        /// them, so they have no setters at all.
        /// </summary>
        byte[] ImageContent { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Read as signatures here; IImage hides this with concrete ILocalizedImage items, which
        /// CreateLocalizedImage makes.
        /// </summary>
        IEnumerable<ILocalizedImageSignature> LocalizedImages { get; }
        string Name { get; set; }
        string OriginalFilename { get; }
        ImageFormat OriginalFormat { get; }
        string RuntimePath { get; }
        int Width { get; }
    }

    public partial interface ILocalizedImage : ILocalizedImageSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// Locale is settable after creation, although CreateLocalizedImage already takes one.
        /// </summary>
        ILocale Locale { get; set; }
        ISequence<IMetadata> Metadata { get; }
        /// <summary>
        /// Only the bytes-and-path overload exists for localized images; there is none with format,
        /// width or height.
        /// </summary>
        void SetImageContent(byte[] binary, string originalPath);
    }

    public partial interface ILocalizedImageSignature : IObjectSignature {
        byte[] ImageContent { get; }
        ImageFormat OriginalFormat { get; }
    }

    public partial interface IOnExceptionAction : IOnExceptionActionSignature {
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// Like CreateWidget, the constraint is only IObjectSignature; Nodes is typed IActionNode
        /// and is a plain IEnumerable, so nodes can't be reordered through it.
        /// </summary>
        T CreateNode<T>(string name = null, IKey key = null) where T : IObjectSignature;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        ISequence<IMetadata> Metadata { get; }
        IEnumerable<IActionNode> Nodes { get; }
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IOnExceptionActionSignature : IObjectSignature {
        string CreatedBy { get; }
        string Description { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        string Name { get; set; }
    }

    public partial interface IScreen : IUIFlowNode, IFlowNode, IObject, IScreenSignature {
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        ILocalVariable CreateLocalVariable(string name = null, IKey key = null);
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new byte[] Icon { get; set; }
        new ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<ILocalVariable> LocalVariables { get; }
        bool Public { get; set; }
        /// <summary>
        /// Takes both the entity signature to replace and its replacement.
        /// </summary>
        void ReplaceEntity(IEntitySignature oldEntity, IEntitySignature newEntity);
        /// <summary>
        /// Roles is an ICollection, so roles are added and removed directly with Add, Remove or
        /// Clear, with no order kept, unlike the ISequence children.
        /// </summary>
        ICollection<IRoleSignature> Roles { get; }
        /// <summary>
        /// StyleSheet and Widgets are absent from IScreenSignature, so they aren't marked new and
        /// aren't visible through the signature.
        /// </summary>
        string StyleSheet { get; set; }
        ISequence<BridaNia.Model.UI.IWidget> Widgets { get; }
    }

    public partial interface IScreenSignature : IObjectSignature {
        string CreatedBy { get; }
        string Description { get; }
        byte[] Icon { get; }
        IEnumerable<IInputParameterSignature> InputParameters { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        string Name { get; set; }
    }

    public partial interface IScript : IScriptSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        /// <summary>
        /// HasSyntaxErrors has a setter on this interface.
        /// </summary>
        bool HasSyntaxErrors { get; set; }
        string JavaScript { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        bool Public { get; set; }
        /// <summary>
        /// Hides the signature's IEnumerable with a mutable ICollection; its items are still
        /// IScriptSignature, so required scripts are held by signature.
        /// </summary>
        new ICollection<IScriptSignature> RequiredScripts { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IScriptSignature : IObjectSignature {
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        string Name { get; set; }
        IEnumerable<IScriptSignature> RequiredScripts { get; }
        string RuntimePath { get; }
    }

    public partial interface ITheme : IThemeSignature {
        /// <summary>
        /// BaseTheme points at another theme by signature, so themes can refer to one another.
        /// </summary>
        new IThemeSignature BaseTheme { get; set; }
        new int ColumnWidth { get; set; }
        new int Columns { get; set; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        /// <summary>
        /// Header, Footer, Layout and Menu each name a block by IBlockSignature.
        /// </summary>
        new IBlockSignature Footer { get; set; }
        new GridType GridType { get; set; }
        new int GutterWidth { get; set; }
        new int GutterWidthPercentage { get; set; }
        new IBlockSignature Header { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        new IBlockSignature Layout { get; set; }
        /// <summary>
        /// MaxWidth and MinWidth lack new but still hide the same-named int? members of
        /// IThemeSignature, adding setters.
        /// </summary>
        int? MaxWidth { get; set; }
        new IBlockSignature Menu { get; set; }
        ISequence<IMetadata> Metadata { get; }
        int? MinWidth { get; set; }
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        new string StyleSheet { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IThemeSignature : IObjectSignature {
        IThemeSignature BaseTheme { get; }
        int ColumnWidth { get; }
        int Columns { get; }
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        IBlockSignature Footer { get; }
        GridType GridType { get; }
        int GutterWidth { get; }
        int GutterWidthPercentage { get; }
        IBlockSignature Header { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        IBlockSignature Layout { get; }
        int? MaxWidth { get; }
        IBlockSignature Menu { get; }
        int? MinWidth { get; }
        string Name { get; set; }
        string StyleSheet { get; }
        /// <summary>
        /// TotalWidth has no setter and ITheme doesn't redeclare it, unlike ColumnWidth, Columns
        /// and GutterWidth.
        /// </summary>
        int TotalWidth { get; }
    }

    public partial interface IUIFlow : IFlow, IObject, IUIFlowSignature {
        /// <summary>
        /// Factories take an optional name and key; CreateOnExceptionHandler takes a name only, and
        /// OnExceptionHandler below has no setter.
        /// </summary>
        IBlock CreateBlock(string name = null, IKey key = null);
        IEmail CreateEmail(string name = null, IKey key = null);
        IOnExceptionAction CreateOnExceptionHandler(string name = null);
        IScreen CreateScreen(string name = null, IKey key = null);
        /// <summary>
        /// Each template kind has a single and a sequence overload; the single ones take one
        /// optional IKey, the sequence ones an optional sequence of keys, and all return the new
        /// emails or screens.
        /// </summary>
        IEmail Instantiate(IEmail templateEmail, IKey newEmailKey = null);
        IEnumerable<IEmail> Instantiate(IEnumerable<IEmail> templateEmails, IEnumerable<IKey> newEmailsKeys = null);
        IEnumerable<IScreen> Instantiate(IEnumerable<IScreen> templateScreens, IEnumerable<IKey> newScreensKeys = null);
        IScreen Instantiate(IScreen templateScreen, IKey newScreenKey = null);
        /// <summary>
        /// Hides the signature's IUIFlowNodeSignature items with concrete IUIFlowNode ones,
        /// returned as a plain IEnumerable.
        /// </summary>
        new IEnumerable<IUIFlowNode> Nodes { get; }
        new IOnExceptionAction OnExceptionHandler { get; }
        /// <summary>
        /// Theme is set by signature and has no counterpart in IUIFlowSignature.
        /// </summary>
        IThemeSignature Theme { get; set; }
    }

    public partial interface IUIFlowNode : IFlowNode, IObject, IUIFlowNodeSignature {
    }

    public partial interface IUIFlowNodeSignature : IFlowNodeSignature {
    }

    public partial interface IUIFlowSignature : IObjectSignature {
        string CreatedBy { get; }
        string Description { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        IEnumerable<IUIFlowNodeSignature> Nodes { get; }
        IOnExceptionActionSignature OnExceptionHandler { get; }
    }

    public partial interface IWidget : BridaNia.Model.UI.IWidgetSignature {
        /// <summary>
        /// Here managedBy defaults to null, so a widget's metadata can be made with a name alone.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy = null) where T : IMetadata;
        new string CustomStyle { get; set; }
        /// <summary>
        /// Deletes the widget; the flag states whether its children are kept.
        /// </summary>
        void Delete(bool preserveChildren);
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface IWidgetSignature : IObjectSignature {
        /// <summary>
        /// The translation members sit on this signature interface, so they can be called through
        /// an IWidgetSignature reference too.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CustomStyle { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }
}
