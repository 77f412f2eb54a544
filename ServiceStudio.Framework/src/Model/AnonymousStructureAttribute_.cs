/*
 * Models one field of an anonymous structure whose name is derived from two stored parts: a custom
 * name, and a flag saying whether that custom name is a suffix after a prefix. The prefix comes
 * from the field's type or, when the type is unbound, from the name the previous type was
 * referenced by. Loading, undo and merging restore the custom parts and the type, and OnAfterLoad,
 * the Name getter or RefreshName rebuild the full name from them. SetName goes the other way and
 * splits a given name back into the parts through RefreshNameCacheProperties, while the flags
 * settingName, settingNameCacheProperties and refreshingName stop the two directions from
 * re-entering each other. Each setter takes the write lock, registers the field change while the
 * old value is still stored, assigns, and raises a property update. InnerRefreshState reconciles
 * name, custom parts and a missing type after load, import or merge.
 */
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using C5;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using Collections = global::ServiceStudio.Model.Collections;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using System.Drawing;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
using System;
using System.Diagnostics;
using ServiceStudio.Merge;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using IStructureType = ServiceStudio.PluginAPI.Model.IStructureType;
using BridaNia.Model.Types;
using BridaNia.Internal.Db;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Presenter;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents an attribute of an anonymous structure.
    /// </summary>
    public sealed partial class AnonymousStructureAttribute : AbstractAttribute, ISignatureVisibleReferenceElement, IModelObjectWithName, IStructureField, IParent<AbstractMetadata>, global::BridaNia.Model.Types.IAttribute, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IObjectWithTypeProperty
    {
        /// <summary>
        /// True while InnerRefreshState rebuilds the name from changed custom parts;
        /// RefreshNameCacheProperties then does nothing, so the freshly built name is not split
        /// back into the parts it came from.
        /// </summary>
        private bool settingNameCacheProperties;
        /// <summary>
        /// True while RefreshNameCacheProperties or the null-type branch of InnerRefreshState
        /// writes CustomName and CustomNameIsSuffix; RefreshName, RefreshNameCacheProperties and
        /// the load-time name shortcut all back off while it is set, which keeps a name change and
        /// the custom-part update from recursing into each other.
        /// </summary>
        private bool settingName;
        /// <summary>
        /// RefreshName checks this on entry, so refreshes never nest.
        /// </summary>
        private bool refreshingName; // set while the name is being refreshed
        /// <summary>
        /// Starts as the shared empty sequence; AddChild and InitializeCollectionDuringLoad replace
        /// it with a sequence owned by this attribute, and the undo reader falls back to the empty
        /// one when it reads null.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private AbstractType _type;
        /// <summary>
        /// Holds the reference name of a type that is no longer bound; SetPreviousTypeValue keeps
        /// the module's named-reference registry in step with this field.
        /// </summary>
        private PreviousValue _previousTypeValue;
        /// <summary>
        /// Together with the next field this is the stored source of the name: with the flag set
        /// the name is the prefix followed by this text, otherwise it is this text alone.
        /// </summary>
        private string _customName;
        private bool _customNameIsSuffix;
        /// <summary>
        /// Derived value; it is not read from XML, so it stays null until OnAfterLoad, the Name
        /// getter or a setter fills it.
        /// </summary>
        private string _name;
        /// <summary>
        /// Per-instance cache, filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, built once and shared by every instance;
        /// PropertyCollection fills and combines them under a lock on this type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IAttribute Implementation

        /// <summary>
        /// Converts between the string-based length and a nullable integer: reading goes through
        /// AsIntegerLiteral, writing null passes null to SetLength, and a value such as 50 is
        /// passed as the text "50".
        /// </summary>
        int? global::BridaNia.Model.Types.IAttribute.Length
        {
            get { return Length.AsIntegerLiteral(); }
            set { SetLength(value.HasValue? value.Value.ToString() : null); }
        }

        /// <summary>
        /// Same conversion as Length, applied to the decimals property.
        /// </summary>
        int? global::BridaNia.Model.Types.IAttribute.Decimals
        {
            get { return Decimals.AsIntegerLiteral(); }
            set { SetDecimals(value.HasValue? value.Value.ToString() : null); }
        }

        /// <summary>
        /// TryCast, labelled "DataType", converts the incoming signature to AbstractType before it
        /// goes through the Type setter and so through SetType.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature global::BridaNia.Model.Types.IAttribute.DataType
        {
            get { return Type; }
            set { Type = this.TryCast<AbstractType>(value, "DataType"); }
        }

        global::BridaNia.Model.IExpression global::BridaNia.Model.Types.IAttribute.DefaultValue
        {
            get { return DefaultValue; }
        }

        void global::BridaNia.Model.Types.IAttribute.SetDefaultValue(string value)
        {
            SetDefaultValue(value);
        }

        string global::BridaNia.Model.Types.IAttribute.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        bool global::BridaNia.Model.Types.IAttribute.IsMandatory
        {
            get { return IsMandatory; }
            set { IsMandatory = value; }
        }

        /// <summary>
        /// Unlike IModelObjectWithName.Name further down, this interface's setter does rename the
        /// attribute, through SetName with name-clash handling.
        /// </summary>
        string global::BridaNia.Model.Types.IAttribute.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// Passes a delegate that reads the Metadata property at call time, with an identity
        /// conversion from each AbstractMetadata to IMetadata.
        /// </summary>
        ISequence<IMetadata> global::BridaNia.Model.Types.IAttribute.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        /// <summary>
        /// Creates the metadata child through ModelFactory with this attribute as owner, null as
        /// the second argument and the given name and managedBy.
        /// </summary>
        T global::BridaNia.Model.Types.IAttribute.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// The read-only signature view exposes the same type and name as the read-write interface
        /// above.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature IAttributeSignature.DataType { get { return Type; } }

        string IAttributeSignature.Name { get { return Name; } }

        #endregion

        /// <summary>
        /// A named record type supplies its own icon; any other type, including none, goes through
        /// AbstractStructureAttribute.GetIcon with the structure-attribute icon resource as
        /// fallback.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                if (AttributeType is AbstractNamedRecord)
                {
                    return AttributeType.Icon;
                }
                return AbstractStructureAttribute.GetIcon(AttributeType, "ServiceStudio.Framework/Images/StructureAttribute.ico".ToIcon());
            }
        }

        /// <summary>
        /// Invalidates the parent structure's top-level scope caches in addition to the ones the
        /// base class handles.
        /// </summary>
        public override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            GetParent().InvalidateTopLevelScopeEntriesCaches();
            base.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
        }

        /// <summary>
        /// Attributes that come from a system structure skip name clashing, validation and child
        /// validation; for the others each of these three properties defers to the base rule.
        /// </summary>
        public override bool SkipNameClashing
        {
            get
            {
                return FromSystemStructure || base.SkipNameClashing;
            }
        }
        
        public override bool SkipValidation
        {
            get { return FromSystemStructure || base.SkipValidation; }
        }

        public override bool SkipChildrenValidation
        {
            get { return FromSystemStructure || base.SkipChildrenValidation; }
        }

        /// <summary>
        /// The type must not be null, since its Name is read; Type is bound before
        /// SetName(type.Name) so the name is split against that type's prefix, e.g. a name equal to
        /// the prefix yields suffix true with an empty custom name.
        /// </summary>
        internal AnonymousStructureAttribute(IParent<AnonymousStructureAttribute> parent, AbstractType type) : this(parent, (string)null)
        {
            this.Type = type;
            this.SetName(type.Name);
        }

        #region Initialization and Event Handlers

        public override void OnAfterInit()
        {
            base.OnAfterInit();
        }

        /// <summary>
        /// When the name or type was set, the parent structure's unique id is invalidated; a type
        /// change also invalidates the owning module's disabled-types cache.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(NamePropertyMetadata) || wasSet(TypePropertyMetadata))
            {
                Parent.InvalidateUniqueId();
            }

            if (wasSet(TypePropertyMetadata))
            {
                OwnerESpace.InvalidateDisabledTypesCache();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// AttributeType, its metadata and its descriptor map the base class's generic
        /// attribute-type hooks onto this class's Type property.
        /// </summary>
        public override AbstractType AttributeType
        {
            get { return Type; }
            set { Type = value; }
        }

        protected override PropertyMetadata AttributeTypePropertyMetadata
        {
            get { return TypePropertyMetadata; }
        }

        protected override ITypePropertyDescriptor AttributeTypePropertyDescriptor
        {
            get { return TypePropertyDescriptor; }
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        public override PreviousValue AttributePreviousType
        {
            get { return this.PreviousTypeValue; }
        }

        #endregion

        /// <summary>
        /// Returns null when no type is bound; otherwise the type decides what replacing record
        /// from with record to yields.
        /// </summary>
        public AbstractType GetTypeWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            return Type != null ? Type.GetTypeWithRecordReplaced(from, to) : null;
        }

        /// <summary>
        /// Finds this attribute's counterpart after a record replacement: the parent structure is
        /// rebuilt with the replacement, and the counterpart is the attribute there with the same
        /// custom name, suffix flag and replaced type. Single throws InvalidOperationException
        /// unless exactly one attribute matches.
        /// </summary>
        public AnonymousStructureAttribute GetAttributeInParentWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            AnonymousStructure newAttributeParent = (AnonymousStructure)Parent.GetRecordWithRecordReplaced(from, to);
            AbstractType newAttrType = this.GetTypeWithRecordReplaced(from, to);
            return newAttributeParent.Attributes.Single(attr => attr.HasNameConfiguration(CustomName, CustomNameIsSuffix, newAttrType));
        }

        /// <summary>
        /// Returns no mandatory-property messages for any property; the mandatory check on the type
        /// is done in ValidateProperties.
        /// </summary>
        internal override IEnumerable<VerifyMessage> GetMandatoryVerifyMessagesOverride(PropertyDescriptor prop)
        {
            //False Positives found in the ORM Dependencies
            return Enumerable.Empty<VerifyMessage>();
        }

        /// <summary>
        /// Two attributes without a type compare by full name; if only one has a type they differ;
        /// with both bound, custom name, suffix flag and type unique id must match, e.g. custom
        /// "Id", suffix true and the same record type on both sides gives true.
        /// </summary>
        internal bool HasSameNameConfiguration(AnonymousStructureAttribute other)
        {
            if (other.Type == null && Type == null)
            {
                return Name == other.Name;
            }

            if (other.Type == null || Type == null)
            {
                return false;
            }
            return HasNameConfiguration(other.CustomName, other.CustomNameIsSuffix, other.Type);
        }
        
        /// <summary>
        /// Compares the custom names with ==, so null only matches null; SafeGetUniqueId turns a
        /// missing type on either side into AbstractType.UndefinedUniqueId, so two missing types
        /// count as equal.
        /// </summary>
        private bool HasNameConfiguration(string customName, bool customNameIsSuffix, AbstractType type)
        {
            return CustomNameIsSuffix == customNameIsSuffix
                && CustomName == customName
                && SafeGetUniqueId(Type) == SafeGetUniqueId(type);
        }
        
        /// <summary>
        /// Null maps to AbstractType.UndefinedUniqueId instead of dereferencing the type.
        /// </summary>
        private Guid SafeGetUniqueId(AbstractType type)
        {
            if(type == null)
            {
                return AbstractType.UndefinedUniqueId;
            }
            return type.UniqueId;
        }

        /// <summary>
        /// The merge identity is the custom name, then the suffix flag, then the type's merge id
        /// when there is one; two attributes with the same name configuration and type therefore
        /// get the same merge id.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            MergeId result = new MergeId(this, CustomName);
            result.Append(CustomNameIsSuffix);
            MergeId typeMergeId = GetTypeMergeId();
            if(typeMergeId != null)
            {
                result.Append(typeMergeId);
            }
            return result;
        }

        /// <summary>
        /// Prefers the bound type's merge id; for an unbound type a merge id is built from the
        /// previous reference name instead, and with neither the result is null and only the name
        /// parts identify the attribute.
        /// </summary>
        private MergeId GetTypeMergeId()
        {
            MergeId typeMergeId = null;
            if (Type != null)
            {
                typeMergeId = Type.GetMergeId();
            }
            else if (PreviousTypeValue != null)
            {
                typeMergeId = new MergeId(this, PreviousTypeValue.PreviousNameUsedInReference);
            }
            return typeMergeId;
        }

        /// <summary>
        /// The original key is always this object's own key; assigning it throws
        /// InvalidOperationException.
        /// </summary>
        ObjectKey ISignatureVisibleReferenceElement.OriginalKey
        {
            get { return this.Key; }
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Separator this class supplies to the base class's name-clash handling.
        /// </summary>
        internal override string NameclashSuffixSeparator
        {
            get { return "_"; }
        }

        #region Field Spec

        /// <summary>
        /// Builds the spec identifying a field by type and name configuration. With a bound type
        /// the key and guid are the type's own. Without one, the guid comes from MD5GuidHelper
        /// applied to the previous reference name, or is AbstractType.UndefinedUniqueId when there
        /// is no previous value either, and a key is created inside the module's key from that
        /// guid.
        /// </summary>
        internal static Spec GetFieldSpec(ESpace eSpace, bool customNameIsSuffix, string customName, AbstractType type, PreviousValue previousType)
        {
            GlobalObjectKey typeKey;
            Guid typeGuid;
            if (type != null)
            {
                typeKey = type.GetGlobalObjectKey();
                typeGuid = type.UniqueId;
            }
            else
            {
                Guid guid = previousType != null ? MD5GuidHelper.ToGuidUsingDefaultEncoding(previousType.PreviousNameUsedInReference) : AbstractType.UndefinedUniqueId;
                typeKey = new GlobalObjectKey(eSpace.Key, ObjectKey.NewKey(guid));
                typeGuid = guid;
            }
            return new Spec(typeKey, typeGuid, customNameIsSuffix, customName, type, previousType);
        }

        /// <summary>
        /// Splits a full name into custom part and suffix flag first, then builds the spec from
        /// those parts.
        /// </summary>
        internal static Spec GetFieldSpec(ESpace eSpace, string name, AbstractType type, PreviousValue previousType)
        {
            bool customNameIsSuffix;
            string customName;
            CalculateCustomNameAndCustomNameIsSuffix(name, type, previousType, out customNameIsSuffix, out customName);
            return GetFieldSpec(eSpace, customNameIsSuffix, customName, type, previousType);
        }

        /// <summary>
        /// Spec of this instance, taken from its stored parts, type, previous value and owning
        /// module.
        /// </summary>
        internal Spec GetFieldSpec()
        {
            return GetFieldSpec(OwnerESpace, CustomNameIsSuffix, CustomName, Type, PreviousTypeValue);
        }

        /// <summary>
        /// The prefix comes from the type, or from the previous type value when the type is null.
        /// With prefix "Customer": "CustomerId" gives suffix true and custom "Id"; "Total" gives
        /// suffix false and custom "Total"; an empty name gives suffix true and an empty custom
        /// part whatever the prefix. StartsWith(string) here is the case-sensitive,
        /// culture-sensitive overload.
        /// </summary>
        internal static void CalculateCustomNameAndCustomNameIsSuffix(string name, AbstractType type, PreviousValue previousType, out bool customNameIsSuffix, out string customName)
        {
            string prefix = GetNamePrefix(type, previousType, AbstractRecordKind<AnonymousStructure.Kind>.Instance);
            if (StringUtils.IsEmpty(name))
            {
                customNameIsSuffix = true;
                customName = string.Empty;
                return;
            }
            if (prefix != null && name.StartsWith(prefix))
            {
                customNameIsSuffix = true;
                customName = name.Substring(prefix.Length);
                return;
            }
            customNameIsSuffix = false;
            customName = name;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Static getter and setter pairs handed to Operations.CreateChangeField so the change
        /// operation can read and write each private field of a given instance.
        /// </summary>
        private static readonly Func<AnonymousStructureAttribute, string> _nameGetter = obj => obj._name;
        private static readonly Action<AnonymousStructureAttribute, string> _nameSetter = (obj, val) => { obj._name = val; };
        private static readonly Func<AnonymousStructureAttribute, AbstractType> _typeGetter = obj => obj._type;
        private static readonly Action<AnonymousStructureAttribute, AbstractType> _typeSetter = (obj, val) => { obj._type = val; };
        private static readonly Func<AnonymousStructureAttribute, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
        private static readonly Action<AnonymousStructureAttribute, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };
        private static readonly Func<AnonymousStructureAttribute, string> _customNameGetter = obj => obj._customName;
        private static readonly Action<AnonymousStructureAttribute, string> _customNameSetter = (obj, val) => { obj._customName = val; };
        private static readonly Func<AnonymousStructureAttribute, bool> _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
        private static readonly Action<AnonymousStructureAttribute, bool> _customNameIsSuffixSetter = (obj, val) => { obj._customNameIsSuffix = val; };
        #endregion

        #region PropertyMetadata constants

        /// <summary>
        /// These metadata objects identify each property to the serializer, the merge match and
        /// OnPropertyUpdate; RefreshState, InnerRefreshState and CallEventsForMergedProperties
        /// compare against these same instances.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, false, true, false, false, false, false, true, false, false);
        public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "", true, true, true, true, false, true, false, true, false, false, false, false, false, false);
        public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, "", true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        public static readonly PropertyMetadata CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, "", false, false, false, false, false, true, false, false, false, false, false, false, false, true);
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, "", false, false, false, false, false, true, false, false, false, false, false, false, false, true);

        #endregion

        #region Collections - IParent support (Metadata)

        /// <summary>
        /// Same getter and setter pattern for the metadata sequence, used by the private Metadata
        /// setter.
        /// </summary>
        private static readonly Func<AnonymousStructureAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<AnonymousStructureAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };

        #endregion

        #region CollectionMetadata constants

        /// <summary>
        /// Describes the metadata child collection, the only collection this class adds;
        /// ChildCollections lists it before the three collections inherited from AbstractAttribute.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false);

        #endregion

        /// <summary>
        /// After the base merge, reorders this attribute's metadata children to follow the matched
        /// foreign attribute unless the match skips that collection; a ChildMoved update is raised
        /// only when MergeOrderWith returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            AnonymousStructureAttribute match = (AnonymousStructureAttribute)this.Match.ForeignObject;
            if (!this.Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null)
            {
                if (this.Metadata.MergeOrderWith(match.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        
        /// <summary>
        /// Yields four collections: this class's metadata collection, then the length, decimals and
        /// default-value collections of AbstractAttribute.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return MetadataCollectionMetadata;
                yield return AbstractAttribute.LengthCollectionMetadata;
                yield return AbstractAttribute.DecimalsCollectionMetadata;
                yield return AbstractAttribute.DefaultValueCollectionMetadata;
            }
        }

        /// <summary>
        /// A metadata child is accepted only if its kind is a metadata kind that also allows this
        /// attribute as its parent; every other collection is decided by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex,childKind);
        }

        /// <exception type="InvalidOperationException">if collectionIndex is not defined
        ///in this class or any of its bases</exception>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the field itself, so before any metadata is added callers see the shared
            // empty sequence.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <exception cref="InvalidOperationException">If collectionIndex is not defined
        ///in this class or any of its bases.</exception>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Before loading fills the metadata collection, MustBeTrue asserts that the current
            // sequence is read-only, or, when the feature flag is set, that it is read-only or
            // that the collection may contain system objects.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects())
                        .MustBeTrue();
                }

                // An empty current sequence is replaced by a new one sized for the items to be
                // loaded. Otherwise every present item must come from a system structure; they are
                // copied into a new sequence sized for both, e.g. 3 loaded plus 2 existing items
                // gives capacity 5.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    _metadata.All(x=>x.FromSystemStructure).MustBeTrue();
                    ISSSequence<AbstractMetadata> oldMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Checks the current sequence, which may be the shared empty one.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return this.Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #region IParent<AbstractMetadata> Members

        /// <summary>
        /// Inside the module's DoModelChangeAffectingScopeCaches block, Initialize turns the
        /// current sequence into one owned by this attribute before Add, and AndCheckResult checks
        /// the result of Add; the after-add hook and the ChildCreated update follow once the block
        /// is done.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <summary>
        /// The index is looked up and checked before removal because OnAfterChildRemoved receives
        /// the position the child had; the ChildDeleted update is raised before that hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                this.Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated collection update carrying the original
        /// change metadata and owner, then runs the after-update hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion

        /// <summary>
        /// Any metadata kind maps to the metadata collection; other kinds defer to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if(kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata; 
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #region C# Constructors

        /// <summary>
        /// Create a new object.
        /// </summary>
        public AnonymousStructureAttribute(AnonymousStructure parent, string name)
            : this((IParent<AnonymousStructureAttribute>)parent, name)
        {
        }

        /// <summary>
        /// Sets the name under the write lock and then runs OnAfterInit; with no type and no
        /// previous value there is no prefix, so the whole name becomes the custom part with the
        /// suffix flag false.
        /// </summary>
        public AnonymousStructureAttribute(IParent<AnonymousStructureAttribute> parent, string name) : base(parent.AsAbstractObject)
        {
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

        /// <summary>
        /// Same as the public constructor but with a given key; the attribute marks it as a model
        /// API constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal AnonymousStructureAttribute(IParent<AnonymousStructureAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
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

        /// <summary>
        /// Same as the type constructor, with a fixed key (a system structure's anonymous
        /// attribute key); a null key lets the base create one.
        /// </summary>
        internal AnonymousStructureAttribute(IParent<AnonymousStructureAttribute> parent, AbstractType type, ObjectKey key) : this(parent, key, (string)null)
        {
            // Binding the type before SetName(type.Name) lets the name be split against that
            // type's prefix; type must not be null.
            this.Type = type;
            this.SetName(type.Name);
        }

        /// <summary>
        /// Builds the field that a spec describes: its previous type, its type and its name
        /// configuration (custom part and suffix flag).
        /// </summary>
        internal AnonymousStructureAttribute(IParent<AnonymousStructureAttribute> parent, Spec spec, ObjectKey key) : this(parent, key, (string)null)
        {
            // Order matters: PreviousTypeValue comes first because assigning a non-null Type
            // clears it again, and both precede RefreshName, which builds the name from whichever
            // of them is bound. Example: custom "Id", suffix true and a type whose prefix is
            // "Order" give "OrderId", before any name-clash adjustment.
            this.PreviousTypeValue = spec.PreviousType;
            this.Type = spec.Type;
            RefreshName(spec.CustomName, spec.CustomNameIsSuffix);
        }

        /// <summary>
        /// Used by the kind when loading or merging; only the metadata field is set here, and the
        /// loader or merge supplies the rest.
        /// </summary>
        private AnonymousStructureAttribute(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the fields in the same order as the undo path of Serialize writes them: name,
        /// type, previous type, custom name, suffix flag, metadata; a null metadata sequence
        /// becomes the empty one.
        /// </summary>
        public AnonymousStructureAttribute(IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out this._name);
            reader.Read(out this._type);
            reader.Read(out this._previousTypeValue);
            reader.Read(out this._customName);
            reader.Read(out this._customNameIsSuffix);
            reader.Read(out this._metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The full name is written only for undo; other serialization stores the custom parts and
        /// type, from which the name is rebuilt.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ForUndo)
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write(_type);
            };
            if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
            {
                writer.Write(_previousTypeValue);
            };
            if (writer.ShouldSerialize(CustomNamePropertyMetadata))
            {
                writer.Write(_customName);
            };
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
            {
                writer.Write(_customNameIsSuffix);
            };
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            };
            // For the compilation-interface hash the bound type's own compilation-interface hash
            // is added, or Guid.Empty when no type is bound.
            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(this.Type == null ? Guid.Empty : this.Type.GetHash(HashType.CompilationInterface).Value);
            }
        }

        /// <summary>
        /// The name is not read here; OnAfterLoad computes it from the custom parts once loading
        /// has finished.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
            _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The full name is written as an attribute only for documentation output.
            if (saver.IsDocSaver)
            {
                saver.AddAttribute(NamePropertyMetadata, this.Name);
            }

            // SaveReference gets both the type and the previous-type metadata; the previous value
            // is written as its own attribute only when no type is bound.
            if (saver.ShouldSave(this, TypePropertyMetadata))
            {
                saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
            };

            if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
            {
                saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            }
            
            if (saver.ShouldSave(this, CustomNamePropertyMetadata))
            {
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);
            };
            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
            {
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            };
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Metadata children are loaded after the base class's children, and only when the
            // loader asks for that collection.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            };
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            };
        }

        /// <summary>
        /// When the bound type is replaced, SetType runs with ReferenceReplaced; if the new object
        /// is not an AbstractType the type becomes null and, for a live attribute, SetType
        /// remembers the old type as PreviousTypeValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_type != null && previousObject == _type)
            {
                AbstractType newTypeValue = newObject as AbstractType;
                SetType(newTypeValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Allowed only while the module does not track changes, as asserted; the type field is
        /// cleared directly, with no referer bookkeeping, previous value or update event.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            OwnerESpace.TrackChanges.MustBeFalse();
            if (_type != null && previousObject == _type)
            {
                _type = null;
            }
        }
        
        /// <summary>
        /// Yields the base class's referred objects first, then the bound type if there is one.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject baseRefered in base.ReferedObjects)
                {
                    yield return baseRefered;
                }

                if (_type != null)
                {
                    yield return _type;
                }
            }
        }

        #endregion

        #region IObjectWithPropertiesReferedByName implementation

        /// <summary>
        /// Acts only when a previous type exists and its previous name equals the renamed object's
        /// new name, ignoring case; in every other case it reports acceptance without changing
        /// anything. On a match the type is bound only if the renamed object is an AbstractType,
        /// the name it is referenced by equals the stored reference name ignoring case, and the
        /// descriptor accepts it; otherwise it refuses.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool rebindAccepted = true;
            string previousNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string newName = renamedObj.AsAbstractObject.Name;

            if (PreviousTypeValue != null && newName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
            {
                AbstractType newType = renamedObj as AbstractType;
                if (newType == null)
                {
                    rebindAccepted = false;
                }
                else if (previousNameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                {
                    // Example: with previous name "Customer", a type renamed to "customer" and
                    // referenced the same way becomes the bound type, and the previous value is
                    // dropped.
                    Type = newType;
                    PreviousTypeValue = null;
                    OnAfterRebind();
                }
                else
                {
                    rebindAccepted = false;
                }
            }
            return rebindAccepted;
        }

        /// <summary>
        /// Notifies the owning module, with the newly bound type, after each successful rebind.
        /// </summary>
        private void OnAfterRebind()
        {
            OwnerESpace.OnReferedByNameNameChange(this.Type);
        }

        /// <summary>
        /// Yields at most one name: the previous type's name while the type is unbound.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }
        #endregion

        /// <summary>
        /// After a merge, raises a property update for each of this class's five properties that
        /// the merge set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(TypePropertyMetadata))
            {
                OnPropertyUpdate(TypePropertyMetadata);
            }

            if (wasSet(PreviousTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            }

            if (wasSet(CustomNamePropertyMetadata))
            {
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }

            if (wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }
        }

        #region Merge

        /// <summary>
        /// Copies each property from the matched foreign attribute unless the match skips it, in
        /// which case the property goes into skippedProperties; the previous type is merged before
        /// the type so the type step can replace it.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AnonymousStructureAttribute matchedObject = (AnonymousStructureAttribute)Match.ForeignObject;

            if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousTypeValue(matchedObject.PreviousTypeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(matchedObject.Name, SetReason.Merge);
            }
            
            if (Match.SkipProperty(TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                // The foreign type is mapped to its local counterpart, and a zombie counterpart
                // counts as missing. If the foreign side had a type but no usable local one
                // exists, a PreviousValue built from the foreign type keeps its name; SetType with
                // the Merge reason then keeps that value for a null type and clears it for a bound
                // one.
                AbstractType foreignValue = matchedObject.Type;
                AbstractType value = foreignValue == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignValue);
                if (value != null && value.IsZombie)
                {
                    value = null;
                }
                if (value == null && foreignValue != null)
                {
                    this.PreviousTypeValue = new PreviousValue(this, foreignValue);
                }
                SetType(value, SetReason.Merge);
            }

            if (Match.SkipProperty(CustomNamePropertyMetadata))
            {
                skippedProperties.Add(CustomNamePropertyMetadata);
            }
            else
            {
                SetCustomName(matchedObject.CustomName, SetReason.Merge);
            }

            if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
            {
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            }
            else
            {
                SetCustomNameIsSuffix(matchedObject.CustomNameIsSuffix, SetReason.Merge);
            }

        }

        #endregion

        #region Setters/Getters

        /// <summary>
        /// Normalizes the text with StringUtils.FixEmptyStringAndRemoveNewLines; only
        /// PropertyChanged goes through NameClash, so merged names are taken as they are. An
        /// unchanged value still re-derives the custom parts.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                value = AbstractObject.NameClash(this, value);
            }
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback sees the old Name and the new value unless the
                    // module suppresses it; the change field is registered while _name still holds
                    // the old value, and the custom parts are re-derived before the update event.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            else
            {
                RefreshNameCacheProperties();
            }
        }

        /// <summary>
        /// HandleTypeChange is asked with the old and new type before anything changes, and the
        /// actions it returns run only after the update event; the new type gains this attribute as
        /// referer before the old type loses it.
        /// </summary>
        private void SetType(AbstractType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    IEnumerable<Action> afterChangeActions = AbstractType.HandleTypeChange(this, _type, value);
                    AbstractType oldValue = _type;
                    Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    if (_type != null)
                    {
                        _type.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }
                    // A null type keeps PreviousTypeValue as it is, except when a reference
                    // replacement removed the type from a live attribute, in which case the old
                    // type is remembered; any non-null type clears PreviousTypeValue.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousTypeValue = new PreviousValue(this, oldValue);
                        }
                    }
                    else
                    {
                        PreviousTypeValue = null;
                    }
                    OnPropertyUpdate(TypePropertyMetadata);
                    if (afterChangeActions != null)
                    {
                        afterChangeActions.Apply(action => action());
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the module's named-reference registry in step: the old previous value is
        /// unregistered and the new one, if any, registered.
        /// </summary>
        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTypeValue = value;
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                    }
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Applies the same text normalization as SetName but no name clash and no name rebuild;
        /// InnerRefreshState rebuilds the name when it sees this property was set.
        /// </summary>
        private void SetCustomName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_customName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCustomNameIsSuffix(bool value, SetReason reason)
        {
            if (_customNameIsSuffix != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Without a stored name the load-time shortcut is tried first; if it is not allowed or
        /// yields null, RefreshName builds the name through SetName, which may record a change and
        /// raise events. RefreshName does nothing during a refresh or custom-part update, so the
        /// getter can still return null.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                if (_name == null && !TryCalculateNameWhileLoading())
                {
                    RefreshName();
                }
                return _name;
            }
        }

        /// <summary>
        /// Public entry point using PropertyChanged, so the name goes through name-clash
        /// resolution.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public AbstractType Type
        {
            get
            {
                return _type;
            }
            set
            {
                SetType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Private setter; SetPreviousTypeValue handles the registry and change tracking.
        /// </summary>
        public PreviousValue PreviousTypeValue
        {
            get
            {
                return _previousTypeValue;
            }
            private set
            {
                SetPreviousTypeValue(value, SetReason.PropertyChanged);
            }
        }

        public string CustomName
        {
            get
            {
                return _customName;
            }
            set
            {
                SetCustomName(value, SetReason.PropertyChanged);
            }
        }

        public bool CustomNameIsSuffix
        {
            get
            {
                return _customNameIsSuffix;
            }
            set
            {
                SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        public override bool IsUserVisible
        {
            get { return false; }
        }

        #region Parent Access
        /// <summary>
        /// Casts the generic parent, so a parent that is not an AnonymousStructure throws
        /// InvalidCastException.
        /// </summary>
        public AnonymousStructure Parent
        {
            get { return (AnonymousStructure)GetParent(); }
        }
        #endregion

        #region AbstractObject Members

        /// <summary>
        /// Runs the action with the parent structure and this attribute.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(this.Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        { return visitor.OnEnter(this); }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        { visitor.OnExit(this); }

        /// <summary>
        /// Built once per instance: the base descriptors followed by the five of this class, copied
        /// into an array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    this.properties = (base.Properties.Concat(NamePropertyDescriptor,
                    TypePropertyDescriptor,
                    PreviousTypeValuePropertyDescriptor,
                    CustomNamePropertyDescriptor,
                    CustomNameIsSuffixPropertyDescriptor)).ToArray();
                }

                return properties;
            }
        }

        #region GetPropertyByName

        /// <exception cref="ArgumentException">if name isn't a valid Property name</exception>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches the exact, case-sensitive name against each of this class's descriptors
            // before falling back to the base lookup, which documents an ArgumentException for
            // unknown names.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }

            if (name == TypePropertyDescriptor.Name)
            {
                return TypePropertyDescriptor;
            }
            if (name == PreviousTypeValuePropertyDescriptor.Name)
            {
                return PreviousTypeValuePropertyDescriptor;
            }

            if (name == CustomNamePropertyDescriptor.Name)
            {
                return CustomNamePropertyDescriptor;
            }

            if (name == CustomNameIsSuffixPropertyDescriptor.Name)
            {
                return CustomNameIsSuffixPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        #endregion

        /// <summary>
        /// Reports a missing type through the type descriptor's mandatory check.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            TypePropertyDescriptor.ValidateMandatory(this, addMessage);
            if (IsUserVisible)
            {
                TypePropertyDescriptor.Validate(this, addMessage, true);
            }
        }

        #region Descriptors

        #region NameProperty

        /// <summary>
        /// Wires the Name property to the Name getter and the public SetName, so edits through the
        /// descriptor get name-clash handling.
        /// </summary>
        public static readonly NamePropertyDescriptor<AnonymousStructureAttribute> NamePropertyDescriptor
        = new NamePropertyDescriptor<AnonymousStructureAttribute>
        (new PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null, null),
        (AnonymousStructureAttribute o) => NamePropertyMetadata,
        obj => obj.Name,
        (obj, val) => obj.SetName(val));

        #endregion

        #region TypeProperty

        /// <summary>
        /// Besides the type getter and setter, this descriptor receives the previous-type getter
        /// and setter.
        /// </summary>
        public static readonly TypePropertyDescriptor<AnonymousStructureAttribute, AbstractType> TypePropertyDescriptor
        = new TypePropertyDescriptor<AnonymousStructureAttribute, AbstractType>
        (new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => null, null),
        (AnonymousStructureAttribute o) => TypePropertyMetadata,
        obj => obj.Type,
        (obj, val) => obj.Type = val,
        obj => obj.PreviousTypeValue,
        (obj, val) => obj.PreviousTypeValue = val);

        #endregion

        #region PreviousTypeValueProperty

        /// <summary>
        /// Links to TypePropertyDescriptor; static fields initialize in textual order, so that
        /// descriptor already exists when this one is created.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AnonymousStructureAttribute> PreviousTypeValuePropertyDescriptor
        = new PreviousValuePropertyDescriptor<AnonymousStructureAttribute>
        (new PropertyDescriptorInfo(PropertyType.PreviousReferenceValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
        (AnonymousStructureAttribute o) => PreviousTypeValuePropertyMetadata,
        obj => obj.PreviousTypeValue,
        TypePropertyDescriptor);

        #endregion

        #region CustomNameProperty

        public static readonly StringPropertyDescriptor<AnonymousStructureAttribute> CustomNamePropertyDescriptor
        = new StringPropertyDescriptor<AnonymousStructureAttribute>
        (new PropertyDescriptorInfo(PropertyType.DisplayName, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null, null),
        (AnonymousStructureAttribute o) => CustomNamePropertyMetadata,
        obj => obj.CustomName,
        (obj, val) => obj.CustomName = val,
        false);

        #endregion

        #region CustomNameIsSuffixProperty

        /// <summary>
        /// The default-value delegate of this descriptor returns false.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<AnonymousStructureAttribute> CustomNameIsSuffixPropertyDescriptor
        = new BooleanPropertyDescriptor<AnonymousStructureAttribute>
        (new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false, null),
        (AnonymousStructureAttribute o) => CustomNameIsSuffixPropertyMetadata,
        obj => obj.CustomNameIsSuffix,
        (obj, val) => obj.CustomNameIsSuffix = val);

        #endregion

        #endregion

        #region ITypePropertyOwner<AbstractType> Members
        ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
        {
            get { return TypePropertyDescriptor; }
        }

        PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
        {
            get { return TypePropertyMetadata; }
        }

        AbstractType IObjectWithTypeProperty.Type
        {
            get { return Type; }
            set { Type = value; }
        }

        /// <summary>
        /// Accepts every type unchanged.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type;
        }
        #endregion

        /// <summary>
        /// Only IIntermediateObject maps to a collection, the metadata one; for any other type the
        /// check runs and nothing is yielded. Being an iterator, the check runs on first
        /// enumeration, not at the call.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            yield break;
        }

        /// <summary>
        /// Same rule as the method above, for direct children.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            yield break;
        }

        #endregion

        #region IParent<AbstractMetadata> Members


        /// <summary>
        /// The private setter registers the change through CreateChangeField only when a different
        /// sequence is assigned.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return this._metadata;
            }
            private set
            {
                if (this._metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }
        #endregion

        #region Model API

        /// <summary>
        /// Through this interface the name can be read but setting it throws NotSupportedException.
        /// </summary>
        string IModelObjectWithName.Name
        {
            get
            {
                return Name;
            }
            set
            {
                throw new NotSupportedException("Name in Anonymous Structure Attributes cannot be set.");
            }
        }

        ServiceStudio.PluginAPI.Model.IType IModelObjectWithType.Type
        {
            get { return Type; }
        }

        /// <summary>
        /// These structure-field members return fixed values: no length, no decimals, not
        /// auto-number, no label, not mandatory; their setters ignore the value.
        /// </summary>
        int? IStructureField.Length
        {
            get { return null; }
            set { }
        }

        int? IStructureField.Decimals
        {
            get { return null; }
            set { }
        }

        bool IStructureField.IsAutoNumber
        {
            get { return false; }
        }

        string IStructureField.Label
        {
            get { return null; }
        }

        bool IStructureField.IsMandatory
        {
            get { return false; }
            set { }
        }

        IStructureType IStructureField.ParentStructure
        {
            // Casts the parent to the plugin structure type.
            get { return (IStructureType)GetParent(); }
        }

        /// <exception cref="InvalidOperationException">if called before load is complete</exception>
        public void ValidateTypeDefinition(global::ServiceStudio.Model.Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
        {
            // A missing type yields the mandatory-type message and stops; otherwise the type
            // validates its own definition.
            if (Type == null)
            {
                addMessage(TypePropertyDescriptor.GetMandatoryValidationMessage(this, obj, prop));
                return;
            }

            Type.ValidateTypeDefinition(obj, prop, addMessage, recursive);
        }

        #endregion

        /// <summary>
        /// An attribute with both a bound type and a previous type is logged with its name, its
        /// parent's name (empty without a parent) and both values, and the previous type is then
        /// dropped.
        /// </summary>
        public void Sanitize()
        {
            if (Type != null && PreviousTypeValue != null)
            {
                this.GetGeneralLogger().LogOperation("Sanitize", $"(#918009) Attribute \"{Name}\" from Anonymous Structure \"{ (Parent != null ? Parent.Name : "")}\" has both [Type = { Type.Name }] and [PreviousTypeValue = { PreviousTypeValue?.ToString() }]");
                PreviousTypeValue = null;
            }
        }
		
        bool IStructureField.IsAppropriateToBeDisplayed(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            // Forwards to the same-named instance methods with the same owner node.
            return this.IsAppropriateToBeDisplayed(owner);
        }

        bool IStructureField.IsPictureField(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            return this.IsPictureField(owner);
        }
		#region Kind
        #region AbstractAttributeKind
        /// <summary>
        /// Every instance reports the single shared Kind.
        /// </summary>
        public sealed override AbstractAttributeKind AbstractAttributeKind { get { return Kind.Instance; } }
        #endregion

        #region Kind
        /// <summary>
        /// Describes this attribute kind: tag and display names, the metadata child collection, the
        /// property list, allowed parents and how instances are created.
        /// </summary>
        public sealed class Kind : AbstractAttributeKind<Kind>
        {
            #region Add as child collection

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            public override string TagName
            {
                get
                {
                    return "AnonymousStructureAttribute";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Attribute";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Loading and merging both create instances through the key-only constructor, leaving
            /// name, type and custom parts to the loader or the merge.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new AnonymousStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new AnonymousStructureAttribute(key);
            }

            /// <summary>
            /// Allowed only where the base rule allows it and the parent kind is the anonymous
            /// structure kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return base.BaseIsAllowedInKind(parentKind)
                    && parentKind == AbstractRecordKind<AnonymousStructure.Kind>.Instance;
            }

            public override bool StoresTextResources { get { return false; } }

            public override bool GenerateScriptingMetadata { get { return false; } }

            public override string DocName
            {
                get
                {
                    return "Attribute";
                }
            }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Pairs each descriptor with its metadata: length, decimals, name, description, type,
            /// mandatory flag, default value, custom name and suffix flag, in that order.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.LengthPropertyDescriptor, AbstractAttribute.LengthPropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DecimalsPropertyDescriptor, AbstractAttribute.DecimalsPropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AnonymousStructureAttribute.NamePropertyDescriptor, AnonymousStructureAttribute.NamePropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DescriptionPropertyDescriptor, AbstractAttribute.DescriptionPropertyMetadataDefault);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AnonymousStructureAttribute.TypePropertyDescriptor, AnonymousStructureAttribute.TypePropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.IsMandatoryPropertyDescriptor, AbstractAttribute.IsMandatoryPropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DefaultValuePropertyDescriptor, AbstractAttribute.DefaultValuePropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AnonymousStructureAttribute.CustomNamePropertyDescriptor, AnonymousStructureAttribute.CustomNamePropertyMetadata);
                    yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>(AnonymousStructureAttribute.CustomNameIsSuffixPropertyDescriptor, AnonymousStructureAttribute.CustomNameIsSuffixPropertyMetadata);
                    yield break;
                }
            }

            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // The kind declares no runtime properties.
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ServerCode; } }
        }
        #endregion
        #endregion
        /// <summary>
        /// Orders attributes by name and, for equal names, by the key of their types; e.g. "Id"
        /// sorts before "Name", and two attributes named "Id" are ordered by their type keys.
        /// </summary>
        internal sealed class Comparer
        {
            public static readonly Comparer Instance = new Comparer();

            private Comparer()
            {
            }

            public int Compare(AnonymousStructureAttribute x, AnonymousStructureAttribute y)
            {
                // object.Equals also returns true for two nulls, so that case gives 0; a single
                // null argument sorts first.
                if (object.Equals(x, y))
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }

                if (x.Name.Equals(y.Name))
                {
                    return Comparer<ObjectKey>.Default.Compare(x.Type.Key, y.Type.Key);
                }

                return Comparer<string>.Default.Compare(x.Name, y.Name);
            }
        }

        #region Spec
        public new partial class Spec : BridaNia.Model.Implementation.AnonymousStructureSpec.Field
        {
            /// <summary>
            /// Adds to the base field description (type key, suffix flag, custom name) the bound
            /// type, its guid and the previous value; typeGuid is the type's unique id or the guid
            /// GetFieldSpec derived without a type.
            /// </summary>
            internal Guid typeGuid;
            internal AbstractType type;
            internal PreviousValue previousType;
            public AbstractType Type
            {
                get { return this.type; }
            }

            public Guid TypeGuid
            {
                get { return this.typeGuid; }
            }

            public PreviousValue PreviousType
            {
                get { return this.previousType; }
            }

            public Spec(GlobalObjectKey typeKey, Guid typeGuid, bool customNameIsSuffix, string customName, AbstractType type, PreviousValue previousType)
                : base(typeKey, customNameIsSuffix, customName)
            {
                this.type = type;
                this.typeGuid = typeGuid;
                this.previousType = previousType;
            }
        }
        #endregion
        #region AnonymousStructureAttributeScopeEntry
        /// <summary>
        /// Scope entry for this attribute: its type is read from the owner on every access, and it
        /// is read-only whenever its parent entry is.
        /// </summary>
        private class AnonymousStructureAttributeScopeEntry : AbstractAttributeScopeEntry
        {
            public override AbstractType Type { get { return Owner.AttributeType; } }
            public override bool IsReadOnly { get { return parent.IsReadOnly; } }
            private AnonymousStructureAttribute Owner
            {
                get { return (AnonymousStructureAttribute)OwnerObject; }
            }

            public AnonymousStructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, AnonymousStructureAttribute owner)
                : base(parent, context, owner)
            {}
        }
        #endregion

        #region ScopeCache
        /// <summary>
        /// A new entry is created on every call.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AnonymousStructureAttributeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new AnonymousStructureAttributeScopeCache(this);
        }

        /// <summary>
        /// The cache adds nothing beyond the entries of the base attribute cache.
        /// </summary>
        private class AnonymousStructureAttributeScopeCache : AbstractAttributeScopeCache
        {
            private AnonymousStructureAttribute Owner
            {
                get { return (AnonymousStructureAttribute)owner; }
            }

            public AnonymousStructureAttributeScopeCache(AnonymousStructureAttribute owner) : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        #region IObjectWithWritableName Members

        /// <summary>
        /// The name is required for this kind.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        #endregion

        #region Other support overrides


        /// <summary>
        /// Computes the name straight from the loaded custom parts and type and assigns the field
        /// without SetName, so no change, name clash or event results.
        /// </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            _name = CalculateName();
        }

        /// <summary>
        /// Rebuilds the name from the stored custom parts.
        /// </summary>
        internal void RefreshName()
        {
            RefreshName(CustomName, CustomNameIsSuffix);
        }

        /// <summary>
        /// Does nothing during a custom-part update or another refresh. With the suffix flag the
        /// name is the current prefix plus the custom part, e.g. prefix "Order" and "Id" give
        /// "OrderId", and a null prefix concatenates as empty, giving "Id". Without the flag the
        /// custom part is the whole name; SetName still applies name clashing.
        /// </summary>
        private void RefreshName(string customName, bool customNameIsSuffix)
        {
            if (!settingName && !refreshingName)
            {
                refreshingName = true;
                try
                {
                    if (customNameIsSuffix)
                    {
                        SetName(GetNamePrefix() + customName);
                    }
                    else
                    {
                        SetName(customName);
                    }
                }
                finally
                {
                    refreshingName = false;
                }
            }
        }

        /// <summary>
        /// Same rule as RefreshName, but it returns the result instead of setting it and applies no
        /// name clash.
        /// </summary>
        private string CalculateName()
        {
            if (!CustomNameIsSuffix)
            {
                return CustomName;
            }
            
            return GetNamePrefix() + CustomName;
        }

        /// <summary>
        /// Returns false, leaving the work to RefreshName, unless the module is loading, the
        /// feature flag is on and no name update is running; otherwise _name is assigned directly
        /// without recording a change.
        /// </summary>
        private bool TryCalculateNameWhileLoading()
        {
            //This is needed to avoid a module being marked as modified when a record is loaded and has a type name suffix equal to the attribute's name. (See ODCS#773)
            if (settingName || refreshingName || !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
            {
                return false;
            }

            _name = CalculateName();
            return _name != null;
        }

        /// <summary>
        /// Derives CustomName and CustomNameIsSuffix from the current name. With prefix "Order",
        /// "OrderId" gives suffix true and "Id", while "Total" gives suffix false and "Total". When
        /// the name lacks the prefix, a type is bound and IsDefaultName accepts it, the name is
        /// reset to the type's base name for calculated names.
        /// </summary>
        private void RefreshNameCacheProperties()
        {
            // settingName stays set for the whole body, so the custom-part setters and the nested
            // SetName below cannot re-enter this method or RefreshName.
            if (!settingName && !settingNameCacheProperties)
            {
                settingName = true;
                try
                {
                    string prefix = GetNamePrefix();
                    if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix))
                    {
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(prefix.Length);
                        return;
                    }

                    CustomNameIsSuffix = false;
                    CustomName = _name;

                    if (Type != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
                    {
                        SetName(Type.GetBaseNameForCalculatedName(this));
                    }
                }
                finally
                {
                    settingName = false;
                }
            }
        }

        /// <summary>
        /// The prefix exposed here is the same one used to build and split the name.
        /// </summary>
        string IObjectWithCalculatedName.NamePrefix
        {
            get { return GetNamePrefix(); }
        }

        private string GetNamePrefix()
        {
            return GetNamePrefix(Type, PreviousTypeValue, AbstractObjectKind);
        }

        /// <summary>
        /// Takes the type's base name for calculated names, or without a type the previous
        /// reference name, or null with neither. A non-empty base name passes through
        /// StringUtils.FixName with the kind's extended-name flag and name limit and is then
        /// trimmed; an empty one is returned unchanged.
        /// </summary>
        private static string GetNamePrefix(global::ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
        {
            string baseName;
            if (nameProvider == null)
            {
                baseName = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
            }
            else
            {
                baseName = nameProvider.GetBaseNameForCalculatedName(kind);
            }

            if (!StringUtils.IsEmpty(baseName))
            {
                baseName = StringUtils.FixName(baseName, kind.HasExtendedName, kind.NameLimit).Trim();
            }

            return baseName;
        }

        /// <summary>
        /// A rename of the bound type rebuilds the name, e.g. if the prefix changes from "Order" to
        /// "Purchase", "OrderId" becomes "PurchaseId"; a non-suffix name stays as it was.
        /// </summary>
        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            if (ReferenceEquals(referedObject, Type))
            {
                RefreshName();
            }
        }

        /// <summary>
        /// Reconciles name and custom parts according to which properties the refresh set; imported
        /// objects first rebuild their name.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                RefreshName();
            }

            // Changed custom parts rebuild the name with settingNameCacheProperties set, so the
            // resulting SetName does not split the name back; the earlier flag value is restored
            // afterwards.
            if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                var before = settingNameCacheProperties;
                settingNameCacheProperties = true;
                RefreshName();
                settingNameCacheProperties = before;
            }

            // For a newly bound type, a literal name that is empty or a default name is replaced
            // by the type's base name; any other name is rebuilt from the custom parts against the
            // new prefix.
            if (wasSet(TypePropertyMetadata))
            {
                if (Type != null)
                {
                    if (!CustomNameIsSuffix && (StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName)))
                    {
                        SetName(Type.GetBaseNameForCalculatedName(this));
                    }
                    else
                    {
                        RefreshName();
                    }

                }
                else if (!settingName)
                {
                    // With the type removed, the current full name is frozen as a literal custom
                    // name, e.g. "OrderId" with suffix "Id" becomes custom name "OrderId" with
                    // suffix false, so the name no longer depends on a prefix.
                    settingName = true;
                    try
                    {
                        CustomNameIsSuffix = false;
                        CustomName = Name;
                    }
                    finally
                    {
                        settingName = false;
                    }
                }
            }

            // A set name re-derives the custom parts from it.
            if (wasSet(NamePropertyMetadata))
            {
                RefreshNameCacheProperties();
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // Load()
            // AfterMerge()
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After import or merge, a live attribute that still has a previous type tries to
                // settle it: a valid bound type simply drops it; otherwise the type is looked up
                // from the previous value. If found, the previous value is cleared and the module
                // notified; if not, the previous value is registered as a named reference of the
                // module.
                if (PreviousTypeValue != null && !IsZombie)
                {
                    if (Type != null)
                    {
                        if (TypePropertyDescriptor.IsValid(this, Type))
                        {
                            PreviousTypeValue = null;
                            OnAfterRebind();
                        }
                        else
                        {
                            // Forgetting PreviousTypeValue in the case the expected value exists.
                            // This fixes bugs 418443, 532771.
                            // I left the IsEmpty conditions because hypothetically this could
                            // cause loss of information when only some of the conditions were true.
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                                OnAfterRebind();
                            }
                        }
                    }
                    else
                    {
                        // With no bound type, the lookup by previous value is the only way to
                        // recover the type; the null result keeps the previous value and registers
                        // it.
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                            OnAfterRebind();
                        }
                    }
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // For imported and merged objects alike, the type descriptor finally coerces the
                // value while keeping the previous one.
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

        #region PropertyDescriptors

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared by every instance; it lists this class's own descriptors,
                // including a wrapper for the metadata children, and PropertyCollection reads it
                // under its lock.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        AbstractAttribute.DescriptionPropertyDescriptor,
                        TypePropertyDescriptor,
                        AbstractAttribute.IsMandatoryPropertyDescriptor,
                        AbstractAttribute.DefaultValuePropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Built once under a lock on the type: length and decimals from the base class
                // first, then this class's descriptors, after which CustomizePropertiesOrder may
                // reorder the combined list.
                lock (typeof(AnonymousStructureAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            AbstractAttribute.LengthPropertyDescriptor,
                            AbstractAttribute.DecimalsPropertyDescriptor
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion


        #region Generic event handlers support

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Reports the elements-metadata feature once when any metadata child's kind has no
            // model feature or a model feature other than elements metadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null ||
                c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion
    }
}
