#nullable enable
#pragma warning disable 1591
#pragma warning disable 693

namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    
    using System.Drawing;
    
    using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using IFlowNode = BridaNia.Model.IFlowNode;
    using IFlowNodeSignature = BridaNia.Model.IFlowNodeSignature;
    using IObjectSignature = BridaNia.Model.IObjectSignature;
    using IObject = BridaNia.Model.IObject;
    using IUIFlowNode = BridaNia.Model.UI.IUIFlowNode;
    using IUIFlowNodeSignature = BridaNia.Model.UI.IUIFlowNodeSignature;
    using IScreen = BridaNia.Model.UI.IScreen;
    using IScreenSignature = BridaNia.Model.UI.IScreenSignature;
    using IShareable = BridaNia.Model.IShareable;
    using IWebFlowNode = BridaNia.Model.UI.Web.IWebFlowNode;
    using IWebFlowNodeSignature = BridaNia.Model.UI.Web.IWebFlowNodeSignature;
    using IWebScreen = BridaNia.Model.UI.Web.IWebScreen;
    using IWebScreenSignature = BridaNia.Model.UI.Web.IWebScreenSignature;
    using HTTPSecurityWithCertificatesAndInheritance = BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance;
    using BooleanWithInheritance = BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance;
    
    public static partial class Nodes {
        public sealed partial class WebScreen : Nodes.AbstractWebInteractiveContentNode, IFlowNode, IFlowNodeSignature, IObjectSignature, IObject, IUIFlowNode, IUIFlowNodeSignature, IScreen, IScreenSignature, BridaNia.Model.IShareable<IScreen, IScreenSignature>, IShareable, IWebFlowNode, IWebFlowNodeSignature, IWebScreen, IWebScreenSignature, BridaNia.Model.IShareable<IWebScreen, IWebScreenSignature>, ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.PluginAPI.Model.UI.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning, ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>, ServiceStudio.Model.Interfaces.IParent<Permission> {
            public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<WebScreen> DescriptionPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<WebScreen> TitlePropertyDescriptor;
            public static readonly PropertyDescriptors.IconPropertyDescriptor<WebScreen> ImagePropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<WebScreen, HTTPSecurityWithCertificatesAndInheritance> HTTPSecurityPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<WebScreen, BooleanWithInheritance> IntegratedAuthenticationPropertyDescriptor;
            public static readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<WebScreen> CachePropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<WebScreen> IsFrequentDestinationPropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<WebScreen> PublicPropertyDescriptor;
            void ServiceStudio.Model.Interfaces.IParent<Permission>.AddChild(Permission child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Permissions = Collections.Initialize(collection: Permissions, owner: this, collectionMetadata: PermissionsCollectionMetadata);
                    DebugExtensions.AndCheckResult(Permissions.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(metadata: PermissionsCollectionMetadata, reason: UpdateReason.ChildCreated, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
            }
            void ServiceStudio.Model.Interfaces.IParent<Permission>.RemoveChild(Permission child) {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                    DebugExtensions.AndCheckResult(Permissions.Remove(child));
                });
                OnCollectionUpdate(metadata: PermissionsCollectionMetadata, reason: UpdateReason.ChildDeleted, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                OnAfterChildRemoved(child, indexInParent);
            }
            void ServiceStudio.Model.Interfaces.IParent<Permission>.OnChildUpdate(Permission child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(metadata: PermissionsCollectionMetadata, reason: UpdateReason.ChildUpdated, originalChangeMetadata: originalChangeMetadata, originalChangeMetadataOwner: originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Permission>.GetChildCollectionMetadata(Permission child) {
                return PermissionsCollectionMetadata;
            }
            ISSCollection<Permission> ServiceStudio.Model.Interfaces.IParent<Permission>.GetChildCollection(Permission child) {
                return Permissions;
            }
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ScreenExtendedProperties = Collections.Initialize(collection: ScreenExtendedProperties, owner: this, collectionMetadata: ScreenExtendedPropertiesCollectionMetadata);
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                    { _screenExtendedPropertiesIsLoaded = true; }
                    DebugExtensions.AndCheckResult(ScreenExtendedProperties.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(metadata: ScreenExtendedPropertiesCollectionMetadata, reason: UpdateReason.ChildCreated, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
            }
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
                int indexInParent = DebugExtensions.AndCheckResult(ScreenExtendedProperties.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                    ScreenExtendedProperties.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(metadata: ScreenExtendedPropertiesCollectionMetadata, reason: UpdateReason.ChildDeleted, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                OnAfterChildRemoved(child, indexInParent);
            }
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(metadata: ScreenExtendedPropertiesCollectionMetadata, reason: UpdateReason.ChildUpdated, originalChangeMetadata: originalChangeMetadata, originalChangeMetadataOwner: originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
                return ScreenExtendedPropertiesCollectionMetadata;
            }
            ISSCollection<ExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
                return ScreenExtendedProperties;
            }
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == AbstractObjectKind<Permission.Kind>.Instance)
                    return PermissionsCollectionMetadata;
                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
                    return ScreenExtendedPropertiesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            public ServiceStudio.Expressions.AbstractExpression Title {
                get {
                    return _title;
                }
            }
            public void SetTitle(string value) {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TitlePropertyDescriptor, value);
            }
            public sealed override IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return TitleCollectionMetadata; 
                }
            }
            
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if (expressionIndex == TitlePropertyDescriptor.CollectionIndex) {
                    return Title;
                }
                return base.GetExpression(expressionIndex);
            }
            
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor) {
                    DebugExtensions.MustNotBeSet(Title);
                    SetTitle(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else {
                    base.AddExpression(child);
                }
            }
            
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor) {
                    DebugExtensions.MustBeSet(Title);
                    SetTitle((ServiceStudio.Expressions.AbstractExpression?)null, SetReason.PropertyChanged);
                }
                else {
                    base.RemoveExpression(child);
                }
            }
            
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor) {
                    return TitleCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }
            
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
                if (exprProperty.AsPropertyDescriptor == TitlePropertyDescriptor) {
                    return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
                }
                else {
                    return base.GetRequiredExpressionTypes(exprProperty);
                }
            }
            
            public BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IntegratedAuthenticationDefaultValue {
                get {
                    return BooleanWithInheritance.Inherited;
                }
            }
            public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance HTTPSecurityDefaultValue {
                get {
                    return HTTPSecurityWithCertificatesAndInheritance.Inherited;
                }
            }
            
            
            private static Func<Nodes.WebScreen, string> _descriptionGetter = ((Nodes.WebScreen obj) => obj._description);
            
            private static Action<Nodes.WebScreen, string> _descriptionSetter = ((Nodes.WebScreen obj, string val) =>
                {
                    obj._description = val;
                });
            
            private static Func<Nodes.WebScreen, byte[]> _imageGetter = ((Nodes.WebScreen obj) => obj._image);
            
            private static Action<Nodes.WebScreen, byte[]> _imageSetter = ((Nodes.WebScreen obj, byte[] val) =>
                {
                    obj._image = val;
                });
            
            private static Func<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance> _httpSecurityGetter = ((Nodes.WebScreen obj) => obj._httpSecurity);
            
            private static Action<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance> _httpSecuritySetter = ((Nodes.WebScreen obj, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance val) =>
                {
                    obj._httpSecurity = val;
                });
            
            private static Func<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance> _integratedAuthenticationGetter = ((Nodes.WebScreen obj) => obj._integratedAuthentication);
            
            private static Action<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance> _integratedAuthenticationSetter = ((Nodes.WebScreen obj, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance val) =>
                {
                    obj._integratedAuthentication = val;
                });
            
            private static Func<Nodes.WebScreen, int?> _cacheGetter = ((Nodes.WebScreen obj) => obj._cache);
            
            private static Action<Nodes.WebScreen, int?> _cacheSetter = ((Nodes.WebScreen obj, int? val) =>
                {
                    obj._cache = val;
                });
            
            private static Func<Nodes.WebScreen, bool> _isFrequentDestinationGetter = ((Nodes.WebScreen obj) => obj._isFrequentDestination);
            
            private static Action<Nodes.WebScreen, bool> _isFrequentDestinationSetter = ((Nodes.WebScreen obj, bool val) =>
                {
                    obj._isFrequentDestination = val;
                });
            
            private static Func<Nodes.WebScreen, bool> _publicGetter = ((Nodes.WebScreen obj) => obj._public);
            
            private static Action<Nodes.WebScreen, bool> _publicSetter = ((Nodes.WebScreen obj, bool val) =>
                {
                    obj._public = val;
                });
            
            
            private static Func<Nodes.WebScreen, ISSCollection<ServiceStudio.Model.Permission>> _permissionsGetter = ((Nodes.WebScreen obj) => obj._permissions);
            
            private static Action<Nodes.WebScreen, ISSCollection<ServiceStudio.Model.Permission>> _permissionsSetter = ((Nodes.WebScreen obj, ISSCollection<ServiceStudio.Model.Permission> val) =>
                {
                    obj._permissions = val;
                });
            
            private static Func<Nodes.WebScreen, ISSSequence<ServiceStudio.Model.ExtendedProperty>> _screenExtendedPropertiesGetter = ((Nodes.WebScreen obj) => obj._screenExtendedProperties);
            
            private static Action<Nodes.WebScreen, ISSSequence<ServiceStudio.Model.ExtendedProperty>> _screenExtendedPropertiesSetter = ((Nodes.WebScreen obj, ISSSequence<ServiceStudio.Model.ExtendedProperty> val) =>
                {
                    obj._screenExtendedProperties = val;
                });
            
            private static Func<Nodes.WebScreen, ServiceStudio.Expressions.AbstractExpression> _titleGetter = ((Nodes.WebScreen obj) => obj._title);
            
            private static Action<Nodes.WebScreen, ServiceStudio.Expressions.AbstractExpression> _titleSetter = ((Nodes.WebScreen obj, ServiceStudio.Expressions.AbstractExpression val) =>
                {
                    obj._title = val;
                });
            public static CollectionMetadata PermissionsCollectionMetadata {
                get; private set;
            }
            
            public static CollectionMetadata ScreenExtendedPropertiesCollectionMetadata {
                get; private set;
            }
            
            public static CollectionMetadata TitleCollectionMetadata {
                get; private set;
            }
            
            public static PropertyMetadata DescriptionPropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata TitlePropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata ImagePropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata HTTPSecurityPropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata IntegratedAuthenticationPropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata CachePropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata IsFrequentDestinationPropertyMetadata {
                get; private set;
            }
            
            public static PropertyMetadata PublicPropertyMetadata {
                get; private set;
            }
            
            static WebScreen() {
                PermissionsCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Permissions, 
                    "Permissions", 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null, 
                    "All", 
                    false, 
                    typeof(ServiceStudio.Model.Permission.Kind), 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false
                ); 
                ScreenExtendedPropertiesCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.ScreenExtendedProperties, 
                    "ExtendedProperties", 
                    false, 
                    true, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null, 
                    "All", 
                    false, 
                    typeof(ServiceStudio.Model.ExtendedProperty.Kind), 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false
                ); 
                TitleCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Title, 
                    "Title", 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    null, 
                    null, 
                    false, 
                    typeof(ServiceStudio.Expressions.AbstractExpressionKind), 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false
                ); 
                DescriptionPropertyMetadata = new PropertyMetadata(
                    "Description", 
                    "Description", 
                    true, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                TitlePropertyMetadata = new PropertyMetadata(
                    "Title", 
                    "Title", 
                    false, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                ImagePropertyMetadata = new PropertyMetadata(
                    "Image", 
                    "", 
                    false, 
                    String.Empty, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    null
                ); 
                HTTPSecurityPropertyMetadata = new PropertyMetadata(
                    "HTTPSecurity", 
                    "HTTPSecurity", 
                    true, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                IntegratedAuthenticationPropertyMetadata = new PropertyMetadata(
                    "IntegratedAuthentication", 
                    "IntegratedAuthentication", 
                    true, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                CachePropertyMetadata = new PropertyMetadata(
                    "Cache", 
                    "CacheInMinutes", 
                    true, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                IsFrequentDestinationPropertyMetadata = new PropertyMetadata(
                    "IsFrequentDestination", 
                    "IsFrequentDestination", 
                    false, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                PublicPropertyMetadata = new PropertyMetadata(
                    "Public", 
                    "Public", 
                    true, 
                    String.Empty, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    true, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    false, 
                    null
                ); 
                DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Description), "Description", "Description", null, null, false, false, false, true, true, true, false, (obj) => null, null), (o) => DescriptionPropertyMetadata, (obj) => obj.Description, (obj, val) => obj.Description = val);
                TitlePropertyDescriptor = new global::ServiceStudio.Model.ExpressionPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Expression), "Title", "Title", null, null, false, false, false, true, true, true, false, (obj) => null, null), (o) => TitlePropertyMetadata, (obj) => obj.Title, null, null, CollectionIndex.Title, TitlePropertyMetadata, true);
                ImagePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Icon), "Image", "Icon", null, null, false, false, false, true, false, false, false, (obj) => null, null), (o) => ImagePropertyMetadata, (obj) => obj.Image, (obj, val) => obj.Image = val, "Default Icon", "Custom Icon");
                HTTPSecurityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.HTTPSecurityWithCertificatesAndInheritance), "HTTPSecurity", "HTTP Security", null, "Advanced", false, false, false, true, true, false, false, (obj) => ((Nodes.WebScreen)obj).HTTPSecurityDefaultValue, null), (o) => HTTPSecurityPropertyMetadata, (obj) => obj.HTTPSecurity, (obj, val) => obj.HTTPSecurity = val);
                IntegratedAuthenticationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Nodes.WebScreen, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.BooleanWithInheritance), "IntegratedAuthentication", "Integrated Authentication", null, "Advanced", false, false, false, true, true, false, false, (obj) => ((Nodes.WebScreen)obj).IntegratedAuthenticationDefaultValue, null), (o) => IntegratedAuthenticationPropertyMetadata, (obj) => obj.IntegratedAuthentication, (obj, val) => obj.IntegratedAuthentication = val);
                CachePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Integer), "Cache", "Cache in Minutes", null, "Advanced", false, false, false, true, true, true, false, (obj) => null, null), (o) => CachePropertyMetadata, (obj) => obj.Cache, (obj, val) => obj.Cache = val);
                IsFrequentDestinationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Boolean), "IsFrequentDestination", "Is Frequent Destination", null, "Advanced", false, false, false, true, true, false, false, (obj) => false, null), (o) => IsFrequentDestinationPropertyMetadata, (obj) => obj.IsFrequentDestination, (obj, val) => obj.IsFrequentDestination = val);
                PublicPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType.Boolean), "Public", "Public", null, null, false, false, false, true, true, false, false, (obj) => false, null), (o) => PublicPropertyMetadata, (obj) => obj.Public, (obj, val) => obj.Public = val);
            }
            
            private void InitializeDefaultValues() {
                if (HTTPSecurity == HTTPSecurityWithCertificatesAndInheritance.Inherited) {
                    HTTPSecurity = HTTPSecurityDefaultValue;
                }
                if (IntegratedAuthentication == BooleanWithInheritance.Inherited) {
                    IntegratedAuthentication = IntegratedAuthenticationDefaultValue;
                }
            }
            
            /// <summary>Instantiates a <see cref="Nodes.WebScreen"/></summary>
            /// <param name="parent">The <see cref="AbstractEntity"/> that will be the parent of this instance.</param>
            /// <param name="name">The name of the new element.</param>
            public WebScreen(AbstractEntity parent, string name) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)), name) {
            }
            
            /// <summary>Instantiates a <see cref="Nodes.WebScreen"/></summary>
            /// <param name="parent">The <see cref="AbstractFlow"/> that will be the parent of this instance.</param>
            /// <param name="name">The name of the new element.</param>
            public WebScreen(AbstractFlow parent, string name) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)), name) {
            }
            
            /// <summary>Instantiates a <see cref="Nodes.WebScreen"/></summary>
            /// <param name="parent">The <see cref="NRNodes.AbstractWebInteractiveContentNode"/> that will be the parent of this instance.</param>
            /// <param name="name">The name of the new element.</param>
            public WebScreen(NRNodes.AbstractWebInteractiveContentNode parent, string name) : 
                    this(((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)(parent)), name) {
            }
            
            /// <summary>Instantiates a <see cref="Nodes.WebScreen"/></summary>
            /// <param name="parent">The <see cref="ServiceStudio.Model.Interfaces.IParent{AbstractNode}"/> that will be the parent of this instance.</param>
            /// <param name="name">The name of the new element.</param>
            public WebScreen(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : 
                    base(parent, name) {
                _permissions = Collections.EmptyCollection<ServiceStudio.Model.Permission>();
                _screenExtendedProperties = Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    
					OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
          

			private void ExtraOnAfterInit() {
                
                var webTheme = ((ServiceStudio.Model.Interfaces.IWidgetOwner)this).GetThemeBeingUsed();
                
                var webLayout = webTheme?.GetLayout() as ServiceStudio.Model.Interfaces.IServerWebBlock;
                if (webLayout != null)
                {
                    var block = new WebWidgets.WebBlockInstance(this, null);
                    block.SourceWebBlock = webLayout;
                }
                
                FillLayoutPlaceholders();
            }
            
            public override void OnAfterInit() {
            	base.OnAfterInit();
                this.SetAllDefaultPermissions();
                ExtraOnAfterInit();
            }
            
            private WebScreen(BridaNia.ObjectKeys.ObjectKey key) : 
                    base(key) {
                _permissions = Collections.EmptyCollection<ServiceStudio.Model.Permission>();
                _screenExtendedProperties = Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();
            }
        }
    }
}
