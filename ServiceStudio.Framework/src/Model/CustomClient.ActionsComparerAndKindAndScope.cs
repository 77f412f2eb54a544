/*
 * Supplies the ordering, kind metadata and scope classes for CustomClient objects. ActionsComparer
 * sorts custom objects by the tree order index their descriptors give them. Kind controls where a
 * client appears in the eSpace tree, how it is named, created and shown, and whether it may be
 * imported. For nearly every decision it asks the object's CustomObjectDescriptor first and falls
 * back to the base kind when there is no descriptor or it gives an empty answer. The scope cache
 * and scope entry classes only tie inherited scope behaviour to the owning client.
 */
#pragma warning disable RCS1085, RCS1192
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    partial class CustomClient
    {
        public sealed partial class ActionsComparer : System.Collections.Generic.IComparer<AbstractObject>
        {
            /// <summary>
            /// One shared comparer serves every sort, since Compare keeps no state between calls.
            /// </summary>
            public static readonly ActionsComparer Instance = new ActionsComparer();

            /// <summary>
            /// Both arguments are cast directly to ICustomObject, so passing an object that is not
            /// a custom object throws InvalidCastException. For example, tree order indices 2 and 5
            /// give a negative result, so the left object sorts first.
            /// </summary>
            public int Compare(AbstractObject left, AbstractObject right)
            {
                ICustomObject leftExtensionnPoint = (ICustomObject)left;
                ICustomObject rightExtensionnPoint = (ICustomObject)right;

                CustomObjectDescriptor leftDescriptor = leftExtensionnPoint.GetCustomObjectDescriptor();
                CustomObjectDescriptor rightDescriptor = rightExtensionnPoint.GetCustomObjectDescriptor();

                // If either object has no descriptor, the two objects compare as equal, so the
                // order of such objects comes only from the sort itself. Each index is read from
                // that object's own descriptor.
                if (leftDescriptor != null && rightDescriptor != null)
                {
                    return leftDescriptor.GetTreeOrderIndex(leftExtensionnPoint)
                            .CompareTo(rightDescriptor.GetTreeOrderIndex(rightExtensionnPoint));
                }

                return 0;
            }
        }

        new public partial class Kind : AbstractObjectKind<CustomClient.Kind>, ICustomObjectKind
        {
            /// <summary>
            /// Every Kind constructed, including subclasses, registers itself with
            /// CustomObjectExtensions as a side effect of construction.
            /// </summary>
            public Kind()
            {
                CustomObjectExtensions.RegisterKind(this);
            }

            /// <summary>
            /// This class returns null, so MostGeneralCustomObjectKind returns this kind unchanged
            /// unless a subclass supplies a descriptor.
            /// </summary>
            public virtual CustomObjectDescriptor Descriptor { get { return null; } }

            public sealed override string TagName
            {
                // The tag combines "CustomClient" with ConcreteClassTagName, which is null in this
                // class and may be overridden by subclasses.
                get { return "CustomClient".FormatTagName(ConcreteClassTagName); }
            }

            public virtual Type ConcreteInterfaceType
            {
                get { return null; }
            }

            protected virtual string ConcreteClassTagName
            {
                get { return null; }
            }
            public bool IsReferenceObjectKind
            {
                get { return false; }
            }

            /// <summary>
            /// When a descriptor exists, the descriptor's object type is mapped to its plain kind,
            /// or to its reference kind if IsReferenceObjectKind is true. In this class
            /// IsReferenceObjectKind is always false, so the plain kind is used.
            /// </summary>
            public ICustomObjectKind MostGeneralCustomObjectKind
            {
                get
                {
                    ICustomObjectKind kind = this;
                    if (kind != null && kind.Descriptor != null)
                    {
                        return kind.IsReferenceObjectKind
                                ? (ICustomObjectKind)kind.Descriptor.GetObjectType().ToReferenceObjectKind()
                                : (ICustomObjectKind)kind.Descriptor.GetObjectType().ToObjectKind();
                    }
                    return this;
                }
            }

            public virtual AbstractObjectKind ReferenceObjectKind
            {
                get { return null; }
            }

            public override string DisplayName
            {
                get { return "Client"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            /// <summary>
            /// The icon is loaded once and shared by every Kind instance.
            /// </summary>
            static readonly Icon _icon = "ServiceStudio.Framework/Images/WebReference.ico".ToIcon();
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loading from storage and creating on merge both build a client from the key alone,
            /// with null as the second argument.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new CustomClient(key, null);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new CustomClient(key, null);
            }

            protected override string ESpaceTreeFolder { get { return "Integrations"; } }

            /// <summary>
            /// The safe cast means a non-custom object, or one whose descriptor is missing or is
            /// not a top-level integration descriptor, falls back to the base folder.
            /// </summary>
            public override string GetESpaceTreeFolderForObject(AbstractObject obj)
            {
                ICustomObject co = obj as ICustomObject;
                return co?.GetCustomObjectDescriptor() is ITopLevelIntegrationDescriptor topLevelIntegrationDescriptor
                    ? topLevelIntegrationDescriptor.GetParentFolder()
                    : base.GetESpaceTreeFolderForObject(obj);
            }

            public override string ESpaceTreeTab => "Logic";

            /// <summary>
            /// The descriptor's tab is used when present; a null descriptor or a null tab gives
            /// "Logic". An empty string tab is returned as is, and a non-custom object makes the
            /// cast throw.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ((ICustomObject)obj).GetCustomObjectDescriptor() != null ? ((ICustomObject)obj).GetCustomObjectDescriptor().GetESpaceTab() ?? ESpaceTreeTab : ESpaceTreeTab;
            }

            /// <summary>
            /// A client may only sit directly under the eSpace, and only if the base rules also
            /// allow it.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == ESpace.Kind.Instance;
            }

            /// <summary>
            /// The base data is set first, and then the custom object adds its own through the same
            /// setter.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <summary>
            /// An empty name is replaced by the descriptor's default name plus "1", so a default of
            /// "Service" gives "Service1". If that default is also empty, the name stays empty. The
            /// descriptor must not be null.
            /// </summary>
            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (StringUtils.IsEmpty(name))
                {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!StringUtils.IsEmpty(name))
                    {
                        name += "1";
                    }
                }
                ICustomObjectKind customObjectKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
                // Only the base Kind builds a CustomClient directly. Any other kind mapped from
                // the descriptor creates its own object type.
                if (customObjectKind == Instance)
                {
                    return new CustomClient(parent, null, name, customObjectDescriptor);
                }
                return customObjectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
            }

            /// <summary>
            /// Only clients whose descriptor exists and allows copy-paste can be the root of an
            /// import.
            /// </summary>
            public override bool CanBeRootOfImport(AbstractObject self)
            {
                CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste())
                {
                    return false;
                }

                return base.CanBeRootOfImport(self);
            }

            /// <summary>
            /// Children that carry no "CustomObject" additional data are allowed once the base
            /// check passes. Otherwise, the child's descriptor must be non-null and must have this
            /// client's descriptor as its parent, so an action from another client type is
            /// rejected.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                {
                    return false;
                }

                // The hard cast throws if something other than CustomObjectAdditionalData is
                // stored under "CustomObject".
                CustomObjectAdditionalData additionalData = (CustomObjectAdditionalData)childAdditionalDataGetter.Invoke("CustomObject");
                if (additionalData != null)
                {
                    CustomObjectDescriptor customObjectDescriptor = additionalData.CustomObjectDescriptor;
                    if (customObjectDescriptor == null || customObjectDescriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor())
                    {
                        return false;
                    }
                }

                return true;
            }

            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
            {
                get { return this; }
            }

            /// <summary>
            /// A null descriptor, or a descriptor that returns null or "", leaves the name empty
            /// and leads to the base default name.
            /// </summary>
            public override string GetDefaultName(AbstractObject obj)
            {
                var name = default(string);
                CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
                if (customObjectDescriptor != null)
                {
                    name = customObjectDescriptor.GetDefaultName();
                }

                // If the descriptor does not provide a default name, then we fallback to the default behavior
                if (StringUtils.IsEmpty(name))
                {
                    name = base.GetDefaultName(obj);
                }
                return name;
            }

            /// <summary>
            /// The descriptor receives the object itself, so it can compute a display name for each
            /// instance.
            /// </summary>
            public override string GetDisplayName(AbstractObject obj)
            {
                var name = default(string);
                ICustomObject o = (ICustomObject)obj;
                CustomObjectDescriptor customObjectDescriptor = o.GetCustomObjectDescriptor();
                if (customObjectDescriptor != null)
                {
                    name = customObjectDescriptor.GetDisplayName(o);
                }

                // If the descriptor does not provide a display name, then we fallback to the default behavior
                if (StringUtils.IsEmpty(name))
                {
                    name = base.GetDisplayName(obj);
                }
                return name;
            }

            public override bool IsShownInESpaceTree { get { return true; } }
            public override bool IsCompilationUnit { get { return true; } }
            public override string DefaultName { get { return "Client"; } }
            public override bool IsLicensedFeature { get { return true; } }
            public override string DocName { get { return "CustomClient"; } }
            public override bool DocSummary { get { return true; } }
            public override bool IsESpaceTreeGroupOwner { get { return true; } }

            /// <summary>
            /// Clients are classified as the CustomAction software unit class.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.CustomAction; } }

            /// <summary>
            /// Clients expose no runtime properties; the sequence is always empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Exactly seven child collections are yielded in a fixed order: properties, actions,
            /// callback flows, structures, entities, extended properties, then metadata.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return CustomActionsCollectionMetadata;
                    yield return CustomCallbackFlowsCollectionMetadata;
                    yield return CustomStructuresCollectionMetadata;
                    yield return CustomEntitiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// The iterator ends at once, so no concrete conversions are ever offered.
            /// </summary>
            public IEnumerable<IKindConversion> ConcreteConversions
            {
                get { yield break; }
            }
        } // Kind


        #region CustomClientScopeCache
        /// <summary>
        /// The cache adds no entries of its own beyond the inherited ones. Owner only recasts the
        /// stored owner to CustomClient.
        /// </summary>
        class CustomClientScopeCache : Scope.AbstractObjectScopeCache
        {
            new private CustomClient Owner { get { return (CustomClient)owner; } }

            public CustomClientScopeCache(CustomClient owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                /* Inherited */
                base.AddEntries();
            }
        } // CustomClientScopeCache

        /// <summary>
        /// The entry adds nothing to the base scope entry beyond the typed Owner, which casts
        /// OwnerObject to CustomClient.
        /// </summary>
        private class CustomClientScopeEntry : Scope.AbstractObjectScopeEntry
        {
            new private CustomClient Owner { get { return (CustomClient)OwnerObject; } }

            public CustomClientScopeEntry(Scope.ScopeEntry parent, AbstractObject context, CustomClient owner) : base(parent, context, owner) { }
        } // CustomClientScopeEntry
        #endregion
    }
}
