/*
 * Describes how the model treats CustomService objects: the Kind class supplies the icon, tag
 * name, tree folder and tab, naming, import and creation rules, and the lists of properties and
 * child collections, while two small nested classes give the service a scope cache and scope
 * entry. Many Kind methods first ask the object's CustomObjectDescriptor and use the base class
 * result only when there is no descriptor or it gives no answer. CreateInstanceInParent resolves
 * the kind from the descriptor, so a kind that extends CustomService builds its own objects. The
 * scope classes add no entries of their own.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using plugin = ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.Model
{
    /// <summary>
    /// CustomService element
    /// 
    /// </summary>
    public partial class CustomService : AbstractObject,
        BridaNia.Model.Logic.Integrations.IIntegration,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Logic.Integrations.IService,
        ServiceStudio.PluginAPI.Model.Integration.ICustomService,
        ServiceStudio.PluginAPI.Model.ICustomObject,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.PluginAPI.Model.IModelObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.Model.Interfaces.ICustomObject,
        ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithModelFolder,
        ServiceStudio.Model.Interfaces.IReferer
    {
        public partial class Kind : AbstractObjectKind<CustomService.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
        {
            /// <summary>
            /// Loaded once by the static constructor and shared by every Kind instance; the Icon
            /// property returns it.
            /// </summary>
            private static readonly Icon _icon;

            static Kind()
            {
                _icon = "ServiceStudio.Framework/Images/WebService.ico".ToIcon();
            }

            public Kind() : base()
            {
                // Every Kind built through this constructor is handed to
                // CustomObjectExtensions.RegisterKind, including derived kinds whose constructors
                // chain here.
                CustomObjectExtensions.RegisterKind(this);
            }

            #region ICustomObjectKind members

            /// <summary>
            /// Null in this class, so MostGeneralCustomObjectKind returns this kind itself unless a
            /// derived kind overrides Descriptor.
            /// </summary>
            public virtual plugin.Descriptors.CustomObjectDescriptor Descriptor
            {
                get { return null; }
            }

            /// <summary>
            /// Sealed, so derived kinds can change the tag only through ConcreteClassTagName, which
            /// FormatTagName combines with the fixed "CustomService" prefix.
            /// </summary>
            public sealed override string TagName
            {
                get
                {
                    return "CustomService".FormatTagName(ConcreteClassTagName);
                }
            }

            public virtual System.Type ConcreteInterfaceType
            {
                get { return null; }
            }

            protected virtual string ConcreteClassTagName
            {
                get { return null; }
            }

            /// <summary>
            /// Not virtual and always false, so MostGeneralCustomObjectKind on this class never
            /// takes its ToReferenceObjectKind branch.
            /// </summary>
            public bool IsReferenceObjectKind
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Finds the top most descriptor that is associated with this object kind
            /// and returns the respective object kind.
            /// 
            /// For example:
            /// 
            /// Runtime Descriptor -> Runtime Object Kind
            ///             |
            ///            \|/
            ///  Runtime Reference Descriptor  ->  Runtime Reference Object Kind (Final returned value, as we are going down the descriptors chain)
            /// </summary>
            public ICustomObjectKind MostGeneralCustomObjectKind
            {
                get
                {
                    ICustomObjectKind kind = this;
                    if (kind != null && kind.Descriptor != null)
                    {
                        // With IsReferenceObjectKind false, this resolves the descriptor's object
                        // type through ToObjectKind; a kind that does not implement
                        // ICustomObjectKind makes the cast throw InvalidCastException.
                        return (ICustomObjectKind)(IsReferenceObjectKind ?
                            kind.Descriptor.GetObjectType().ToReferenceObjectKind() :
                            kind.Descriptor.GetObjectType().ToObjectKind());
                    }
                    return this;
                }
            }


            /// <summary>
            /// Gets the AbstractObjectKind which is obtained from the CustomObjectDescriptor
            /// GetObjectType method.
            /// </summary>
            public virtual AbstractObjectKind ReferenceObjectKind
            {
                // Null here; only derived kinds that override this supply a reference kind.
                get
                {
                    return null;
                }
            }

            #endregion

            public override string DisplayName
            {
                get { return "Service"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }


            /// <summary>
            /// Loading and merging both build the object from its key alone, with no descriptor,
            /// unlike CreateInstanceInParent.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new CustomService(key, null);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new CustomService(key, null);
            }

            /// <summary>
            /// Default folder, used through the base call in GetESpaceTreeFolderForObject when the
            /// object's descriptor does not pick a folder.
            /// </summary>
            protected override string ESpaceTreeFolder
            {
                get { return "Integrations"; }
            }

            public override string GetESpaceTreeFolderForObject(AbstractObject obj)
            {
                // The as-cast and ?. let non-custom objects, objects with no descriptor and
                // descriptors that are not ITopLevelIntegrationDescriptor all fall through to the
                // base folder.
                ICustomObject obj2 = obj as ICustomObject;
                if (obj2?.GetCustomObjectDescriptor() is PluginAPI.Descriptors.ITopLevelIntegrationDescriptor topLevelIntegrationDescriptor)
                {
                    return topLevelIntegrationDescriptor.GetParentFolder();
                }
                return base.GetESpaceTreeFolderForObject(obj);
            }

            public override string ESpaceTreeTab
            {
                get { return "Logic"; }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                // Unlike the folder lookup, this casts directly, so an object that is not
                // ICustomObject throws InvalidCastException. A descriptor whose GetESpaceTab
                // returns null also ends in "Logic".
                if (((ICustomObject)obj).GetCustomObjectDescriptor() != null)
                {
                    return ((ICustomObject)obj).GetCustomObjectDescriptor().GetESpaceTab() ?? this.ESpaceTreeTab;
                }
                return ESpaceTreeTab;
            }


            /// <summary>
            /// The base check must pass and the parent must be exactly the ESpace kind singleton,
            /// so a service can only sit directly under an ESpace.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base data is set first, then the object adds its own through
                // additionalDataSetter with the same forReference flag.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // With no name given, the descriptor's default gets "1" appended: a default of
                // "Service" gives "Service1". An empty default is kept as is, without the suffix.
                if (name.IsEmpty())
                {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!name.IsEmpty())
                    {
                        name += "1";
                    }
                }

                // The descriptor decides the concrete kind; if that kind is not an
                // ICustomObjectKind the cast throws.
                ICustomObjectKind customObjectKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
                // Reference comparison with the singleton: only the plain CustomService kind
                // constructs here, and any other kind gets the call passed on.
                if (customObjectKind == CustomService.Kind.Instance)
                {
                    return new CustomService(parent, null, name, customObjectDescriptor);
                }
                else
                {
                    // the object is from a different kind that extends CustomService
                    return customObjectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
                }
            }

            public override bool CanBeRootOfImport(AbstractObject self)
            {
                // An object without a descriptor, or whose descriptor refuses copy and paste,
                // cannot start an import; the base rule is checked only after both pass.
                PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                if (descriptor == null || !descriptor.AllowsCopyPaste())
                {
                    return false;
                }

                return base.CanBeRootOfImport(self);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, System.Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // Any veto from the base rules ends the check before the custom-object data is
                // read.
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                {
                    return false;
                }

                // Reads the child's data stored under the "CustomObject" key; the cast throws if
                // that entry has another type, and a null entry means the child is allowed.
                CustomObjectAdditionalData customObjectAdditionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                if (customObjectAdditionalData != null)
                {
                    PluginAPI.Descriptors.CustomObjectDescriptor embeddedDescriptor = customObjectAdditionalData.CustomObjectDescriptor;
                    PluginAPI.Descriptors.CustomObjectDescriptor parentCustomObjectDescriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                    // The child's embedded descriptor must exist and have this object's descriptor
                    // as its parent. A child made for another service type's descriptor is refused
                    // even though the kinds match.
                    if (embeddedDescriptor == null || embeddedDescriptor.GetParent() != parentCustomObjectDescriptor)
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Explicit interface member, so ICustomObjectKind callers get this kind as an
            /// AbstractObjectKind without a cast.
            /// </summary>
            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
            {
                get { return this; }
            }

            public override string GetDefaultName(AbstractObject obj)
            {
                string defaultName = null;

                // Throws InvalidCastException for objects that are not ICustomObject.
                PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
                if (descriptor != null)
                {
                    defaultName = descriptor.GetDefaultName();
                }

                // Falls back to the base default when there is no descriptor or its default name
                // is empty.
                if (defaultName.IsEmpty())
                {
                    defaultName = base.GetDefaultName(obj);
                }

                return defaultName;
            }

            public override string GetDisplayName(AbstractObject obj)
            {
                string displayName = null;

                // The cast throws for objects that are not ICustomObject; the same object is then
                // passed to the descriptor so it can compute a name per instance.
                ICustomObject ownerCustomObject = (ICustomObject)obj;
                PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ownerCustomObject.GetCustomObjectDescriptor();
                if (descriptor != null)
                {
                    displayName = descriptor.GetDisplayName(ownerCustomObject);
                }

                // A null or empty descriptor answer falls back to the base display name.
                if (displayName.IsEmpty())
                {
                    displayName = base.GetDisplayName(obj);
                }

                return displayName;
            }

            public override bool IsShownInESpaceTree
            {
                get { return true; }
            }
            /// <summary>
            /// This and the following overrides are fixed answers for the kind and do not look at
            /// any object or descriptor.
            /// </summary>
            public override RuntimeKind RuntimeKind
            {
                get { return RuntimeKind.CUSTOM_SERVICE; }
            }
            public override bool IsCompilationUnit
            {
                get { return true; }
            }
            public override string DefaultName
            {
                get { return "Service"; }
            }
            public override bool IsLicensedFeature
            {
                get { return true; }
            }
            public override string DocName
            {
                get { return "CustomService"; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
            public override bool IsESpaceTreeGroupOwner
            {
                get { return true; }
            }
            /// <summary>
            /// Services are classed as WebService software units, matching the WebService icon
            /// loaded above.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebService; }
            }
            public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                // Iterator: each enumeration re-runs it and yields the same ten descriptor and
                // metadata pairs in the same order.
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
            public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                // Services declare no runtime properties; an empty sequence is returned rather
                // than null.
                get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
            }
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
            {
                // Yields the seven child collections in fixed order, again recomputed on each
                // enumeration.
                get
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return CustomActionsCollectionMetadata;
                    yield return CustomActionFlowsCollectionMetadata;
                    yield return CustomCallbackFlowsCollectionMetadata;
                    yield return CustomStructuresCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            public System.Collections.Generic.IEnumerable<IKindConversion> ConcreteConversions
            {
                // yield break makes this an empty sequence, so this kind offers no concrete
                // conversions.
                get { yield break; }
            }
        }

        // Scope cache tied to one service; it adds no entries of its own.
        private class CustomServiceScopeCache : AbstractObjectScopeCache
        {
            private CustomService Owner
            {
                // Casts the base owner field; the constructor only accepts a CustomService, so the
                // cast holds for caches built through it.
                get { return (CustomService)owner; }
            }

            public CustomServiceScopeCache(CustomService owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Only the base entries are added; service-specific entries would go after this
                // call.
                base.AddEntries();
            }
        }

        // Scope entry for a service, linking a parent entry and a context object to the owning
        // CustomService.
        private class CustomServiceScopeEntry : AbstractObjectScopeEntry
        {
            private CustomService Owner
            {
                // Casts OwnerObject back to CustomService; the constructor's owner parameter has
                // that type, so the cast holds for entries built through it.
                get { return (CustomService)OwnerObject; }
            }

            public CustomServiceScopeEntry(Scope.ScopeEntry parent, AbstractObject context, CustomService owner)
                : base(parent, context, owner)
            {
            }
        }
    }
} // namespace ServiceStudio.Model
