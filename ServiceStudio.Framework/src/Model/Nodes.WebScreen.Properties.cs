/*
 * Exposes a web screen node through explicit implementations of the BridaNia model interfaces.
 * Each of them forwards to this class's own properties, setters or factory calls, so a caller
 * using an interface reads and writes the same fields as a caller using the class directly.
 * Collections are handed out in one of two ways: as sequence wrappers built on each read over a
 * lambda that returns the live member, or through wrapper fields passed by ref to GetPermissions
 * and GetTargets. Every private Set method below follows one order: compare, take the write lock,
 * record an undo field change, store, raise a property update, and release the lock in finally.
 * Properties, GetPropertyByName and ValidateProperties extend the base class's descriptors and
 * checks with this screen's eight descriptors.
 */
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
#region Auto-generated section (nested, DO NOT modify)
public static partial class Nodes {
#endregion

#region Auto-generated section (DO NOT modify)
    public sealed partial class WebScreen: AbstractWebInteractiveContentNode, global::BridaNia.Model.IFlowNode, global::BridaNia.Model.IFlowNodeSignature, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.IObject, global::BridaNia.Model.UI.IUIFlowNode, global::BridaNia.Model.UI.IUIFlowNodeSignature, global::BridaNia.Model.UI.IScreen, global::BridaNia.Model.UI.IScreenSignature, global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.IScreen, global::BridaNia.Model.UI.IScreenSignature>, global::BridaNia.Model.IShareable, global::BridaNia.Model.UI.Web.IWebFlowNode, global::BridaNia.Model.UI.Web.IWebFlowNodeSignature, global::BridaNia.Model.UI.Web.IWebScreen, global::BridaNia.Model.UI.Web.IWebScreenSignature, global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.Web.IWebScreen, global::BridaNia.Model.UI.Web.IWebScreenSignature>, global::ServiceStudio.Model.Interfaces.IWebScreen, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, global::ServiceStudio.Model.Interfaces.IDestinationWithUrl, global::ServiceStudio.Model.Interfaces.IDestination, global::ServiceStudio.Model.Interfaces.IInputParametersProvider, global::ServiceStudio.Model.Interfaces.IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IScreenFlowNode, global::ServiceStudio.Model.Interfaces.IWebDestination, global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, global::ServiceStudio.Model.Interfaces.INode, global::ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, global::ServiceStudio.Model.Interfaces.IReferenceableElement, global::ServiceStudio.Model.Interfaces.IObjectWithWritableName, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, global::ServiceStudio.PluginAPI.Model.UI.IWebScreen, global::ServiceStudio.PluginAPI.Model.UI.IContentNode, global::ServiceStudio.PluginAPI.Model.IModelObjectWithName, global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, global::ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, global::ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.UI.IContentNode>, global::ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, global::ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning {
        // Passed by ref to GetTargets from IWebScreen.Targets, which lets that method assign this
        // field. It starts null.
        private API.CollectionOfModelObjects<AbstractLink, BridaNia.Model.UI.IUIFlowNode> targetsWrapper;
        // Passed by ref to GetPermissions from IScreen.Roles, so that method can assign this
        // per-instance field. It starts null.
        private API.CollectionOfModelObjects<Permission, BridaNia.Model.Logic.IRoleSignature> permissionsWrapper;
        // Memo for Properties, null until the first read. After that the same array is returned,
        // so base.Properties is evaluated only once for each instance.
        private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        #region IFlowNode

        // Builds a new wrapper on every read. The wrapper gets a lambda that returns Metadata
        // rather than the collection itself, and c => c as the identity projection between the
        // interface and model element types.
        global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.IFlowNode.Metadata {
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.IFlowNode.TextResources {
            // Either TextResources or its Resources may be null. Both cases fall back to an empty
            // sequence, so interface callers never receive null.
            get { return TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>(); }
        }

        T global::BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
            // Passes this screen as the parent and a null key, unlike the CreateWidget and Create
            // methods below, which convert the caller's key with ToObjectKey.
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }
        void global::BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            // Converts the Culture enum to a CultureInfo before calling the class's own overload,
            // which takes the CultureInfo form.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void global::BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            // Maps the interface name SetTranslationBehavior onto the class's
            // CreateOrUpdateTranslationBehavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion
        #region IScreen
        string global::BridaNia.Model.UI.IScreen.CreatedBy {
            get { return CreatedBy; }
            set { CreatedBy = value; }
        }

