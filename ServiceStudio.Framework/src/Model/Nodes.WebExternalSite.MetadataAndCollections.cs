/*
 * Defines the `WebExternalSite` model node's two child collections, its scalar property storage,
 * and the static metadata and descriptor tables that describe these to the rest of the model. The
 * two child collections hold `ConstantDBInputParameter` items and `AbstractMetadata` items. Both
 * start as empty placeholder sequences. They become real owned sequences either when loading sizes
 * them through `InitializeCollectionDuringLoad` or when the first child is attached through an
 * `IParent` `AddChild`. Adds and removes run inside
 * `OwnerESpace.DoModelChangeAffectingScopeCaches` and then raise the node's child and collection
 * notifications. Each scalar field has a static getter and setter delegate, which the static
 * `PropertyMetadata` and `PropertyDescriptor` entries sit alongside.
 */
#nullable enable

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        
        //------------------------------------------------------------------------------------Web External Site
        public sealed partial class WebExternalSite : AbstractNode, IExternalSite , IWebFlowNode, IParent<AbstractMetadata>, IParent<Variables.ConstantDBInputParameter>
        {
            /// <summary>
            /// Sizes a child collection before its items are loaded. An empty collection is
            /// replaced by a new sequence of the requested capacity. A non-empty one is replaced by
            /// a larger sequence holding the old items. For example, a requested capacity of 5 with
            /// 2 items already present gives a sequence sized 7 that starts with those 2 items.
            /// Unknown indexes go to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        // Asserts the state the field may be in at load time. With the feature
                        // off, the field must still be read-only. With it on, a writable
                        // collection is also accepted, but only if this index may contain system
                        // objects.
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        else
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || CollectionIndex.InputParameters.MayContainSystemObjects());
                        // The empty case is the usual one, where the placeholder set by the
                        // constructors is simply swapped for a sequence that can hold `capacity`
                        // items.
                        if(_inputParameters.IsEmpty())
                            _inputParameters = this.CreateSSSequence<Variables.ConstantDBInputParameter>(InputParametersCollectionMetadata, capacity);
                        else
                        {
                            // Only items from the system structure may be here before load. They
                            // are copied into the new sequence first, so loaded items are placed
                            // after them rather than overwriting them.
                            DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            var oldCollection = _inputParameters;
                            // The extra `oldCollection.Count` keeps room for the carried-over
                            // items, so the loaded items still fit in the requested capacity.
                            _inputParameters = this.CreateSSSequence<Variables.ConstantDBInputParameter>(InputParametersCollectionMetadata, capacity + oldCollection.Count);
                            _inputParameters.AddAll(oldCollection);
                        }
                        break;
                    // Same steps as the input parameters branch, applied to the metadata
                    // collection and its own collection metadata.
                    case CollectionIndex.Metadata:
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        else
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || CollectionIndex.Metadata.MayContainSystemObjects());
                        // An empty metadata collection just gets a fresh sequence of the requested
                        // capacity.
                        if(_metadata.IsEmpty())
                            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
                        else
                        {
                            // Pre-existing metadata items must all come from the system structure.
                            // They are kept, ahead of whatever the load adds.
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var oldCollection = _metadata;
                            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + oldCollection.Count);
                            _metadata.AddAll(oldCollection);
                        }
                        break;
                    // Any collection index other than these two belongs to the base node.
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
        
            /// <summary>
            /// Reports emptiness through the public `InputParameters` and `Metadata` properties
            /// rather than the backing fields. Indexes not handled here are answered by the base
            /// class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return InputParameters.IsEmpty();
                    case CollectionIndex.Metadata:
                        return Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #region IParent<ConstantDBInputParameter>
            
            /// <summary>
            /// Attaches an input parameter. The collection change runs inside the scope-cache
            /// wrapper, passing `isLazyLoading` through. The child-added hook and the
            /// `ChildCreated` collection notification fire only after that wrapper returns.
            /// </summary>
            void IParent<Variables.ConstantDBInputParameter>.AddChild(Variables.ConstantDBInputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // `Initialize` returns the sequence to use for this owner and collection
                    // metadata. Storing the result back matters because the field may still hold
                    // the empty placeholder from a constructor, which cannot take new items.
                    _inputParameters = _inputParameters.Initialize(this, InputParametersCollectionMetadata);
                    // `AndCheckResult` checks the outcome of `Add`, so a rejected add is reported
                    // instead of silently ignored.
                    _inputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// Detaches an input parameter. Unlike `AddChild`, the collection notification is
            /// raised before the child-removed hook. The hook also receives the position the child
            /// held.
            /// </summary>
            void IParent<Variables.ConstantDBInputParameter>.RemoveChild(Variables.ConstantDBInputParameter child)
            {
                // The index must be read before removal, because after `RemoveAt` the child can no
                // longer be located. `AndCheckResult` checks that the child was actually in the
                // collection.
                var indexInParent = _inputParameters.IndexOf(child).AndCheckResult();
                // Removal always passes `false` for lazy loading, since this path is not used to
                // load children.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => _inputParameters.RemoveAt(indexInParent));
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Propagates a change inside a child up as a `ChildUpdated` notification on the input
            /// parameters collection. The original change metadata, its owner and the
            /// change-tracking flag are forwarded unchanged, and then the child-updated hook runs.
            /// </summary>
            void IParent<Variables.ConstantDBInputParameter>.OnChildUpdate(Variables.ConstantDBInputParameter child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every input parameter lives in the single input parameters collection, so the
            /// `child` argument is not consulted.
            /// </summary>
            CollectionMetadata IParent<Variables.ConstantDBInputParameter>.GetChildCollectionMetadata(Variables.ConstantDBInputParameter child)
            {
                return InputParametersCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the public `InputParameters` view, the same one for any child passed in.
            /// </summary>
            ISSCollection<Variables.ConstantDBInputParameter> IParent<Variables.ConstantDBInputParameter>.GetChildCollection(Variables.ConstantDBInputParameter child)
            {
                return InputParameters;
            }
            #endregion
            #region IParent<AbstractMetadata>
            
            /// <summary>
            /// Metadata counterpart of the input parameter `AddChild`. It follows the same order:
            /// initialize-and-add inside the scope-cache wrapper, then the child-added hook, then
            /// the `ChildCreated` notification.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Stored back for the same reason as with input parameters: the field may
                    // still be the constructor's empty placeholder.
                    _metadata = _metadata.Initialize(this, MetadataCollectionMetadata);
                    _metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// Removes a metadata child at the index it held. The `ChildDeleted` notification fires
            /// before the child-removed hook receives that index.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // Captured before removal so the removed position can be reported afterwards.
                // `AndCheckResult` checks the child was present.
                var indexInParent = _metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => _metadata.RemoveAt(indexInParent));
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards a metadata child's change as a `ChildUpdated` notification on the metadata
            /// collection, with the original change details, then runs the child-updated hook.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// All metadata children share one collection, so the metadata for it does not depend
            /// on which child is asked about.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the public `Metadata` view regardless of the child passed in.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }
            #endregion
            /// <summary>
            /// Maps a child kind to the collection that holds it. Input parameters match only by
            /// reference to that one kind instance. Metadata matches any kind that is an
            /// `AbstractMetadataKind`, including derived kinds. Anything else falls to the base
            /// class, which may return null.
            /// </summary>
            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if(Object.ReferenceEquals(kind, Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance))
                    return InputParametersCollectionMetadata;
                if(kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Each scalar property below is stored in a private field. The field comes with static
            /// getter and setter delegates that read and write it directly, without going through
            /// the property.
            /// </summary>
            private string? _name;
            
            internal static readonly Func<WebExternalSite, string?> _nameGetter = obj => obj._name;
            
            internal static readonly Action<WebExternalSite, string?> _nameSetter = (obj, val) => obj._name = val;
            
            private string? _description;
            
            internal static readonly Func<WebExternalSite, string?> _descriptionGetter = obj => obj._description;
            
            internal static readonly Action<WebExternalSite, string?> _descriptionSetter = (obj, val) => obj._description = val;
            
            private string? _fixedURL;
            
            internal static readonly Func<WebExternalSite, string?> _fixedURLGetter = obj => obj._fixedURL;
            
            internal static readonly Action<WebExternalSite, string?> _fixedURLSetter = (obj, val) => obj._fixedURL = val;
            
            /// <summary>
            /// A plain `bool` field, so it reads `false` until a value is assigned.
            /// </summary>
            private bool _isFrequentDestination;
            
            internal static readonly Func<WebExternalSite, bool> _isFrequentDestinationGetter = obj => obj._isFrequentDestination;
            
            internal static readonly Action<WebExternalSite, bool> _isFrequentDestinationSetter = (obj, val) => obj._isFrequentDestination = val;
            
            private string? _createdBy;
            
            internal static readonly Func<WebExternalSite, string?> _createdByGetter = obj => obj._createdBy;
            
            internal static readonly Action<WebExternalSite, string?> _createdBySetter = (obj, val) => obj._createdBy = val;
            
            private string? _lastModifiedBy;
            
            internal static readonly Func<WebExternalSite, string?> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            
            internal static readonly Action<WebExternalSite, string?> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            
            /// <summary>
            /// `DateTime` fields start at `default(DateTime)` until a value is assigned, which
            /// matches the constant returned by the date descriptors' trailing lambdas below.
            /// </summary>
            private DateTime _lastModifiedDate;
            
            internal static readonly Func<WebExternalSite, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            
            internal static readonly Action<WebExternalSite, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            
            private string? _lastMergedBy;
            
            internal static readonly Func<WebExternalSite, string?> _lastMergedByGetter = obj => obj._lastMergedBy;
            
            internal static readonly Action<WebExternalSite, string?> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            
            /// <summary>
            /// Same pattern as the last-modified date: a value-type field that starts at
            /// `default(DateTime)`.
            /// </summary>
            private DateTime _lastMergedDate;
            
            internal static readonly Func<WebExternalSite, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            
            internal static readonly Action<WebExternalSite, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            
            /// <summary>
            /// Declared `new` to hide the base class member of the same name, so code that reaches
            /// it through `WebExternalSite` gets this entry. The long list of positional flags is
            /// passed to `PropertyMetadata` as is.
            /// </summary>
            public new static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                name: "Name",
                "Name",
                true,
                defaultValue: String.Empty,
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
                true,
                false,
                false,
                null);
            
            /// <summary>
            /// Metadata entry for the description, with its own positional flag set.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
                name: "Description",
                "Description",
                true,
                defaultValue: String.Empty,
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
                null);
            
            /// <summary>
            /// The property is named `FixedURL` but carries the second name "URL", the same label
            /// its descriptor shows below.
            /// </summary>
            public static readonly PropertyMetadata FixedURLPropertyMetadata = new PropertyMetadata(
                name: "FixedURL",
                "URL",
                true,
                defaultValue: String.Empty,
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
                false,
                false,
                false,
                false,
                null);
            
            /// <summary>
            /// Metadata entry for the boolean frequent-destination property, using the same
            /// `String.Empty` default argument as the string properties.
            /// </summary>
            public static readonly PropertyMetadata IsFrequentDestinationPropertyMetadata = new PropertyMetadata(
                name: "IsFrequentDestination",
                "IsFrequentDestination",
                false,
                defaultValue: String.Empty,
                true,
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
                false,
                false,
                false,
                null);
            
            /// <summary>
            /// This entry and the four after it, for the created, modified and merged values, share
            /// an identical flag pattern apart from the third argument, which is `false` only here.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
                name: "CreatedBy",
                "CreatedBy",
                false,
                defaultValue: String.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                null);
            
            /// <summary>
            /// Same flag pattern as the created-by entry, with the third argument set to `true`.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
                name: "LastModifiedBy",
                "LastModifiedBy",
                true,
                defaultValue: String.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                null);
            
            /// <summary>
            /// Same flag pattern as the other change-tracking entries.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
                name: "LastModifiedDate",
                "LastModifiedDate",
                true,
                defaultValue: String.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                null);
            
            /// <summary>
            /// Same flag pattern as the other change-tracking entries.
            /// </summary>
            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
                name: "LastMergedBy",
                "LastMergedBy",
                true,
                defaultValue: String.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                null);
            
            /// <summary>
            /// Same flag pattern as the other change-tracking entries.
            /// </summary>
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
                name: "LastMergedDate",
                "LastMergedDate",
                true,
                defaultValue: String.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                null);
            
            /// <remarks>
            /// Do NOT access this field directly; access it through the property InputParameters.
            /// </remarks>
            private ISSSequence<Variables.ConstantDBInputParameter> _inputParameters = null!;
            
            /// <summary>
            /// The backing field is declared with `null!`, but every constructor assigns an empty
            /// sequence before any other use. The two-argument and key-based constructors do this
            /// themselves, and the typed ones chain into the two-argument constructor.
            /// </summary>
            internal static readonly Func<WebExternalSite, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
            
            /// <summary>
            /// Lets code in this assembly replace the whole sequence, skipping the `Initialize`
            /// step used by `AddChild`.
            /// </summary>
            internal static readonly Action<WebExternalSite, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            
            /// <remarks>
            /// Do NOT access this field directly; access it through the property Metadata.
            /// </remarks>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            
            /// <summary>
            /// Reads the metadata backing field directly, skipping the `Metadata` property.
            /// </summary>
            internal static readonly Func<WebExternalSite, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            
            /// <summary>
            /// Lets code in this assembly replace the whole metadata sequence directly.
            /// </summary>
            internal static readonly Action<WebExternalSite, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            
            /// <summary>
            /// Describes the input parameters collection. It is indexed by
            /// `CollectionIndex.InputParameters` and tied to the `ConstantDBInputParameter.Kind`
            /// type, which lines up with the kind lookup in `GetChildCollectionMetadataForKind`.
            /// </summary>
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.InputParameters,
                "InputParameters",
                false,
                false,
                true,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(Variables.ConstantDBInputParameter.Kind),
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false);
            
            /// <summary>
            /// Describes the metadata collection. Unlike the input parameters entry it is given a
            /// null name, and it is tied to `AbstractMetadataKind`.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false);
            /// <summary>
            /// Each descriptor below ties a property type, internal name and label to its
            /// `PropertyMetadata` entry and a getter and setter. The name descriptor writes through
            /// `SetName`, the same call the constructors use, rather than a property assignment.
            /// </summary>
            public static readonly PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.Name,
                "Name",
                "Name",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                false,
                false,
                (obj) => {
                    // This trailing lambda ignores its argument and yields the same constant for
                    // every object. The other descriptors follow the same pattern.
                    return null;
                }),
                o => NamePropertyMetadata,
                o => o.Name,
                (o, val) => o.SetName(val));
            
            /// <summary>
            /// Typed as `DescriptionPropertyDescriptor&lt;WebExternalSite&gt;` rather than
            /// `PropertyDescriptor`, so callers of this field see the more specific type.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<WebExternalSite> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.Description,
                "Description",
                "Description",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                true,
                false,
                (obj) => {
                    // Returns null for any object, as with the name descriptor.
                    return null;
                }),
                o => DescriptionPropertyMetadata,
                o => o.Description,
                (o, val) => o.Description = val);
            
            /// <summary>
            /// Shown as "URL" while bound to the `FixedURL` property. The extra trailing `false`
            /// goes to the `StringPropertyDescriptor` constructor.
            /// </summary>
            public static readonly PropertyDescriptor FixedURLPropertyDescriptor = new StringPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.FixedUrl,
                "FixedURL",
                "URL",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                true,
                false,
                (obj) => {
                    // Constant null for every object.
                    return null;
                }),
                o => FixedURLPropertyMetadata,
                o => o.FixedURL,
                (o, val) => o.FixedURL = val,
                false);
            
            /// <summary>
            /// The only descriptor here with a non-null value ("Advanced") in the fifth position of
            /// its info.
            /// </summary>
            public static readonly PropertyDescriptor IsFrequentDestinationPropertyDescriptor = new BooleanPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.Boolean,
                "IsFrequentDestination",
                "Is Frequent Destination",
                null,
                "Advanced",
                false,
                false,
                false,
                true,
                true,
                false,
                false,
                (obj) => {
                    // Returns `false` for any object, the boolean counterpart of the null returned
                    // by the string descriptors.
                    return false;
                }),
                o => IsFrequentDestinationPropertyMetadata,
                o => o.IsFrequentDestination,
                (o, val) => o.IsFrequentDestination = val);
            
            /// <summary>
            /// This descriptor and the four that follow differ from the ones above in the ninth and
            /// tenth positions of their info, which are `false` here.
            /// </summary>
            public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.CreatedBy,
                "CreatedBy",
                "Created By",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                (obj) => {
                    // Constant null for every object.
                    return null;
                }),
                o => CreatedByPropertyMetadata,
                o => o.CreatedBy,
                (o, val) => o.CreatedBy = val,
                false);
            
            /// <summary>
            /// String descriptor for last-modified-by, with the same info pattern as created-by.
            /// </summary>
            public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.LastModifiedBy,
                "LastModifiedBy",
                "Last Modified By",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                (obj) => {
                    // Constant null for every object.
                    return null;
                }),
                o => LastModifiedByPropertyMetadata,
                o => o.LastModifiedBy,
                (o, val) => o.LastModifiedBy = val,
                false);
            
            /// <summary>
            /// Date descriptor using `DateTimePropertyDescriptor`, which takes no extra trailing
            /// flag.
            /// </summary>
            public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.LastModifiedDate,
                "LastModifiedDate",
                "Last Modified Date",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                (obj) => {
                    // Yields `default(DateTime)`, the same value an unassigned date field holds.
                    return default(DateTime);
                }),
                o => LastModifiedDatePropertyMetadata,
                o => o.LastModifiedDate,
                (o, val) => o.LastModifiedDate = val);
            
            /// <summary>
            /// String descriptor for last-merged-by, with the same info pattern as the other
            /// change-tracking descriptors.
            /// </summary>
            public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.LastMergedBy,
                "LastMergedBy",
                "Last Merged By",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                (obj) => {
                    // Constant null for every object.
                    return null;
                }),
                o => LastMergedByPropertyMetadata,
                o => o.LastMergedBy,
                (o, val) => o.LastMergedBy = val,
                false);
            
            /// <summary>
            /// Date descriptor for the last merged date, mirroring the last modified date.
            /// </summary>
            public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebExternalSite>(
                info: new PropertyDescriptorInfo(
                PropertyType.LastMergedDate,
                "LastMergedDate",
                "Last Merged Date",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                (obj) => {
                    // Yields `default(DateTime)` for any object.
                    return default(DateTime);
                }),
                o => LastMergedDatePropertyMetadata,
                o => o.LastMergedDate,
                (o, val) => o.LastMergedDate = val);
            /// <summary>
            /// These typed constructors only cast the parent and delegate to the
            /// `IParent&lt;AbstractNode&gt;` constructor. The cast is explicit, so a parent that
            /// does not implement that interface fails at run time with an invalid cast.
            /// </summary>
            public WebExternalSite(AbstractEntity parent, string name) :
                this((IParent<AbstractNode>)parent, name)
                {}
                
            /// <summary>
            /// Same delegation for a flow parent.
            /// </summary>
            public WebExternalSite(AbstractFlow parent, string name) :
                this((IParent<AbstractNode>)parent, name)
                {}
                
            /// <summary>
            /// Same delegation for an interactive content node parent.
            /// </summary>
            public WebExternalSite(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
                this((IParent<AbstractNode>)parent, name)
                {}
            /// <summary>
            /// Sets both collections to empty sequences, then names the node and runs `OnAfterInit`
            /// while holding the write lock. The `finally` releases the lock even if `SetName` or
            /// `OnAfterInit` throws.
            /// </summary>
            public WebExternalSite(IParent<AbstractNode> parent, string name) :
                base(parent)
            {
                // Assigned before the lock is taken, so the collections are never null while
                // `SetName` or `OnAfterInit` runs.
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #pragma warning disable 8618
            /// <summary>
            /// Key-only constructor that only empties the collections. It sets no name, calls no
            /// `OnAfterInit` and takes no lock. Nullable warning 8618 is suppressed around this and
            /// the next constructor.
            /// </summary>
            private WebExternalSite(BridaNia.ObjectKeys.ObjectKey key) :
                 base(key)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            /// <summary>
            /// Builds a node with an explicit key under a parent. Apart from passing the key to the
            /// base, it follows the same steps as the two-argument constructor: empty collections
            /// first, then the name and `OnAfterInit` under the write lock.
            /// </summary>
            [ModelAPIConstructorAttribute]
            internal WebExternalSite(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) :
                base(parent, key)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The lock is paired with `ExitWriteLock` in the `finally` below, so an exception
                // while naming still releases it.
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #pragma warning restore 8618
        }
    }
}
