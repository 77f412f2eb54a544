/*
 * Models a screen node: its scalar properties (description, title, icon bytes, custom-URL flag,
 * page name, URL structure, public flag), an optional title expression, and a child collection of
 * permissions. Static metadata and descriptor objects expose each property to editing and
 * serialization. Constructors seed the permissions collection, then run default-value setup and
 * OnAfterInit under the write lock. Serialize writes the fields in a fixed order, and the
 * undo-deserializer constructor reads them back in that same order, so both must change together.
 * LoadPropertyAttributes rebuilds the scalar fields from attributes and sets the title expression
 * either as an element or from a string.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Mobile;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.WeakReferences;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;
using IWebScreen = ServiceStudio.Model.Interfaces.IWebScreen;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
    public sealed partial class WebScreen : AbstractWebInteractiveContentNode, IScreen, IMobileScreen, IScreenFlowNode, IClientSideDestination, IDestinationWithUrl, IDestination, IWebScreenWithCustomURL, IUserVisibleReferenceableElement, IWebScreen, IElementContainer, ITopLevelReferenceableElement, IObject, IParent<Permission>, IModelObjectWithName, IOutlinedObject, IReferenceableElement, IObjectWithWritableName, IActivityListWithPropertyAffinity, IScreenElement, IWebDestination, INodeWithFlowInNameUsedInReference, INode, IObjectWithDescription, ISatisfyDependency, IDownloadAndOpenTarget, IObjectWithChangeTracking, IEventHandlerTarget, IWidgetOwner, ISingleActionExecutorSource, ISinglePreRunnerExecutorSource, ISingleRunnerExecutorSource, IEventHandlersProvider, ISingleUserInputs, ISingleLocalVariableProvider, ISingleExceptionHandler, ISSSerializable, IInputParametersProvider, IBPECreator, UndoMapping.ITrackableObject, IObjectWithIdentifier, IReferedByName, IXmlSerializable, IObjectWithInputParameters, global::ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.UI.IContentNode>, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, DragDrop.IDropTarget, Import.IImportTarget, CopyPaste.IPasteTarget, IPermissionTarget, IOutlinedContainer, IButtonContainer, INodeWithOverridableLabel, IWebScreenOrBlock, IInputParametersContainer, DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, IObjectWithConnectionRelativePath, IWidgetsParent, IMobileWindowOrScreen, IRenderInFlyout, IRefactorableName, ITitleExpressionProvider, IDynamicTitlesTarget, SuppressErrors.ISingleErrorSuppressorsContainer, SuppressErrors.IAstErrorSuppressorsContainer, SuppressErrors.INodeWithErrorSuppressors, SuppressErrors.ISingleErrorSuppressorProvider, SuppressErrors.IModelStateErrorSuppressor, IVariablesTarget, ITableSelectTarget, ILogicWithAttachments, IExpressionTarget, ILocaleVariableProvider
    {
        #region Private Static Functions

        // Each getter/setter pair in this region reads or writes a backing field directly,
        // bypassing the public properties the descriptors below go through.
        private static readonly System.Func<WebScreen, string> _descriptionGetter = obj => obj._description;
        
        private static readonly System.Action<WebScreen, string> _descriptionSetter = (obj, val) => obj._description = val;
        
        private static readonly System.Func<WebScreen, string> _titleGetter = obj => obj._title;
        
        private static readonly System.Action<WebScreen, string> _titleSetter = (obj, val) => obj._title = val;
        
        private static readonly System.Func<WebScreen, byte[]> _imageGetter = obj => obj._image;
        
        private static readonly System.Action<WebScreen, byte[]> _imageSetter = (obj, val) => obj._image = val;
        
        private static readonly System.Func<WebScreen, bool> _customURLGetter = obj => obj._customURL;
        
        private static readonly System.Action<WebScreen, bool> _customURLSetter = (obj, val) => obj._customURL = val;
        
        private static readonly System.Func<WebScreen, string> _pageNameGetter = obj => obj._pageName;
        
        private static readonly System.Action<WebScreen, string> _pageNameSetter = (obj, val) => obj._pageName = val;
        
        private static readonly System.Func<WebScreen, URLStructure> _urlStructureGetter = obj => obj._urlStructure;
        
        private static readonly System.Action<WebScreen, URLStructure> _urlStructureSetter = (obj, val) => obj._urlStructure = val;
        
        private static readonly System.Func<WebScreen, bool> _publicGetter = obj => obj._public;
        
        private static readonly System.Action<WebScreen, bool> _publicSetter = (obj, val) => obj._public = val;

        #endregion Private Static Functions

        #region Private Static Members

        // Each metadata object names a property for ShouldSerialize, the attribute loader and the
        // descriptors below, so one instance identifies a property across saving, loading and
        // editing.
        private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata TitlePropertyMetadata = new PropertyMetadata("Title", null, false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata TitleExpressionPropertyMetadata = new PropertyMetadata("TitleExpression", "Title", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        private static readonly PropertyMetadata CustomURLPropertyMetadata = new PropertyMetadata("CustomURL", "CustomURL", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata PageNamePropertyMetadata = new PropertyMetadata("PageName", "PageName", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
        // The default string here matches URLStructureDefaultValue, which InitializeDefaultValues
        // assigns to new screens.
        private static readonly PropertyMetadata URLStructurePropertyMetadata = new PropertyMetadata("URLStructure", "URLStructure", false, "URLStructure.QueryString", true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        
        // These read and assign the permissions field itself, not the Permissions property used by
        // AddChild and Serialize.
        private static readonly System.Func<WebScreen, ISSCollection<Permission>> _permissionsGetter = obj => obj._permissions;
        
        private static readonly System.Action<WebScreen, ISSCollection<Permission>> _permissionsSetter = (obj, val) => obj._permissions = val;
        
        // This metadata is what GetChildCollectionMetadataForKind returns for the Permission kind,
        // and every IParent<Permission> member reports changes against it.
        private static readonly CollectionMetadata PermissionsCollectionMetadata = new CollectionMetadata(CollectionIndex.Permissions, "Permissions", true, false, false, false, false, false, false, null, "All", false, typeof(Permission.Kind), false, false, false, false, true, false, true, false, false, false);
        
        private static readonly System.Func<WebScreen, AbstractExpression> _titleExpressionGetter = obj => obj._titleExpression;
        
        private static readonly System.Action<WebScreen, AbstractExpression> _titleExpressionSetter = (obj, val) => obj._titleExpression = val;

        // The single entry the Expressions property yields; GetExpressionCollectionId also maps
        // the title expression to it.
        private static readonly CollectionMetadata TitleExpressionCollectionMetadata = new CollectionMetadata(CollectionIndex.TitleExpression, "Title", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

        #endregion Private Static Members
        #region Constant/Readonly/Static Properties

        // Allows only ASCII letters, digits, underscore, tilde, hyphen and slash; because of the
        // star it also matches the empty string. For example, "about-us" and "shop/cart" match,
        // but "about us" fails on the space.
        private static readonly Regex PageNameValidCharactersRegex = new Regex(@"^[a-zA-Z0-9_~\-/]*$", RegexOptions.Compiled);
        // Requires that the first and last characters are not underscore, tilde, hyphen or slash;
        // a single allowed character passes through the optional group, while the empty string
        // fails. For example, "a" and "a-b" match, but "-a" and "a/" do not.
        private static readonly Regex PageNameValidStartAndEndRegex = new Regex(@"^[^_~\-/](.*[^_~\-/])?$", RegexOptions.Compiled);
        private static readonly string[] ReservedNames = { "screenservices", "moduleservices", "img", "blocks", "rest", "fonts", "css", "scripts" };
        #endregion
        
        #region Fields

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private string _description;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private string _title;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private AbstractExpression _titleExpression;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private byte[] _image;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private bool _customURL;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private string _pageName;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private URLStructure _urlStructure;

        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private bool _public;

        // Starts as the empty collection; each constructor assigns it again, and AddChild replaces
        // it through Collections.Initialize before the first add.
        [NotUndoable(NotUndoableReasons.ValueEqualOrError)]
        private ISSCollection<Permission> _permissions = Collections.EmptyCollection<Permission>();

        #endregion Fields
        
        #region Metadata and Properties

        // The getter and setter go through the Description property rather than the field, so
        // edits made through the descriptor take the property's path.
        public static readonly DescriptionPropertyDescriptor<WebScreen> DescriptionPropertyDescriptor =
            new DescriptionPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                o => o.Description,
                (o, val) => o.Description = val);
        
        public static readonly StringPropertyDescriptor<WebScreen> TitlePropertyDescriptor =
            new StringPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Text, "Title", "Title", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => TitlePropertyMetadata,
                o => o.Title,
                (o, val) => o.Title = val, true);


        // Tied to the DynamicTitles model feature. It exposes only a getter; the expression value
        // is changed through SetTitleExpression and the AddExpression/RemoveExpression overrides.
        public static readonly ExpressionPropertyDescriptor<WebScreen> TitleExpressionPropertyDescriptor =
            new ExpressionPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Expression, "TitleExpression", "Title", null, null, false, false, false, true, true, true, false, obj => null, ModelFeatures.ModelFeatures.DynamicTitles),
                o => TitleExpressionPropertyMetadata,
                o => o.TitleExpression,
                null,
                null,
                CollectionIndex.TitleExpression,
                TitleExpressionPropertyMetadata,
                true);

        /// <summary>
        /// Expression property "TitleExpression".
        /// </summary>
        [global::JetBrains.Annotations.PublicAPI]
        public AbstractExpression TitleExpression {
            // Null when no title expression has been set; RemoveExpression puts it back to null.
            get { return _titleExpression; }
        }

        /// <summary>
        /// Set expression "Title".
        /// </summary>
        [global::JetBrains.Annotations.PublicAPI]
        public void SetTitleExpression(string value) {
            // The string goes through the shared AbstractExpression.SetExpression helper with the
            // title descriptor, so it is stored as this screen's title expression rather than in
            // the plain _title field.
            AbstractExpression.SetExpression(this, TitleExpressionPropertyDescriptor, value);
        }
        
        // The two trailing strings label the default and custom icon states in the descriptor.
        public static readonly IconPropertyDescriptor<WebScreen> ImagePropertyDescriptor =
            new IconPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, obj => null, null),
                o => ImagePropertyMetadata,
                o => o.Image,
                (o, val) => o.Image = val, "Default Icon", "Custom Icon");

        // Tied to the SEOReactive feature, and its default value is false.
        public static readonly BooleanPropertyDescriptor<WebScreen> CustomURLPropertyDescriptor =
            new BooleanPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "CustomURL", "Custom URL", null, "Advanced", false, false, false, true, true, false, false, obj => false, ModelFeatures.ModelFeatures.SEOReactive),
                o => CustomURLPropertyMetadata,
                o => o.CustomURL,
                (o, val) => o.CustomURL = val);

        // Also tied to SEOReactive. Page names are the text checked against the two page-name
        // regexes above.
        public static readonly StringPropertyDescriptor<WebScreen> PageNamePropertyDescriptor =
            new StringPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Text, "PageName", "Page Name", null, "Advanced", false, false, false, true, true, true, false, obj => null, ModelFeatures.ModelFeatures.SEOReactive),
                o => PageNamePropertyMetadata,
                o => o.PageName,
                (o, val) => o.PageName = val, false);

        // The default comes from the screen's URLStructureDefaultValue through a cast to
        // WebScreen, so the descriptor only works on WebScreen instances.
        public static readonly EnumPropertyDescriptor<WebScreen, URLStructure> URLStructurePropertyDescriptor =
            new EnumPropertyDescriptor<WebScreen, URLStructure>(
                new PropertyDescriptorInfo(PropertyType.URLStructure, "URLStructure", "URL Structure", null, "Advanced", false, false, false, true, true, false, false, o => ((WebScreen)o).URLStructureDefaultValue, ModelFeatures.ModelFeatures.SEOReactive),
                o => URLStructurePropertyMetadata,
                o => o.URLStructure,
                (o, val) => o.URLStructure = val);

        // Tied to the PublicNRScreens feature, with a default of false.
        public static readonly BooleanPropertyDescriptor<WebScreen> PublicPropertyDescriptor =
            new BooleanPropertyDescriptor<WebScreen>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, ModelFeatures.ModelFeatures.PublicNRScreens),
                o => PublicPropertyMetadata,
                o => o.Public,
                (o, val) => o.Public = val);
        
        /// <summary>
        /// Getter for a child collection by kind.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // The Permission kind is the only kind this class answers itself; every other kind
            // falls through to the base class.
            if (kind == AbstractObjectKind<Permission.Kind>.Instance) {
                return PermissionsCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        // The isLazyLoading flag is passed on to the scope-cache wrapper. The listeners are
        // notified only after the collection has changed: first the child-added hook, then a
        // collection update with ChildCreated.
        void IParent<Permission>.AddChild(Permission child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Permissions can still hold the initial empty collection, so it is replaced by
                // the result of Collections.Initialize before the child is added.
                Permissions = Collections.Initialize(Permissions, this, PermissionsCollectionMetadata, null);
                // AndCheckResult is applied to the Add result, so a failed add is not silently
                // ignored.
                Permissions.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Mirrors AddChild, but the collection update is raised before the after-removed hook, and
        // the lazy-loading flag is always false.
        void IParent<Permission>.RemoveChild(Permission child) {
            // Stays -1 because nothing in this method assigns it, so OnAfterChildRemoved always
            // receives -1.
            int index = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                _permissions.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, index);
        }

        void IParent<Permission>.OnChildUpdate(Permission child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // Forwards a child's change as an update of the whole permissions collection, keeping
            // the original metadata, owner and change-tracking flag, and then runs the per-child
            // hook.
            OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Permission>.GetChildCollectionMetadata(Permission child) {
            return PermissionsCollectionMetadata;
        }

        ISSCollection<Permission> IParent<Permission>.GetChildCollection(Permission child) {
            // Returns the field itself, so callers get whatever collection is current, including
            // the initial empty one.
            return _permissions;
        }
        #endregion
            
        #region Default Values
        // A computed property, so every read returns QueryString.
        public URLStructure URLStructureDefaultValue => URLStructure.QueryString;

        private void InitializeDefaultValues() {
            // default(URLStructure) is the enum's zero value. A freshly built screen whose field
            // is still zero gets QueryString; any other value that is already set is kept.
            if (URLStructure == default(URLStructure)) {
                URLStructure = URLStructureDefaultValue;
            }
        }
        #endregion
        #region Expressions
        
        /// <summary>
        /// Expressions in this node or its children.
        /// </summary>
        [global::JetBrains.Annotations.PublicAPI]
        public sealed override IEnumerable<CollectionMetadata> Expressions {
            get {
                // Only the title expression is listed, and because this override is sealed,
                // subclasses cannot add more.
                yield return TitleExpressionCollectionMetadata;
            }
        }
        
        /// <summary>
        /// Getter for an expression by index.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            // The title expression is matched by its collection index; any other index is resolved
            // by the base class.
            if (expressionIndex == TitleExpressionPropertyDescriptor.CollectionIndex) {
                return TitleExpression;
            }
            return base.GetExpression(expressionIndex);
        }

        protected sealed override void AddExpression(AbstractExpression child) {
            // Title expressions are recognized by their associated property descriptor. The call
            // requires that no title expression is set yet, stores the new child with reason
            // PropertyChanged, and then runs the after-added hook.
            if (child.AssociatedProperty.AsPropertyDescriptor == TitleExpressionPropertyDescriptor) {
                TitleExpression.MustNotBeSet();
                SetTitleExpression(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            base.AddExpression(child);
        }

        protected sealed override void RemoveExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == TitleExpressionPropertyDescriptor) {
                // The call requires that an expression is present before it is cleared to null.
                // Unlike AddExpression, no after-child hook runs here.
                TitleExpression.MustBeSet();
                SetTitleExpression((AbstractExpression)null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == TitleExpressionPropertyDescriptor) {
                return TitleExpressionCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Returns the required expression types for a given expression property
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            RequiredTypes typesRequired;
            if (exprProperty.AsPropertyDescriptor == TitleExpressionPropertyDescriptor) {
                // The title expression must evaluate to the internal text type, resolved against
                // the screen's owner eSpace.
                typesRequired = new RequiredTypes(OwnerESpace, TypeKind.Text_Internal);
            }
            else {
                typesRequired = base.GetRequiredExpressionTypes(exprProperty);
            }
            return typesRequired;
        }
        #endregion
        
        #region Constructors/Destructors

        // These three typed overloads cast the parent to IParent<AbstractNode> and forward to the
        // general constructor.
        public WebScreen(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) {
        }

        public WebScreen(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) {
        }

        public WebScreen(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) {
        }

        public WebScreen(IParent<AbstractNode> parent, string name)
            : base(parent, name) {
            
            // Assigned before taking the lock, so that OnAfterInit and the default-permission
            // setup see a non-null collection.
            _permissions = Collections.EmptyCollection<Permission>();
            
            // InitializeDefaultValues and OnAfterInit run under the write lock. The finally block
            // releases the lock even if initialization throws.
            EnterWriteLock();
            try {

                InitializeDefaultValues();
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }

        private void ExtraOnAfterInit() {
            //When creating a screen inside a Folder need to check if the Folder was added to a Theme and if a default layout was set
            if (this.GetThemeBeingUsed()?.GetLayout() is IWebBlock defaultLayout) {
                var widgetLayoutInstance = new NRWebWidgets.WebBlockInstance(this, null) {
                    SourceWebBlock = (IClientWebBlock)defaultLayout
                };
            }
            // The first screen created while the eSpace has no default screen becomes that
            // default; later screens leave it unchanged.
            if (OwnerESpace.DefaultScreen == null) {
                OwnerESpace.DefaultScreen = this;
            }
        }

        public override void OnAfterInit()
        {
            // Order matters: base initialization first, then default permissions, then the layout
            // and default-screen setup in ExtraOnAfterInit.
            base.OnAfterInit();
            this.SetAllDefaultPermissions();
            ExtraOnAfterInit();
        }

        // A key-only constructor: it seeds the permissions collection but runs no defaults, no
        // OnAfterInit and takes no lock.
        private WebScreen(ObjectKey key): base(key) {
            
            _permissions = Collections.EmptyCollection<Permission>();
        }

        // Same steps as the public parent/name constructor, but it also passes an explicit object
        // key to the base.
        [ModelAPIConstructor]
        internal WebScreen(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name) {
            
            _permissions = Collections.EmptyCollection<Permission>();
            
            EnterWriteLock();
            try {

                InitializeDefaultValues();
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }

        public WebScreen(IUndoDeserializer reader): base(reader) {
            
            _permissions = Collections.EmptyCollection<Permission>();
            
            // The fields are read in exactly the order Serialize writes them after the base data;
            // changing either side without the other shifts every later value.
            reader.Read(out _description);
            reader.Read(out _title);
            reader.Read(out _titleExpression);
            reader.Read(out _image);
            reader.Read(out _customURL);
            reader.Read(out _pageName);
            reader.Read(out _urlStructure);
            reader.Read(out _public);
            reader.Read(out _permissions);
            
            // A null permissions value read from the stream is replaced by the empty collection,
            // so later code never sees null.
            if (_permissions == null) {
                _permissions = Collections.EmptyCollection<Permission>();
            }
        }
        #endregion

        private void ExtraSerialize(IBinarySerializer writer) {
            // Runs last in Serialize, after every field and the optional parent name.
            this.SerializePermissions(writer);
        }
        
        public override void Serialize(IBinarySerializer writer) {
            // Base data is written first, and each field is written only when the writer accepts
            // its metadata, in the same order the undo constructor reads them.
            base.Serialize(writer);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(TitlePropertyMetadata)) {
                writer.Write(_title);
            }
            if (writer.ShouldSerialize(TitleExpressionPropertyMetadata)) {
                writer.Write(_titleExpression);
            }
            if (writer.ShouldSerialize(ImagePropertyMetadata)) {
                writer.Write(_image);
            }
            if (writer.ShouldSerialize(CustomURLPropertyMetadata)) {
                writer.Write(_customURL);
            }
            if (writer.ShouldSerialize(PageNamePropertyMetadata)) {
                writer.Write(_pageName);
            }
            if (writer.ShouldSerialize(URLStructurePropertyMetadata)) {
                writer.Write(_urlStructure);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata)) {
                writer.Write(_public);
            }
            if (writer.ShouldSerialize(PermissionsCollectionMetadata)) {
                writer.Write(Permissions);
            }
            if (writer.ForCompilationHash) {
                // Only for the compilation hash: the parent's name is added, so two screens that
                // differ only in their parent's name produce different hash input.
                writer.Write(GetParent().Name);
            }
            
            ExtraSerialize(writer);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Scalar attributes are taken straight from the loader by metadata. The image is not
            // read here, and the title expression is handled separately below.
            _description = loader.GetString(DescriptionPropertyMetadata);
            _title = loader.GetString(TitlePropertyMetadata);
            _customURL = loader.GetBoolean(CustomURLPropertyMetadata);
            _pageName = loader.GetString(PageNamePropertyMetadata);
            _urlStructure = loader.GetEnum<URLStructure>(URLStructurePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);

            // If the title expression was not loaded as an element, its string attribute is parsed
            // through SetTitleExpression, wrapped in ExecuteDuringLoadOrImport instead of being
            // called directly.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(TitleExpressionPropertyMetadata)) {
                ExecuteDuringLoadOrImport(delegate {
                    this.SetTitleExpression(loader.GetString(TitleExpressionPropertyMetadata));
                });
            }
        }
    }
}
}
