/*
 * Holds model logic for three flow node types. For email screens, it decides whether moving or
 * pasting an email into a flow, or changing that flow's theme, should first show a warning: this
 * happens when the theme's aggregated stylesheet is longer than MaxCssThreshold, and the warning
 * returns true only if the user picks Cancel. It also builds a server action that sends a given
 * email, made of a start node, a send-email node and an end node laid out in a column, plus a
 * comment. For the ExecuteClientAction and FeedbackMessage nodes, it maps the nodes onto the
 * BridaNia model interfaces, routes visitors and describes child collections. FeedbackMessage
 * property setters take the write lock, record an undo change and raise a property update, but
 * only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using FeedbackMessageType = BridaNia.Model.Implementation.Enumerations.FeedbackMessageType;

namespace ServiceStudio.Model;

public static partial class NRNodes
{
    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    public sealed partial class EmailScreen : NRNodes.AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.PluginAPI.Model.UI.IEmailScreen, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>
    {
        /// <summary>
        /// Returns true only when both conditions hold: the runtime type of the kind object is in
        /// V2CoreWidgetAllowedTypes, and reactive emails V2 are not available for the eSpace. The
        /// lookup uses kind.GetType(), so it matches the concrete kind class, not a base type.
        /// </summary>
        public static bool WidgetIsBlockedInReactiveEmails(AbstractObjectKind kind, ESpace ownerESpace)
        {
            return V2CoreWidgetAllowedTypes.Contains(kind.GetType()) && !ReactiveEmailsV2AreAvailable(ownerESpace);
        }
        /// <summary>
        /// The cast to AbstractSerializableType runs inside the object initializer, after the
        /// parameter constructor has run. A type of any other class throws InvalidCastException at
        /// that point.
        /// </summary>
        public override ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory)
        {
            return new Variables.SerializableInputParameter(this, name) { Type = (AbstractSerializableType)type, IsMandatory = isMandatory };
        }
        // The help pages behind the email links and the text of the themes link; zero is the help home page.
        // chosen: the tree holds no value for this
        private const int ReadMoreAboutThemesHelpId = 0;
        private const int HowToUseDataHelpId = 0;
        private const int HowToUseAttachmentsHelpId = 0;
        /// <summary>
        /// This text is passed as the link text, together with ReadMoreAboutThemesUri, to both
        /// theme-size warnings.
        /// </summary>
        private const string ReadMoreAboutThemesMessage = "Read more about themes.";
        /// <summary>
        /// Each read builds a fresh Lazy, so the help URL is looked up when .Value is read, once
        /// per access. new Uri throws UriFormatException if the returned string is not a valid
        /// absolute URI.
        /// </summary>
        private static Lazy<Uri> ReadMoreAboutThemesUri
        {
            get { return new Lazy<Uri>(() => new Uri(Framework.Documentation.GetHelpUrl(ReadMoreAboutThemesHelpId))); }
        }
        /// <summary>
        /// "Move" is passed into the warning message as the operation name shown to the user.
        /// </summary>
        public static bool ShouldCancelCurrentEmailMove(NRFlows.WebFlow flow)
        {
            return ShouldCancelEmailOperation(flow, "Move");
        }
        /// <summary>
        /// Same check as a move; only the operation name shown in the warning differs.
        /// </summary>
        public static bool ShouldCancelCurrentEmailPaste(NRFlows.WebFlow flow)
        {
            return ShouldCancelEmailOperation(flow, "Paste");
        }
        /// <summary>
        /// The &amp;&amp; chain short-circuits in order. Without an aggregator, the result is false
        /// and no theme check runs. A theme at or under the threshold also gives false and shows no
        /// prompt. The dialog appears only when both earlier checks pass, so true always means the
        /// user chose Cancel.
        /// </summary>
        private static bool ShouldCancelEmailOperation(NRFlows.WebFlow flow, string operationType)
        {
            var aggregator = Runtime.Instance.GetAggregator(flow.OwnerESpace);
            return aggregator is not null && FlowThemeExceedsCssThreshold(flow) && UserSelectsCancelOnMove_PasteWarning(aggregator, operationType, flow);
        }
        /// <summary>
        /// The message arguments go in this order: themes URI, link text, operation name, flow
        /// display name. Any result other than ShowMessageResult.Cancel counts as going ahead.
        /// </summary>
        private static bool UserSelectsCancelOnMove_PasteWarning(IBaseAggregatorPresenter aggregator, string operationType, NRFlows.WebFlow flow)
        {
            var result = Runtime.Instance.ShowPlatformServerMessage(aggregator, ModelMessageId.Move_Paste_EmailToFlowWithLargeTheme, flow.OwnerESpace, ReadMoreAboutThemesUri.Value, ReadMoreAboutThemesMessage, operationType, flow.SafeDisplayName());
            return ShowMessageResult.Cancel == result;
        }
        /// <summary>
        /// A null theme means the flow would use the eSpace default theme, so that default is the
        /// one measured. For example, clearing the theme on a flow whose default theme is too large
        /// still prompts. The same short-circuit order as ShouldCancelEmailOperation applies.
        /// </summary>
        public static bool ShouldCancelSetThemeValueOnFlow(NRFlows.WebFlow flow, NewRuntime.AbstractTheme theme)
        {

            var selectedTheme = theme ?? flow.OwnerESpace.DefaultThemeNewRuntime;
            var aggregator = Runtime.Instance.GetAggregator(flow.OwnerESpace);
            return aggregator is not null && ThemeExceedsCssThreshold(selectedTheme) && 
                   UserSelectsCancelOnThemeSetWarning(aggregator, flow, selectedTheme);
        }

        /// <summary>
        /// The selected theme's name is passed before the flow's name, so the message can name
        /// both. Only Cancel makes the caller abort the theme change.
        /// </summary>
        private static bool UserSelectsCancelOnThemeSetWarning(IBaseAggregatorPresenter aggregator, NRFlows.WebFlow flow, NewRuntime.AbstractTheme theme)
        {
            var result = Runtime.Instance.ShowPlatformServerMessage(aggregator, ModelMessageId.ChangeThemeOfFlowWithEmails_Incompatible, flow.OwnerESpace, ReadMoreAboutThemesUri.Value, ReadMoreAboutThemesMessage, theme.SafeDisplayName(), flow.SafeDisplayName());
            return ShowMessageResult.Cancel == result;
        }

        /// <summary>
        /// The "as" cast turns a theme that is not a NewRuntime.AbstractTheme into null, and null
        /// counts as a stylesheet length of 0.
        /// </summary>
        public static bool FlowThemeExceedsCssThreshold(NRFlows.WebFlow flow)
        {
            return ThemeExceedsCssThreshold(flow.GetThemeBeingUsed() as NewRuntime.AbstractTheme);
        }

        /// <summary>
        /// The comparison is strict: a stylesheet whose length equals MaxCssThreshold does not
        /// exceed it. A null theme is measured as length 0.
        /// </summary>
        private static bool ThemeExceedsCssThreshold(NewRuntime.AbstractTheme theme)
        {
            return (theme?.AggregatedStyleSheetLength ?? 0) > NRNodes.EmailScreen.MaxCssThreshold;
        }

        /// <summary>
        /// For an email named "Welcome" this gives "SendWelcome". A null email, or a null display
        /// name, gives "SendEmail".
        /// </summary>
        public static string GetSendEmailActionName(NRNodes.EmailScreen email) => $"Send{email?.SafeDisplayName() ?? "Email"}";

        /// <summary>
        /// The new ExecuteAction takes its name from the created action's display name, so the call
        /// node and the action it runs carry the same name.
        /// </summary>
        public static Nodes.ExecuteAction CreateSendEmailServerActionAndPlaceExecuteActionInTargetFlow(AbstractFlow targetFlow, NRNodes.EmailScreen email)
        {
            var action = CreateSendEmailServerAction(email);
            return new Nodes.ExecuteAction(targetFlow, action.SafeDisplayName()) { Action = action };
        }

        /// <summary>
        /// Resolved the same way as ReadMoreAboutThemesUri, with a new Lazy built on each read.
        /// </summary>
        private static Lazy<Uri> HowToUseDataUri
        {
            get { return new Lazy<Uri> (() => new Uri(Framework.Documentation.GetHelpUrl(HowToUseDataHelpId)));}
        }

        private static Lazy<Uri> HowToUseAttachmentsUri
        {
            get { return new Lazy<Uri> (() => new Uri(Framework.Documentation.GetHelpUrl(HowToUseAttachmentsHelpId)));}
        }

        /// <summary>
        /// The steps must run in this order, because each node is placed relative to the previous
        /// one and linked from it. The resulting layout is: start at (3196, 800), send-email at
        /// (3196, 3460), end at (3196, 6120), and the comment at (5856, 800) beside the start. The
        /// send-email node is created without an attachment variable name, so no attachments list
        /// is built here.
        /// </summary>
        public static Flows.UserAction CreateSendEmailServerAction(NRNodes.EmailScreen email)
        {
            var serverAction = new Flows.UserAction(email.OwnerESpace, GetSendEmailActionName(email));
            var startNode = CreateStartNode(serverAction);
            var sendEmailNode = CreateSendEmailNode(serverAction, startNode, email);
            CreateEndNode(serverAction, sendEmailNode);
            CreateCommentNode(serverAction, startNode, CreateSendEmailServerActionWithAttachmentComment.Value);

            return serverAction;
        }

        /// <summary>
        /// All other coordinates in the generated action are derived from these fixed start
        /// coordinates.
        /// </summary>
        private static AbstractNode CreateStartNode(AbstractFlow serverAction)
        {
            var start = new Nodes.Start(serverAction) { X = 3196, Y = 800 };
            return start;
        }

        /// <summary>
        /// The end node closes the chain: it goes directly below the node passed in and is linked
        /// from it.
        /// </summary>
        private static AbstractNode CreateEndNode(AbstractFlow serverAction, AbstractNode previousNode)
        {
            var end = new Nodes.End(serverAction);
            PositionNewNodeAndLinkToPrevious(previousNode, end);
            return end;
        }

        /// <summary>
        /// The comment is placed on the same row as the start, 2660 units to its right. It is not
        /// linked to any node and is not returned.
        /// </summary>
        private static void CreateCommentNode(AbstractFlow serverAction, AbstractNode startNode, string commentMessage)
        {
            var comment = new Nodes.Comment(serverAction);
            comment.X = startNode.X + 2660;
            comment.Y = startNode.Y;
            comment.Text = commentMessage;
        }

        /// <summary>
        /// The node is named after the email and bound to it through EmailScreen. When
        /// attachmentVarName is given, an Attachments list expression with a single item is built,
        /// and that item's value is set to the variable name text. With the default null,
        /// Attachments is left untouched.
        /// </summary>
        private static NRNodes.SendEmail CreateSendEmailNode(AbstractFlow serverAction, AbstractNode previousNode, NRNodes.EmailScreen email, string attachmentVarName = null)
        {
            var sendEmailNode = new NRNodes.SendEmail(serverAction, email.SafeDisplayName()) { EmailScreen = email };
            if (attachmentVarName is not null)
            {
                var expressionOfAttachments = new ListLiteralExpression(sendEmailNode, NRNodes.SendEmail.AttachmentsPropertyDescriptor);
                var listLiteralItem = new ListLiteralItem(expressionOfAttachments);
                listLiteralItem.SetValue(attachmentVarName);
            }
            PositionNewNodeAndLinkToPrevious(previousNode, sendEmailNode);
            return sendEmailNode;
        }

        /// <summary>
        /// Copies previousNode's coordinates at the moment of the call, so previousNode must
        /// already be positioned. For example, a previous node at (3196, 800) puts newNode at
        /// (3196, 3460). The link always runs from previousNode to newNode.
        /// </summary>
        private static void PositionNewNodeAndLinkToPrevious(AbstractNode previousNode, AbstractNode newNode)
        {
            newNode.X = previousNode.X;
            newNode.Y = previousNode.Y + 2660;
            previousNode.LinkTo(newNode);
        }
    }

    public sealed partial class ExecuteClientAction : Nodes.AbstractExecuteAction, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExecuteClientActionNode, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
    {
        /// <summary>
        /// The delegate reads this.Metadata each time the sequence is enumerated, so later changes
        /// to the collection show through. The c =&gt; c conversion passes items through unchanged.
        /// </summary>
        BridaNia.Model.ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
        /// <summary>
        /// A missing TextResources collection is exposed as an empty sequence instead of null.
        /// </summary>
        IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        T IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
        void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
        IEnumerable<IActionConnector> IActionNode.Connectors => this.Links.OfV1Type<IActionConnector>();
        IEnumerable<IActionConnector> IActionNode.IncomingConnectors => this.InLinks.OfV1Type<IActionConnector>();
        /// <summary>
        /// The getter casts directly, so an Action that is not an IActionSignature throws
        /// InvalidCastException. The setter goes through TryCast with the property name.
        /// </summary>
        IActionSignature IExecuteClientActionNode.Action { get => (IActionSignature)Action; set => Action = this.TryCast<IExecuteActionTarget>(value, nameof(Action)); }
        string IExecuteClientActionNode.Name { get => Name; set => SetName(value); }
        /// <summary>
        /// The getter reads the target of the outgoing Sequence link. The setter hands SetTarget a
        /// factory, so a Sequence link from this node to value is built only if SetTarget invokes
        /// it.
        /// </summary>
        IActionNode IExecuteClientActionNode.Target
        {
            get => (IActionNode)GetTarget<Links.Sequence>();
            set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
        }
        /// <summary>
        /// OfType skips any argument that does not implement IArgument, instead of throwing.
        /// </summary>
        IEnumerable<IArgument> IExecuteClientActionNode.Arguments => Arguments.OfType<IArgument>();

        public override Nodes.AbstractExecuteActionKind AbstractExecuteActionKind => Nodes.AbstractExecuteActionKind<Kind>.Instance;

        [DebuggerNonUserCode]
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Matches on exact Type equality, so a subclass of Argument does not hit the first case.
        /// Unlike the Directly variant, a request for IIntermediateObject also yields the Links
        /// collection. Any unmatched type yields nothing and is handed to
        /// CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator, that check
        /// runs only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same cases as GetCollectionsThatMayHaveChildrenOfType, except that IIntermediateObject
        /// yields only Arguments and Metadata, without Links.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// TextResources is listed as a child collection here, although none of the type-based
        /// lookups above return it.
        /// </summary>
        public override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
            }
        }

        /// <summary>
        /// The three typed overloads only fix the parent kind at compile time; each casts its
        /// parent to IParent&lt;AbstractNode&gt; and forwards to that constructor.
        /// </summary>
        public ExecuteClientAction(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        public ExecuteClientAction(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        public ExecuteClientAction(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        /// <summary>
        /// OnAfterInit runs under the write lock, and the finally block releases the lock even if
        /// OnAfterInit throws.
        /// </summary>
        public ExecuteClientAction(IParent<AbstractNode> parent, string name) : base(parent, name)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Only the base constructor runs: no OnAfterInit and no write lock.
        /// </summary>
        private ExecuteClientAction(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Same initialization as the public IParent constructor, but the object key is supplied by
        /// the caller instead of being assigned by the base.
        /// </summary>
        [ModelAPIConstructor]
        internal ExecuteClientAction(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Builds the node from an undo stream; no OnAfterInit call is made here.
        /// </summary>
        public ExecuteClientAction(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// Whatever the context or property being edited, this node is never excluded from scope.
        /// </summary>
        protected override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return false;
        }

        public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ExecuteClientActionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ExecuteClientActionScopeCache(this);
        }

        /// <summary>
        /// Client screen action flows and global client actions are always accepted. An entity
        /// action is accepted only when its parent entity is a client entity. Anything else is
        /// rejected, including null, since null fails every type pattern here.
        /// </summary>
        public static bool IsValidForTarget(IExecuteActionTarget target)
        {
            if (target is NRFlows.AbstractClientScreenActionFlow || target is IGlobalClientAction)
            {
                return true;
            }
            return target is AbstractEntityAction entityAction && entityAction.Parent.IsClientEntity;
        }

        /// <summary>
        /// Actions created from this node are always client action flows.
        /// </summary>
        protected override AbstractObjectKind GetKindForNewActionToCreate()
        {
            return NRFlows.AbstractClientActionFlowKind<NRFlows.ClientActionFlow.Kind>.Instance;
        }
    }

    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    public sealed partial class FeedbackMessage : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IMessageNode, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable
    {
        /// <summary>
        /// Caches the array built on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        BridaNia.Model.ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
        IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        T IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
        void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
        IEnumerable<IActionConnector> IActionNode.Connectors => this.Links.OfV1Type<IActionConnector>();
        IEnumerable<IActionConnector> IActionNode.IncomingConnectors => this.InLinks.OfV1Type<IActionConnector>();
        string IMessageNode.Label { get => Label; set => Label = value; }
        BridaNia.Model.IExpression IMessageNode.Message => Message;
        void IMessageNode.SetMessage(string value) => SetMessage(value);
        IActionNode IMessageNode.Target
        {
            get => (IActionNode)GetTarget<Links.Sequence>();
            set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
        }
        // The two enums order their members apart, so the values map by name.
        BridaNia.Model.Enumerations.MessageType IMessageNode.Type
        {
            // FeedbackMessageType.Info, and any value not listed, reads as Information. The setter
            // maps Information, and any unlisted value, back to Info. So Success, Warning, Error
            // and Info/Information survive a round trip.
            get => Type switch
            {
                FeedbackMessageType.Success => BridaNia.Model.Enumerations.MessageType.Success,
                FeedbackMessageType.Warning => BridaNia.Model.Enumerations.MessageType.Warning,
                FeedbackMessageType.Error => BridaNia.Model.Enumerations.MessageType.Error,
                _ => BridaNia.Model.Enumerations.MessageType.Information,
            };
            set => Type = value switch
            {
                BridaNia.Model.Enumerations.MessageType.Success => FeedbackMessageType.Success,
                BridaNia.Model.Enumerations.MessageType.Warning => FeedbackMessageType.Warning,
                BridaNia.Model.Enumerations.MessageType.Error => FeedbackMessageType.Error,
                _ => FeedbackMessageType.Info,
            };
        }
        public override AbstractNodeKind AbstractNodeKind => AbstractNodeKind<Kind>.Instance;

        /// <summary>
        /// The value is normalized by StringUtils before the comparison, so both the comparison and
        /// the stored label use the normalized text. An unchanged value returns without taking the
        /// lock, recording undo or raising an update.
        /// </summary>
        private void SetLabel(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    // Called before the assignment, while the getter still returns the previous
                    // label.
                    Operations.CreateChangeField<NRNodes.FeedbackMessage, string>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a different expression object with identical text still counts
        /// as a change and is recorded.
        /// </summary>
        private void SetMessage(AbstractExpression value, SetReason reason)
        {
            if (!ReferenceEquals(_message, value))
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<NRNodes.FeedbackMessage, AbstractExpression>(this, _messageGetter, _messageSetter, MessagePropertyDescriptor.PropertyCSharpType);
                    _message = value;

                    // Even when SkipPropertyUpdate suppresses the notification, the undo record
                    // and the new value are still applied.
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(MessagePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as SetLabel, without normalization: compare, lock, record undo
        /// before assigning, then raise the TypePropertyMetadata update.
        /// </summary>
        private void SetType(FeedbackMessageType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<NRNodes.FeedbackMessage, FeedbackMessageType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public setters always pass SetReason.PropertyChanged.
        /// </summary>
        public string Label { get => _label; set => SetLabel(value, SetReason.PropertyChanged); }
        public FeedbackMessageType Type { get => _type; set => SetType(value, SetReason.PropertyChanged); }

        /// <summary>
        /// Precedence is label, then message text, then the base name. For example: an empty label
        /// with message text "Done" gives "Done". A message whose text is empty gives null rather
        /// than the base name. Only when there is no message at all does the base name apply.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (!StringUtils.IsEmpty(Label))
                {
                    return !StringUtils.IsEmpty(Label) ? StringUtils.RemoveNewLines(Label) : null;
                }
                if (Message != null)
                {
                    return !StringUtils.IsEmpty(Message.GetText()) ? StringUtils.RemoveNewLines(Message.GetText()) : null;
                }
                return base.DisplayName;
            }
        }

        [DebuggerNonUserCode]
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Both the message and the label can supply DisplayName, so a change to either affects it.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return MessagePropertyDescriptor;
                yield return LabelPropertyDescriptor;
            }
        }

        /// <summary>
        /// Built once on first read, from base.Properties plus Label, Message and Type, then frozen
        /// with ToArray. Later changes to base.Properties are not reflected.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return this.properties ?? (this.properties = base.Properties.Concat(new PropertyDescriptor[]
                {
                    LabelPropertyDescriptor,
                    MessagePropertyDescriptor,
                    TypePropertyDescriptor 
                }).ToArray());
            }
        }
    }
}