        // Writes here go through Description's setter and so through SetDescription. Interface
        // callers therefore get the same normalization, undo record and update notification as
        // direct callers.
        string global::BridaNia.Model.UI.IScreen.Description {
            get { return Description; }
            set { Description = value; }
        }

        byte[] global::BridaNia.Model.UI.IScreen.Icon {
            // Icon is the Image property under another name. The getter returns the stored array
            // reference itself. Because SetImage compares by reference, assigning a new array with
            // equal bytes counts as a change.
            get { return Image; }
            set { Image = value; }
        }

        string global::BridaNia.Model.UI.IScreen.LastMergedBy {
            get { return LastMergedBy; }
            set { LastMergedBy = value; }
        }

        global::System.DateTime global::BridaNia.Model.UI.IScreen.LastMergedDate {
            get { return LastMergedDate; }
            set { LastMergedDate = value; }
        }

        string global::BridaNia.Model.UI.IScreen.LastModifiedBy {
            get { return LastModifiedBy; }
            set { LastModifiedBy = value; }
        }

        global::System.DateTime global::BridaNia.Model.UI.IScreen.LastModifiedDate {
            get { return LastModifiedDate; }
            set { LastModifiedDate = value; }
        }

        bool global::BridaNia.Model.UI.IScreen.Public {
            get { return Public; }
            // Routes through SetPublic, so an unchanged value records no undo step.
            set { Public = value; }
        }

        global::System.Collections.Generic.ICollection<global::BridaNia.Model.Logic.IRoleSignature> global::BridaNia.Model.UI.IScreen.Roles {
            // Roles reuse the cached permissionsWrapper field rather than building a wrapper on
            // each read, unlike the ISequence properties in this file.
            get { return GetPermissions(ref permissionsWrapper); }
        }

        global::BridaNia.Model.ISequence<global::BridaNia.Model.IInputParameter> global::BridaNia.Model.UI.IScreen.InputParameters {
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.SerializableInputParameter>(() => InputParameters, c => c); }
        }

