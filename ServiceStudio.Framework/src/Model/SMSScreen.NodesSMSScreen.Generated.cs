#pragma warning disable 1591

namespace ServiceStudio.Model
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using C5;
    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using NRNodes = ServiceStudio.Model.Nodes;
    using BridaNia.RuntimeCommon;

    public static partial class Nodes
    {
        public sealed partial class SMSScreen : ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestinationWithUrl, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IParent<Permission>, ServiceStudio.Model.Interfaces.INodeWithPermissions
        {
            /// <summary>
            /// Starts as the shared empty collection, so reading or counting permissions works
            /// before any are added; the constructors in the other partial file assign it again. A
            /// per-node collection only replaces it in InitializeCollectionDuringLoad or AddChild.
            /// </summary>
            private ISSCollection<Permission> _permissions = Collections.EmptyCollection<Permission>();
            /// <summary>
            /// Static accessor delegates, built once in the static constructor, read or write the
            /// backing field of a given instance directly, skipping property setters. The
            /// Permissions setter hands the permissions pair to the undo operation so the previous
            /// reference can be put back.
            /// </summary>
            private static readonly Func<SMSScreen, bool> _isFrequentDestinationGetter;
            private static readonly Func<SMSScreen, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> _deliveryReportGetter;
            private static readonly Func<SMSScreen, BridaNia.Model.Implementation.Enumerations.Priority> _priorityGetter;
            private static readonly Func<SMSScreen, ISSCollection<Permission>> _permissionsGetter;
            private static readonly Action<SMSScreen, bool> _isFrequentDestinationSetter;
            private static readonly Action<SMSScreen, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> _deliveryReportSetter;
            private static readonly Action<SMSScreen, BridaNia.Model.Implementation.Enumerations.Priority> _prioritySetter;
            private static readonly Action<SMSScreen, ISSCollection<Permission>> _permissionsSetter;
            /// <summary>
            /// These metadata objects identify each property and the Permissions collection to the
            /// serializers in the other partial file (ShouldSerialize, ShouldSave, GetEnum) and to
            /// the collection-update notifications below.
            /// </summary>
            public static readonly PropertyMetadata IsFrequentDestinationPropertyMetadata;
            public static readonly PropertyMetadata DeliveryReportPropertyMetadata;
            public static readonly PropertyMetadata PriorityPropertyMetadata;
            public static readonly CollectionMetadata PermissionsCollectionMetadata;
            /// <summary>
            /// Descriptors expose the three properties to property editing; unlike the accessor
            /// delegates above, they get and set through the public properties.
            /// </summary>
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<SMSScreen> IsFrequentDestinationPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<SMSScreen, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance> DeliveryReportPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<SMSScreen, BridaNia.Model.Implementation.Enumerations.Priority> PriorityPropertyDescriptor;
            /// <summary>
            /// Lists the child collections of this node in which an object whose type is exactly
            /// the type argument may be placed directly. The switch compares System.Type values
            /// with ==, so only an exact match with a listed class or interface takes a case; a
            /// subclass of AbstractWidget, for example, does not match the AbstractWidget case. For
            /// IAction the sequence is Preparation then ScreenActions; for a type with no case the
            /// sequence is empty.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The type argument is named Type, which hides System.Type inside this method, so
                // typeof(Type) is the argument's type object. Each case is a var pattern with a
                // when guard, tested in order; because all listed types differ, at most one guard
                // holds, and its block yields its collections and then ends the iterator with
                // yield break.
                switch (typeof (Type))
                {
                    // A variable may go into the local variables or the input parameters, yielded
                    // in that order.
                    case var case159 when case159 == typeof (AbstractVariable):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case160 when case160 == typeof (AbstractWidget):
                    {
                        // AbstractWidget and every widget interface below map to the single
                        // Widgets collection.
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case161 when case161 == typeof (ServiceStudio.Model.Flows.AbstractPreparationFlow):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                        yield break;
                    }
                    
                    case var case162 when case162 == typeof (ServiceStudio.Model.Flows.AbstractScreenActionFlow):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    // IAction spans both flow collections, with Preparation yielded before
                    // ScreenActions.
                    case var case163 when case163 == typeof (ServiceStudio.Model.Interfaces.IAction):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case164 when case164 == typeof (ServiceStudio.Model.Interfaces.ICompositeWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    // Destinations, download targets, input-parameter providers and SMS
                    // destinations all map to ScreenActions only.
                    case var case165 when case165 == typeof (ServiceStudio.Model.Interfaces.IDestination):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case166 when case166 == typeof (ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case167 when case167 == typeof (ServiceStudio.Model.Interfaces.IHtmlElementWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case168 when case168 == typeof (ServiceStudio.Model.Interfaces.IIfWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case169 when case169 == typeof (ServiceStudio.Model.Interfaces.IInlineExpressionWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case172 when case172 == typeof (ServiceStudio.Model.Interfaces.IInputOrOutputParameter):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case173 when case173 == typeof (ServiceStudio.Model.Interfaces.IInputParameter):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    // Input-parameter consumers and objects with a destination property map to
                    // SMSPatterns only.
                    case var case174 when case174 == typeof (ServiceStudio.Model.Interfaces.IInputParametersConsumer):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case175 when case175 == typeof (ServiceStudio.Model.Interfaces.IInputParametersProvider):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    // Intermediate objects may sit in the Metadata, SMSPatterns or Permissions
                    // collections; this and the IObjectWithMetadata case are the only ones that
                    // yield this class's own Permissions metadata.
                    case var case176 when case176 == typeof (ServiceStudio.Model.Interfaces.IIntermediateObject):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.MetadataCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case177 when case177 == typeof (ServiceStudio.Model.Interfaces.IObjectWithChangeTracking):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case178 when case178 == typeof (ServiceStudio.Model.Interfaces.IObjectWithDefaultValue):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case179 when case179 == typeof (ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield break;
                    }
                    
                    // The widest case: eight collections, from Links to Permissions, which is
                    // every entry of ChildCollections except TextResources and Metadata.
                    case var case180 when case180 == typeof (ServiceStudio.Model.Interfaces.IObjectWithMetadata):
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case181 when case181 == typeof (ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case182 when case182 == typeof (ServiceStudio.Model.Interfaces.IObjectWithTypeProperty):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case183 when case183 == typeof (ServiceStudio.Model.Interfaces.IObjectWithWritableName):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case184 when case184 == typeof (ServiceStudio.Model.Interfaces.IParameter):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case185 when case185 == typeof (ServiceStudio.Model.Interfaces.IRecordCompositeWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case186 when case186 == typeof (ServiceStudio.Model.Interfaces.IRecordListCompositeWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case187 when case187 == typeof (ServiceStudio.Model.Interfaces.IReferedByName):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case188 when case188 == typeof (ServiceStudio.Model.Interfaces.IReferenceableElement):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case189 when case189 == typeof (ServiceStudio.Model.Interfaces.ISMSDestination):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case190 when case190 == typeof (ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    
                    case var case191 when case191 == typeof (ServiceStudio.Model.Interfaces.IWatchable):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case192 when case192 == typeof (ServiceStudio.Model.Interfaces.IWidget):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                        yield break;
                    }
                    
                    // Navigation links live only in the Links collection inherited from
                    // AbstractNode.
                    case var case193 when case193 == typeof (ServiceStudio.Model.Links.Navigation):
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield break;
                    }
                    
                    // SMS patterns go only into SMSPatterns, and concrete input parameters only
                    // into InputParameters.
                    case var case194 when case194 == typeof (ServiceStudio.Model.SMSPattern):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                        yield break;
                    }
                    
                    case var case195 when case195 == typeof (ServiceStudio.Model.Variables.AbstractInputParameter):
                    {
                        yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                        yield break;
                    }
                    // No case matched: the type is passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector and, since nothing was yielded,
                    // the caller gets an empty sequence.
                    default:
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                    break;
                }
            }

            /// <summary>
            /// The setter compares references, not contents: assigning the same instance records
            /// nothing, while a different instance first records an undo change through the static
            /// getter and setter pair and then stores the new reference. The setter is private, so
            /// outside code changes membership through AddChild and RemoveChild instead of swapping
            /// the collection.
            /// </summary>
            public ISSCollection<Permission> Permissions { get => _permissions; private set { if (!(ReferenceEquals(_permissions, value))) { ServiceStudio.Undo.Operations.CreateChangeField<SMSScreen, ISSCollection<Permission>>(this, _permissionsGetter, _permissionsSetter); _permissions = value; } } }

            /// <summary>
            /// Every child collection of the node, inherited ones included, in a fixed order from
            /// TextResources to Links; Permissions is the only collection metadata declared by this
            /// class.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }

            /// <summary>
            /// Only the Permission kind goes into the Permissions collection, and only when that
            /// kind reports it is allowed in this node; every other collection index defers to the
            /// base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                    return childKind == AbstractObjectKind<Permission.Kind>.Instance && childKind.IsAllowedIn(this);
                    
                    default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing field itself, which may still be the shared empty collection;
            /// skipUnloadedObjects has no effect on the Permissions case.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                    return _permissions;
                    
                    default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            ///  Initialize a collection that was not yet set using the guidelines defined in [ModelClass.Features.CollectionsAreReadOnly]. If the collection is already initialized,
            ///         its contents are unchanged and it is marked to indicate it can no longer be set with a different initial value.
            /// </summary>
            /// <param name="collectionIndex"> The collection to initialize. It may be uninitialized (set to a read-only empty collection) or already initialized by the Referenced Node. </param><param name="capacity"> If this is the first time the collection has an add operation, the collection will have its initial capacity set to this value. If capacity is 0, the collection will keep using an empty collection. </param>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                    {
                        // Debug check that the field still holds its read-only initial value. When
                        // the feature flag lets collections containing system objects be writable,
                        // a writable collection is also accepted provided this index may contain
                        // system objects.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        else
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly);
                        // An empty collection is replaced by a new per-node one created with the
                        // given capacity. The field is assigned directly, so this load-time swap
                        // records no undo step.
                        if (Collections.IsEmpty(_permissions))
                        {
                            _permissions = Collections.CreateSSCollection<Permission>(this, PermissionsCollectionMetadata, capacity);
                            break;
                        }

                        // Non-empty here means entries were placed before load, and the debug
                        // check requires all of them to come from the system structure. They are
                        // copied into a new collection sized for both: capacity 4 with 2 existing
                        // permissions gives capacity 6, and the 2 are added before any loaded
                        // entries.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.All(x => x.FromSystemStructure));
                        var oldCollection = _permissions;
                        _permissions = Collections.CreateSSCollection<Permission>(this, PermissionsCollectionMetadata, capacity + oldCollection.Count);
                        _permissions.AddAll(oldCollection);
                        break;
                    }
                    
                    default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }
            
            /// <summary>
            /// Reads through the public property, which returns the same field, so the shared empty
            /// initial collection counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Permissions:
                    return Collections.IsEmpty(Permissions);
                    
                    default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Adds a permission inside DoModelChangeAffectingScopeCaches, passing isLazyLoading
            /// along. Collections.Initialize returns the collection to use, and assigning it
            /// through Permissions records an undo step only if that is a different instance from
            /// the current one. The result of Add is checked by AndCheckResult. The child-added
            /// hook runs before the collection-update notification, which carries no change
            /// metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Permission>.AddChild(Permission child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    this.Permissions = Collections.Initialize<Permission>(this.Permissions, this, PermissionsCollectionMetadata);
                    Permissions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildCreated, null, null);
            }

            /// <summary>
            /// Removes inside the same scope-cache wrapper with lazy loading off. Notification
            /// order is the reverse of AddChild: the ChildDeleted collection update is raised
            /// before the child-removed hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Permission>.RemoveChild(Permission child)
            {
                var removedIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    Permissions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildDeleted, null, null);
                OnAfterChildRemoved(child, removedIndex);
            }

            /// <summary>
            /// Forwards a child's change upward as a ChildUpdated update on the Permissions
            /// collection, keeping the original metadata, its owner and the change-tracking flag,
            /// then runs the child-updated hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Permission>.OnChildUpdate(Permission child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// A permission child can only belong to the Permissions collection, so the child
            /// argument is not inspected here or in GetChildCollection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Permission>.GetChildCollectionMetadata(Permission child)
            {
                return PermissionsCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the same collection the Permissions property holds, so changes made to it
            /// are changes to this node's permissions.
            /// </summary>
            ISSCollection<Permission> ServiceStudio.Model.Interfaces.IParent<Permission>.GetChildCollection(Permission child)
            {
                return Permissions;
            }
            
            /// <summary>
            ///  Get Child Collection Meta data for a specific kind. If the kind doesn't have a collection for it, return null.
            /// </summary>
            /// <param name="kind"> The kind of that has a Child Collection </param>
            /// <returns> The ChildCollectionMetadataDescriptor of that kind or null if the kind doesn't have any collection for it </returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Compares against the singleton kind instance; any other kind is resolved by the
                // base class, which per the summary may return null.
                if (kind == AbstractObjectKind<Permission.Kind>.Instance)
                    return PermissionsCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }
            
                        
            /// <summary>
            /// Default values used by the property descriptors and by InitializeDefaultValues in
            /// the other partial file; on construction a Priority of None becomes High.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReportDefaultValue => BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance.System;
            public BridaNia.Model.Implementation.Enumerations.Priority PriorityDefaultValue => BridaNia.Model.Implementation.Enumerations.Priority.High;

            /// <summary>
            /// Runs once, before the first instance is created or a static member is used, so
            /// constructors and serializers find the delegates and metadata already set.
            /// </summary>
            static SMSScreen()
            {
                _isFrequentDestinationGetter = obj => obj._isFrequentDestination;
                _isFrequentDestinationSetter = (obj, val) => obj._isFrequentDestination = val;
                _deliveryReportGetter = obj => obj._deliveryReport;
                _deliveryReportSetter = (obj, val) => obj._deliveryReport = val;
                _priorityGetter = obj => obj._priority;
                _prioritySetter = (obj, val) => obj._priority = val;
                // The string argument is empty for the first two properties and "Priority.High"
                // for Priority, the same value that PriorityDefaultValue returns.
                IsFrequentDestinationPropertyMetadata = new PropertyMetadata("IsFrequentDestination", "IsFrequentDestination", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                DeliveryReportPropertyMetadata = new PropertyMetadata("DeliveryReport", "DeliveryReport", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PriorityPropertyMetadata = new PropertyMetadata("Priority", "Priority", true, "Priority.High", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The permissions delegates are the pair the Permissions setter passes to
                // CreateChangeField for undo.
                _permissionsGetter = obj => obj._permissions;
                _permissionsSetter = (obj, val) => obj._permissions = val;
                // Ties the Permissions collection to CollectionIndex.Permissions, the index tested
                // by the switch methods above, and to Permission.Kind as its child kind.
                PermissionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Permissions, "Permissions", true, false, false, false, false, false, false, null, "All", false, typeof(Permission.Kind), false, false, false, false, false, false, true, false, false, false);

                // Each descriptor pairs display info (the internal name, a spaced display name and
                // a default-value function) with a metadata selector and a getter and setter that
                // go through the public properties. The IsFrequentDestination default function
                // always returns false.
                IsFrequentDestinationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<SMSScreen>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsFrequentDestination", "Is Frequent Destination", null, null, false, false, false, true, true, false, false, obj => false, null),
                    o => IsFrequentDestinationPropertyMetadata,
                    obj => obj.IsFrequentDestination,
                    (obj, val) => obj.IsFrequentDestination = val);
                // The default function casts the object to SMSScreen and returns
                // DeliveryReportDefaultValue, which is System.
                DeliveryReportPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<SMSScreen, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "DeliveryReport", "Delivery Report", null, null, false, false, false, true, true, false, false, obj => ((SMSScreen)obj).DeliveryReportDefaultValue, null),
                    o => DeliveryReportPropertyMetadata,
                    obj => obj.DeliveryReport,
                    (obj, val) => obj.DeliveryReport = val);
                // The default function casts the object to SMSScreen and returns
                // PriorityDefaultValue, which is High.
                PriorityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<SMSScreen, BridaNia.Model.Implementation.Enumerations.Priority>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "Priority", "Priority", null, null, false, false, false, true, true, false, false, obj => ((SMSScreen)obj).PriorityDefaultValue, null),
                    o => PriorityPropertyMetadata,
                    obj => obj.Priority,
                    (obj, val) => obj.Priority = val);
            }
        }
    }
}

#pragma warning restore 1591