        global::BridaNia.Model.ISequence<global::BridaNia.Model.ILocalVariable> global::BridaNia.Model.UI.IScreen.LocalVariables {
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c); }
        }

        global::BridaNia.Model.ISequence<global::BridaNia.Model.UI.IWidget> global::BridaNia.Model.UI.IScreen.Widgets {
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.UI.IWidget, WebWidgets.AbstractTopLevelWidget>(() => Widgets, c => c); }
        }

        global::BridaNia.Model.IInputParameter global::BridaNia.Model.UI.IScreen.CreateInputParameter(string name, global::BridaNia.Model.IKey key) {
            // Creates the parameter with this screen as owner and the caller's IKey converted
            // through ToObjectKey.
            return new Variables.SerializableInputParameter(this, ToObjectKey(key), name);
        }

        global::BridaNia.Model.ILocalVariable global::BridaNia.Model.UI.IScreen.CreateLocalVariable(string name, global::BridaNia.Model.IKey key) {
            return new Variables.LocalVariable(this, ToObjectKey(key), name);
        }

        T global::BridaNia.Model.UI.IScreen.CreateWidget<T>(string name, global::BridaNia.Model.IKey key) {
            // Has the same body as IWebScreen.CreateWidget further down. Both interfaces create
            // widgets through the factory with this screen as parent.
            return API.ModelFactory.Create<T>(this, ToObjectKey(key), name);
        }
        #endregion
        #region IScreenSignature
        string global::BridaNia.Model.UI.IScreenSignature.CreatedBy {
            // The signature members are read-only views of the same backing properties that
            // IScreen exposes for writing.
            get { return CreatedBy; }
        }

        string global::BridaNia.Model.UI.IScreenSignature.Description {
            get { return Description; }
        }

        byte[] global::BridaNia.Model.UI.IScreenSignature.Icon {
            get { return Image; }
        }

        string global::BridaNia.Model.UI.IScreenSignature.LastMergedBy {
            get { return LastMergedBy; }
        }

        global::System.DateTime global::BridaNia.Model.UI.IScreenSignature.LastMergedDate {
            get { return LastMergedDate; }
        }

        string global::BridaNia.Model.UI.IScreenSignature.LastModifiedBy {
            get { return LastModifiedBy; }
        }

        global::System.DateTime global::BridaNia.Model.UI.IScreenSignature.LastModifiedDate {
            get { return LastModifiedDate; }
        }

        string global::BridaNia.Model.UI.IScreenSignature.Name {
            // Unlike the other signature members, Name also has a setter, and it is routed through
            // SetName.
            get { return Name; }
            set { SetName(value); }
        }


        global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.IInputParameterSignature> global::BridaNia.Model.UI.IScreenSignature.InputParameters {
            // OfType silently skips any input parameter that does not implement
            // IInputParameterSignature. It does not throw, unlike the Cast used for extended
            // properties below.
            get { return InputParameters.OfType<global::BridaNia.Model.IInputParameterSignature>(); }
        }

        #endregion
        #region IWebScreen

        int? global::BridaNia.Model.UI.Web.IWebScreen.CacheInMinutes {
            // A null cache stays null on both sides. A negative value is not rejected here; only
            // ValidateProperties checks Cache, with a minimum of 0.
            get { return Cache; }
            set { Cache = value; }
        }

        global::BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance global::BridaNia.Model.UI.Web.IWebScreen.HTTPSecurity {
            // Casts between two enums of the same name in different namespaces. An enum cast goes
            // by numeric value, so the two types must keep matching member values for this mapping
            // to hold.
            get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance)HTTPSecurity; }
            set { HTTPSecurity = (BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance)value; }
        }

        global::BridaNia.Model.Enumerations.BooleanWithInheritance global::BridaNia.Model.UI.Web.IWebScreen.IntegratedAuthentication {
            // The same numeric-value cast as HTTPSecurity, this time between the two
            // BooleanWithInheritance enums.
            get { return (BridaNia.Model.Enumerations.BooleanWithInheritance)IntegratedAuthentication; }
            set { IntegratedAuthentication = (BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance)value; }
        }

        bool global::BridaNia.Model.UI.Web.IWebScreen.IsFrequentDestination {
            get { return IsFrequentDestination; }
            set { IsFrequentDestination = value; }
        }

        global::System.Collections.Generic.ICollection<global::BridaNia.Model.UI.IUIFlowNode> global::BridaNia.Model.UI.Web.IWebScreen.Targets {
            // Like Roles, this reuses a cached wrapper field; here it is passed to the generic
            // GetTargets with the IUIFlowNode element type.
            get { return GetTargets<global::BridaNia.Model.UI.IUIFlowNode>(ref targetsWrapper); }
        }

        global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.IWebScreen.Title {
            // Read-only here; the interface writes the title as a string through SetTitle instead.
            get { return Title; }
        }

        void global::BridaNia.Model.UI.Web.IWebScreen.SetTitle(string value) {
            // The single string argument resolves to a one-parameter SetTitle member of the class,
            // not to the private SetTitle(AbstractExpression, SetReason) below.
            SetTitle(value);
        }

        global::BridaNia.Model.ISequence<global::BridaNia.Model.IExtendedProperty> global::BridaNia.Model.UI.Web.IWebScreen.ExtendedProperties {
            // The interface's ExtendedProperties are backed by the ScreenExtendedProperties
            // member, the same member whose collection metadata is returned further down.
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ScreenExtendedProperties, c => c); }
        }

        global::BridaNia.Model.UI.Web.IPreparation global::BridaNia.Model.UI.Web.IWebScreen.Preparation {
            get { return Preparation; }
        }

        global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.UI.Web.IScreenAction> global::BridaNia.Model.UI.Web.IWebScreen.ScreenActions {
            // Filters ScreenActions to the IScreenAction implementations; any other elements are
            // skipped.
            get { return ScreenActions.OfType<global::BridaNia.Model.UI.Web.IScreenAction>(); }
        }

        global::BridaNia.Model.ISequence<global::BridaNia.Model.UI.Web.Widgets.IWebWidget> global::BridaNia.Model.UI.Web.IWebScreen.Widgets {
            get { return new API.SequenceOfModelObjects<global::BridaNia.Model.UI.Web.Widgets.IWebWidget, WebWidgets.AbstractTopLevelWidget>(() => Widgets, c => c); }
        }

        global::BridaNia.Model.IExtendedProperty global::BridaNia.Model.UI.Web.IWebScreen.CreateExtendedProperty() {
            // Takes no name or key; only the owning screen is passed.
            return new ExtendedProperty(this);
        }
        global::BridaNia.Model.UI.Web.IPreparation global::BridaNia.Model.UI.Web.IWebScreen.CreatePreparation() {
            // Returns a new WebPreparation owned by this screen. The Preparation getter above
            // returns the class's Preparation member.
            return new Flows.WebPreparation(this);
        }
        global::BridaNia.Model.UI.Web.IScreenAction global::BridaNia.Model.UI.Web.IWebScreen.CreateScreenAction(string name, global::BridaNia.Model.IKey key) {
            return new Flows.WebScreenAction(this, ToObjectKey(key), name);
        }
        T global::BridaNia.Model.UI.Web.IWebScreen.CreateWidget<T>(string name, global::BridaNia.Model.IKey key) {
            return API.ModelFactory.Create<T>(this, ToObjectKey(key), name);
        }
        #endregion
        #region IWebScreenSignature

        global::BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance global::BridaNia.Model.UI.Web.IWebScreenSignature.HTTPSecurity {
            get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance)HTTPSecurity; }
        }
        #endregion

        string global::BridaNia.Model.UI.IScreen.StyleSheet {
            // The ?. guards only CssSource. When no CSS source is set, the getter returns null
            // rather than an empty string. The setter goes through SetCorrectCssSource rather than
            // assigning CssSource directly.
            get { return StyleSheet.CssSource?.GetText(); }
            set { StyleSheet.SetCorrectCssSource(value); }
        }

        string global::BridaNia.Model.UI.Web.IWebScreen.JavaScript {
            // Reads and writes the Value of the JavaScript member directly.
            get { return JavaScript.Value; }
            set { JavaScript.Value = value; }
        }

        void global::BridaNia.Model.UI.IScreen.ReplaceEntity(global::BridaNia.Model.Data.IEntitySignature oldEntity, global::BridaNia.Model.Data.IEntitySignature newEntity) {
            // Delegates to ESpaceServicesImplementation.ReplaceEntity with this screen as the
            // scope of the replacement.
            API.V1.ESpaceServicesImplementation.ReplaceEntity(this, oldEntity, newEntity);
        }

#region Auto generated code (DO NOT modify)
        public sealed override AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind {
            // Every WebScreen reports the same Kind.Instance object as its kind.
            get {return Kind.Instance;}
        }

        private void SetDescription(string value, SetReason reason) {
            // Normalizes before comparing, so both the check and the stored value use the
            // normalized string. A write that differs only in what normalization changes records
            // no undo step and raises no update.
            value = global::BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value) {
                EnterWriteLock();
                try {
                    // The undo entry is created before the assignment, while _descriptionGetter
                    // still returns the old value, and it carries both accessors so the change can
                    // be replayed in either direction.
                    Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    // Runs in finally so the write lock is released even if the undo call or
                    // OnPropertyUpdate throws.
                    ExitWriteLock();
                }
            }
        }

        private void SetTitle(Expressions.AbstractExpression value, SetReason reason) {
            // Compares by reference. A new expression object with the same text counts as a change
            // and is recorded for undo.
            if (!ReferenceEquals(_title, value)) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _titleGetter, _titleSetter, TitlePropertyDescriptor.PropertyCSharpType);
                    _title = value;
                    // The field is stored and undo is recorded in every case, but the notification
                    // is raised only when SkipPropertyUpdate returns false for the new value. This
                    // is the only setter here with that condition.
                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(TitlePropertyMetadata);
                    }
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetImage(byte[] value, SetReason reason) {
            // Compares by reference. Changing bytes inside the stored array and assigning the same
            // array again is not seen as a change.
            if (!ReferenceEquals(_image, value)) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetHTTPSecurity(global::BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance value, SetReason reason) {
            // Enum values compare by value, so assigning the current value does nothing.
            if (_httpSecurity != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _httpSecurityGetter, _httpSecuritySetter, HTTPSecurityPropertyDescriptor.PropertyCSharpType);
                    _httpSecurity = value;
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIntegratedAuthentication(global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance value, SetReason reason) {
            if (_integratedAuthentication != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _integratedAuthenticationGetter, _integratedAuthenticationSetter, IntegratedAuthenticationPropertyDescriptor.PropertyCSharpType);
                    _integratedAuthentication = value;
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetCache(int? value, SetReason reason) {
            // Uses lifted comparison on int?. Two nulls are equal, but going from null to 0 (or
            // back) is a change and is recorded.
            if (_cache != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
                    _cache = value;
                    OnPropertyUpdate(CachePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsFrequentDestination(bool value, SetReason reason) {
            // Assigning the current bool value skips the lock, the undo record and the
            // notification.
            if (_isFrequentDestination != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _isFrequentDestinationGetter, _isFrequentDestinationSetter, IsFrequentDestinationPropertyDescriptor.PropertyCSharpType);
                    _isFrequentDestination = value;
                    OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetPublic(bool value, SetReason reason) {
            // Same pattern as the other setters: only a real change takes the lock and is
            // recorded.
            if (_public != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public bool Public {
            get { return _public; }
            // Every public setter passes SetReason.PropertyChanged, so each direct assignment goes
            // through the same change path.
            set { SetPublic(value, SetReason.PropertyChanged); }
        }

        public bool IsFrequentDestination {
            get { return _isFrequentDestination; }
            set { SetIsFrequentDestination(value, SetReason.PropertyChanged); }
        }

        public int? Cache {
            get { return _cache; }
            set { SetCache(value, SetReason.PropertyChanged); }
        }

        public global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IntegratedAuthentication {
            get { return _integratedAuthentication; }
            set { SetIntegratedAuthentication(value, SetReason.PropertyChanged); }
        }

        public global::BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance HTTPSecurity {
            get { return _httpSecurity; }
            set { SetHTTPSecurity(value, SetReason.PropertyChanged); }
        }

        public byte[] Image {
            get { return _image; }
            set { SetImage(value, SetReason.PropertyChanged); }
        }

        public string Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                return
                    properties ?? (properties = base.Properties.Concat(
                    DescriptionPropertyDescriptor,
                    TitlePropertyDescriptor,
                    ImagePropertyDescriptor,
                    HTTPSecurityPropertyDescriptor,
                    IntegratedAuthenticationPropertyDescriptor,
                    CachePropertyDescriptor,
                    IsFrequentDestinationPropertyDescriptor,
                    PublicPropertyDescriptor
                ).ToArray());
            }
        }

        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            // Checks this class's descriptors first, then falls back to the base. A base
            // descriptor with a matching name would be shadowed. String == is an ordinal,
            // case-sensitive comparison.
            if (name == DescriptionPropertyDescriptor.Name) {
                return DescriptionPropertyDescriptor;
            }
            if (name == TitlePropertyDescriptor.Name) {
                return TitlePropertyDescriptor;
            }
            if (name == ImagePropertyDescriptor.Name) {
                return ImagePropertyDescriptor;
            }
            if (name == HTTPSecurityPropertyDescriptor.Name) {
                return HTTPSecurityPropertyDescriptor;
            }
            if (name == IntegratedAuthenticationPropertyDescriptor.Name) {
                return IntegratedAuthenticationPropertyDescriptor;
            }
            if (name == CachePropertyDescriptor.Name) {
                return CachePropertyDescriptor;
            }
            if (name == IsFrequentDestinationPropertyDescriptor.Name) {
                return IsFrequentDestinationPropertyDescriptor;
            }
            if (name == PublicPropertyDescriptor.Name) {
                return PublicPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(global::System.Action<Verify.VerifyMessage> addMessage) {
            // Runs the base checks first, then the three checks for this class: Description at
            // most 2000 characters, Title's own validation, and Cache with a minimum of 0.
            // Findings are passed to addMessage.
            base.ValidateProperties(addMessage);
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            TitlePropertyDescriptor.Validate(this, addMessage);
            CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }
        #endregion


        #region IObjectWithExtendedProperties
        System.Collections.Generic.IEnumerable<AbstractExtendedProperty> ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties {
            // Cast throws InvalidCastException if any element is not an AbstractExtendedProperty,
            // whereas the OfType filters above skip such elements.
            get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata {
            // Returns the metadata of ScreenExtendedProperties, the same collection that backs
            // IWebScreen.ExtendedProperties.
            get { return ScreenExtendedPropertiesCollectionMetadata; }
        }
        #endregion

        global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor {
            // Exposes the same descriptor that Properties lists and GetPropertyByName returns for
            // Image, which backs Icon.
            get { return ImagePropertyDescriptor; }
        }
#endregion
    }

#region Auto-generated section (nested, DO NOT modify)
}
#endregion
}
