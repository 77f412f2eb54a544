/*
 * Defines an abstract static record that sits under a referenceable entity. It keeps the record's
 * label, order, active flag and auto-numbered identifier values in line with the entity's
 * attributes, and passes the id of a deleted record to the entity. It adds an image and five
 * author, modified and merged audit fields. Each field has an undo-tracked setter that holds the
 * write lock, plus a property descriptor, binary and undo serialization, XML load and save, and
 * merge handling. It owns a child collection of metadata elements under CollectionIndex.Elements
 * and runs additions, removals and updates through the IParent hooks so scope caches and
 * collection notifications stay in step. Changes should go through the public properties or the
 * private Set methods, because only those record undo and notify; the load paths write the fields
 * directly.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using static ServiceStudio.Undo.Operations;

    public abstract partial class AbstractReferenceableStaticRecord : AbstractStaticRecord,
        IUserVisibleReferenceableElement,
        IObjectWithCustomizableIcon,
        IParent<AbstractMetadata>
    {
        /// <summary>
        /// Passed by reference to GetEffectiveIcon from the Icon getter. Every constructor sets it
        /// to Icon.Empty, and so does any update of the image property, so the effective icon is
        /// worked out again after the custom image changes.
        /// </summary>
        private Icon icon; // cached effective icon (see GetEffectiveIcon)
        /// <summary>
        /// Each concrete subclass supplies its kind here. AbstractStaticRecordKind is sealed
        /// further down to return this value, so subclasses never override it separately.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractReferenceableStaticRecordKind AbstractReferenceableStaticRecordKind { get; }
        #region Name change notifications

        /// <summary>
        /// Runs the base hook first, then keeps the entity's label in step with the record name. It
        /// only does this for renames made through a property edit, and only when the entity has a
        /// Label attribute. The cast assumes the parent is an AbstractReferenceableEntity and
        /// throws InvalidCastException otherwise.
        /// </summary>
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);
            var entity = (AbstractReferenceableEntity)GetParent();

            if (reason == SetReason.PropertyChanged && entity.Label is not null)
            {
                // First throws if this record holds no value for the label attribute, so every
                // record is expected to carry one value per entity attribute.
                var labelValue = GetAttributeValues().Cast<AbstractStaticRecordAttributeValue>().First(v => v.GetAttribute() == entity.Label);
                // A label is rewritten only when its trimmed text is exactly the old name in
                // double quotes. For example, renaming Pending to Open turns "Pending" into
                // "Open", while "Pending order" or an expression that builds the label stays as it
                // is.
                if (labelValue.Value is not null && labelValue.Value.GetText().Trim() == StringUtils.F("\"{0}\"", oldName))
                {
                    labelValue.SetValue(StringUtils.F("\"{0}\"", newName));
                }
            }
        }

        /// <summary>
        /// Fills the defaults for a freshly created record. The label becomes the quoted name if it
        /// is text, the order becomes one past the highest existing integer order, and the active
        /// flag becomes True if it is Boolean. Attributes that are absent or of another type are
        /// left alone. It does nothing when the parent is not an AbstractReferenceableEntity.
        /// </summary>
        public void FillLabelOrderAndIsActive()
        {
            if (GetParent() is not AbstractReferenceableEntity entity)
            {
                return;
            }

            var label = entity.Label;
            if (label is not null)
            {
                if (label.Type.UnderlyingType == TypeKind.Text)
                {
                    // The name is wrapped in double quotes so the stored expression is a text
                    // literal, the same shape OnBeforeNameChange later compares against.
                    SetExpression(this, label, "\"" + Name + "\"");
                }
            }

            var order = entity.OrderBy;
            if (order is not null)
            {
                if (order.Type.UnderlyingType == TypeKind.Integer)
                {
                    var maxOrderValue = GetMaxOrderValue(entity, order);
                    // For example, existing orders "1", "3" and "abc" give a maximum of 3, so this
                    // record gets the expression 4. With no parsable orders the maximum is 0 and
                    // the record gets 1.
                    SetExpression(this, order, (maxOrderValue + 1).ToString());
                }
            }

            var active = entity.IsActive;
            if (active is not null)
            {
                if (active.Type.UnderlyingType == TypeKind.Boolean)
                {
                    // bool.TrueString is "True", written as a Boolean literal expression.
                    SetExpression(this, active, bool.TrueString);
                }
            }
        }

        /// <summary>
        /// Writes the next identifier into the Identifier attribute, but only when the entity
        /// reports that ids should be auto-filled. The value comes from the entity's
        /// CalculateNextIdForRecord. The parent must be an Entity, which is narrower than the check
        /// in FillLabelOrderAndIsActive; for any other parent nothing happens.
        /// </summary>
        public void FillIdAutoNumber()
        {
            if (GetParent() is not Entity entity)
            {
                return;
            }

            if (entity.ShouldAutoFillIds())
            {
                SetExpression(this, entity.Identifier, entity.CalculateNextIdForRecord().ToString());
            }
        }

        /// <summary>
        /// After the base hook, hands this record's identifier to the entity through
        /// SetMaxIdValueForRecords. This happens only when the entity asks for it through
        /// ShouldSetHighestIdEverUsed. It skips when the parent is not an Entity, the entity has no
        /// Identifier, or no long value can be read.
        /// </summary>
        protected override void OnBeforeDelete()
        {
            base.OnBeforeDelete();

            if (GetParent() is not Entity entity || entity.Identifier is null)
            {
                return;
            }

            // The null-conditional chain yields null when no value is found for the identifier or
            // AsLongLiteral gives none, and the check below then skips the update.
            long? idValue = TryToGetValueForAttribute(entity.Identifier)?.AsLongLiteral();

            if (entity.ShouldSetHighestIdEverUsed() && idValue is not null)
            {
                entity.SetMaxIdValueForRecords((long)idValue, true);
            }
        }

        /// <summary>
        /// Scans every static record of the entity for its value of the order attribute and returns
        /// the largest one that parses as an integer after trimming. Empty values and text that
        /// does not parse are ignored. Because the running maximum starts at 0, the result is never
        /// negative. For example, "2", "-5" and "x" give 2, and an entity whose only orders are
        /// negative gives 0.
        /// </summary>
        private static int GetMaxOrderValue(AbstractReferenceableEntity target, AbstractEntityAttribute orderBy)
        {
            var currentMax = 0;

            foreach (AbstractStaticRecord record in target.GetStaticRecords())
            {
                // First throws if any record lacks a value for the order attribute.
                var value = (AbstractStaticRecordAttributeValue)record.GetAttributeValues().First(v => ((AbstractStaticRecordAttributeValue)v).GetAttribute() == orderBy);
                int valueAsInt;
                // Parses with NumberStyles.Integer and the shared Constants.IntegerFormatProvider,
                // so only plain signed whole numbers count. Decimal text such as "2.5" is skipped.
                if (value.Value is not null && int.TryParse(value.Value.GetText().Trim(), System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out valueAsInt))
                {
                    currentMax = Math.Max(currentMax, valueAsInt);
                }
            }

            return currentMax;
        }

        /// <summary>
        /// Finds the value object for the given attribute in the record and replaces its expression
        /// text. It throws through First when the record has no value for that attribute. All the
        /// Fill methods and the public overload rely on it.
        /// </summary>
        private static void SetExpression(AbstractReferenceableStaticRecord record, AbstractEntityAttribute attribute, string text)
        {
            var labelValue = record.GetAttributeValues().Cast<AbstractStaticRecordAttributeValue>().First(v => v.GetAttribute() == attribute);

            labelValue.SetValue(text);
        }

        /// <summary>
        /// Public entry point to the static helper, applied to this record.
        /// </summary>
        public void SetExpression(AbstractEntityAttribute attribute, string text)
        {
            SetExpression(this, attribute, text);
        }

        /// <summary>
        /// Returns the raw expression text for the attribute, or null when the value has no
        /// expression. Like the setter, it throws if the record has no value for that attribute.
        /// </summary>
        public string GetExpressionText(AbstractEntityAttribute attribute)
        {
            var labelValue = GetAttributeValues().Cast<AbstractStaticRecordAttributeValue>().First(v => v.GetAttribute() == attribute);
            return labelValue.Value?.GetText();
        }
        #endregion

        #region Icon management
        /// <summary>
        /// Reads through the cached field, falling back to the base icon as GetEffectiveIcon
        /// decides.
        /// </summary>
        public override Icon Icon => this.GetEffectiveIcon(base.Icon, ref this.icon);

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            // if the custom icon is removed, the default icon needs to be updated
            if (metadata == ImagePropertyMetadata)
            {
                this.icon = Icon.Empty;
            }
        }
        #endregion
    }

    public abstract partial class AbstractReferenceableStaticRecord
    {
        /// <summary>
        /// Per-instance cache of the full descriptor list, filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region Serialized/Internal fields

        /// <summary>
        /// Raw custom icon bytes, held as an element rather than an XML attribute (see
        /// LoadPropertyElements).
        /// </summary>
        private byte[] _image;

        /// <summary>
        /// Each field has a static getter and setter pair that is handed to CreateChangeField, so
        /// the undo operation can read and later restore the field on any instance.
        /// </summary>
        private static readonly Func<AbstractReferenceableStaticRecord, byte[]> _imageGetter = (obj) => obj._image;
        private static readonly Action<AbstractReferenceableStaticRecord, byte[]> _imageSetter = (obj, val) => obj._image = val;

        /// <summary>
        /// Compares the arrays by reference, so assigning a new array with the same bytes still
        /// records a change. The undo entry is created before the field is overwritten so it
        /// captures the old value, and all of it runs under the write lock, which is released even
        /// if notification throws.
        /// </summary>
        private void SetImage(byte[] value, SetReason reason)
        {
            if (_image != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    this.OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _createdBy;

        private static readonly Func<AbstractReferenceableStaticRecord, string> _createdByGetter = (obj) => obj._createdBy;
        private static readonly Action<AbstractReferenceableStaticRecord, string> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// The value is normalized by FixEmptyStringAndRemoveNewLines before the comparison, so
        /// input that normalizes to the current value records no undo step and sends no
        /// notification.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    this.OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _lastModifiedBy;

        private static readonly Func<AbstractReferenceableStaticRecord, string> _lastModifiedByGetter = (obj) => obj._lastModifiedBy;
        private static readonly Action<AbstractReferenceableStaticRecord, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        /// <summary>
        /// Same pattern as SetCreatedBy: normalize, compare, then record undo, assign and notify
        /// under the write lock.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private DateTime _lastModifiedDate;

        private static readonly Func<AbstractReferenceableStaticRecord, DateTime> _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;
        private static readonly Action<AbstractReferenceableStaticRecord, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        /// <summary>
        /// DateTime values are compared by value with no normalization; an identical timestamp is a
        /// no-op.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _lastMergedBy;

        private static readonly Func<AbstractReferenceableStaticRecord, string> _lastMergedByGetter = (obj) => obj._lastMergedBy;
        private static readonly Action<AbstractReferenceableStaticRecord, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        /// <summary>
        /// Same normalize, compare, record and notify sequence as the other string setters.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private DateTime _lastMergedDate;

        private static readonly Func<AbstractReferenceableStaticRecord, DateTime> _lastMergedDateGetter = (obj) => obj._lastMergedDate;
        private static readonly Action<AbstractReferenceableStaticRecord, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        /// <summary>
        /// Same as SetLastModifiedDate, for the merge timestamp.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Abstract members

        /// <summary>
        /// Sealed so the base kind always matches the referenceable kind a subclass declares.
        /// </summary>
        public sealed override AbstractStaticRecordKind AbstractStaticRecordKind => this.AbstractReferenceableStaticRecordKind;

        #endregion

        #region Public properties

        /// <summary>
        /// Every public setter passes SetReason.PropertyChanged, which tells these edits apart from
        /// merge-driven changes made through the same Set methods.
        /// </summary>
        public byte[] Image
        {
            get => _image;
            set => SetImage(value, SetReason.PropertyChanged);
        }

        public string CreatedBy
        {
            get => _createdBy;
            set => SetCreatedBy(value, SetReason.PropertyChanged);
        }

        public string LastModifiedBy
        {
            get => _lastModifiedBy;
            set => SetLastModifiedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastModifiedDate
        {
            get => _lastModifiedDate;
            set => SetLastModifiedDate(value, SetReason.PropertyChanged);
        }

        public string LastMergedBy
        {
            get => _lastMergedBy;
            set => SetLastMergedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastMergedDate
        {
            get => _lastMergedDate;
            set => SetLastMergedDate(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Appends the six descriptors of this class to the base list and turns the result into an
        /// array once per instance. Later reads return the same array, so the list is fixed after
        /// the first access.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (this.properties is null)
                {
                    this.properties = base.Properties.Concat(
                        ImagePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor
                    ).ToArray();
                }

                return this.properties;
            }
        }

        /// <summary>
        /// Matches the six local descriptor names with exact, case-sensitive string equality before
        /// delegating to the base for every other name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ImagePropertyDescriptor.Name)
            {
                return ImagePropertyDescriptor;
            }

            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }

            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }

            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }

            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }

            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }


        /// <summary>
        /// Exposes the static image descriptor to code that works through
        /// IObjectWithCustomizableIcon.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;
        #endregion
    }

    public abstract partial class AbstractReferenceableStaticRecord
    {
        #region Children management

        /// <summary>
        /// Starts as an empty placeholder sequence. It is replaced by a real sequence owned by this
        /// record when the first child is added or when loading prepares the collection.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        private static readonly Func<AbstractReferenceableStaticRecord, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
        private static readonly Action<AbstractReferenceableStaticRecord, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// The private setter records an undo change but takes no lock and raises no notification;
        /// callers such as AddChild run it inside their own change scope.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get => this._metadata;
            private set
            {
                if (this._metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }

        /// <summary>
        /// After the base merge, reorders the metadata children to follow the foreign object's
        /// order unless the match skips the Elements collection. It raises ChildMoved only when
        /// MergeOrderWith reports that the order actually changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            var foreignObj = (AbstractReferenceableStaticRecord)this.Match.ForeignObject;

            if (!this.Match.SkipProperty(CollectionIndex.Elements) && 
                this.Metadata is not null &&
                this.Metadata.MergeOrderWith(foreignObj.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// The Elements collection accepts only metadata kinds, and only those whose kind allows
        /// this record as a parent; other collections defer to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Elements)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, which may still be the empty placeholder.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Elements)
            {
                return this._metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the metadata sequence before loading children. The debug checks expect the
        /// read-only placeholder, or system objects when the feature flag allows them. An empty
        /// placeholder is swapped for a sequence sized to capacity. Otherwise the existing
        /// system-structure items are copied into a larger sequence and stay first. For example, 2
        /// system items and capacity 5 give a sequence of capacity 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Elements)
            {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else
                {
                    DebugExtensions.MustBeTrue(this._metadata.IsReadOnly);
                }

                if (Collections.IsEmpty(this._metadata))
                {
                    this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));
                    var tmp = this._metadata;
                    this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tmp.Count);
                    this._metadata.AddAll(tmp);
                }
                // Returns early so the base never also initializes the Elements collection.
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Reports emptiness of the metadata sequence for Elements; true for the untouched
        /// placeholder.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Elements)
            {
                return this.Metadata.IsEmpty();
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Runs inside DoModelChangeAffectingScopeCaches so scope caches see the change. The
        /// placeholder is first turned into a real sequence, then the child is added, and
        /// AndCheckResult checks that Add succeeded. OnAfterChildAdded runs before the ChildCreated
        /// notification, both outside the scoped change.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Looks up and checks the child's index before removal, so OnAfterChildRemoved receives
        /// the position the child used to hold. The removal runs in the scoped change with lazy
        /// loading off. Unlike AddChild, the collection notification comes before the after-hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            C5.IList<AbstractMetadata> childrenList = this.Metadata;
            int indexInParent = childrenList.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                childrenList.RemoveAt(indexInParent);
            });

            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child change as ChildUpdated on the metadata collection, passing along the
        /// original metadata, owner and change-tracking flag, then runs the after-update hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Returns the metadata collection metadata for every child, as this record has one child
        /// collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the metadata sequence whichever child is passed.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        /// <summary>
        /// Routes every metadata kind to the Elements collection; other kinds go to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion
    }

    public abstract partial class AbstractReferenceableStaticRecord
    {
        /// <summary>
        /// These three lists are static, so one copy is shared by every instance of this class and
        /// of subclasses that do not override the properties that fill them.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Metadata

        /// <summary>
        /// The static metadata objects identify each property to serialization, XML save and load,
        /// merge and update notifications; their positional flags are read by PropertyMetadata
        /// itself.
        /// </summary>
        public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptors read and write through the public properties, so edits made through a
        /// descriptor go through the Set methods and are undoable. The icon descriptor also carries
        /// its "Default Icon" and "Custom Icon" captions.
        /// </summary>
        public static readonly PropertyDescriptor ImagePropertyDescriptor = new IconPropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, true, false, false, (_) => null, null), (_) => ImagePropertyMetadata, (obj) => obj.Image, (obj, val) => obj.Image = val, "Default Icon", "Custom Icon");

        public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (_) => null, null), (_) => CreatedByPropertyMetadata, (obj) => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

        public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (_) => null, null), (_) => LastModifiedByPropertyMetadata, (obj) => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

        /// <summary>
        /// Date descriptors report default(DateTime) as their default value, where the string
        /// descriptors report null.
        /// </summary>
        public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (_) => default(DateTime), null), (_) => LastModifiedDatePropertyMetadata, (obj) => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

        public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (_) => null, null), (_) => LastMergedByPropertyMetadata, (obj) => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

        public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStaticRecord>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (_) => default(DateTime), null), (_) => LastMergedDatePropertyMetadata, (obj) => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

        /// <summary>
        /// Describes the Elements collection that holds metadata children, typed to
        /// AbstractMetadataKind; AddChild, merge, load and save all refer to it.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Elements, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        #endregion

        #region Constructors of the C# class

        /// <summary>
        /// Each constructor resets the icon cache and installs the empty metadata placeholder, so
        /// Icon and Metadata are usable before anything is loaded.
        /// </summary>
        protected AbstractReferenceableStaticRecord(AbstractObject parent, string name)
            : base(parent, name)
        {
            icon = Icon.Empty;
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor that does the same icon and metadata setup as the others.
        /// </summary>
        protected AbstractReferenceableStaticRecord(ObjectKey key)
            : base(key)
        {
            icon = Icon.Empty;
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        protected internal AbstractReferenceableStaticRecord(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name)
        {
            icon = Icon.Empty;
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Restores the fields from an undo snapshot in a fixed order: image, created by, last
        /// modified by and date, last merged by and date, then metadata. That order must match the
        /// order in which they were written; Serialize uses the same sequence. A null metadata
        /// sequence is replaced by the placeholder so later code can assume it is not null.
        /// </summary>
        protected AbstractReferenceableStaticRecord(IUndoDeserializer reader)
            : base(reader)
        {
            icon = Icon.Empty;
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _image);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out this._metadata);
            if (this._metadata == null) { this._metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }
        #endregion

        #region Save/Load to disk

        /// <summary>
        /// Writes the base state first, then each field and the metadata sequence only when the
        /// writer's ShouldSerialize allows it. The order stays the same as the reads in the
        /// deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ImagePropertyMetadata))
            {
                writer.Write(_image);
            }

            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }

            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }

            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }

            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }

            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            }
        }

        /// <summary>
        /// Loads the five audit fields from XML attributes straight into the fields, with no undo
        /// records or notifications; the image is read separately as an element.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// Writes the five audit fields as XML attributes, each only when ShouldSave approves it
        /// for this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }

            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }

            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }

            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }

            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        #region Property Elements

        /// <summary>
        /// Reads the image bytes from a binary child element, mirroring SavePropertyElements.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);

            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        /// <summary>
        /// Writes the image as an element only when ShouldSave allows it.
        /// </summary>
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);

            if (saver.ShouldSave(this, ImagePropertyMetadata))
            {
                saver.AddElement(ImagePropertyMetadata, _image);
            }
        }
        #endregion

        #region Children

        /// <summary>
        /// Loads the metadata children into the Elements collection when the loader asks for it;
        /// InitializeCollectionDuringLoad prepares the target sequence.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Elements);
            }
        }

        /// <summary>
        /// Saves the metadata children and passes the current count along with the sequence.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion
        #endregion

        #region Merge

        /// <summary>
        /// Allow the static entity to update the merge-specific properties by calling the necessary events after the merge.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After the base handles inherited properties, raises OnPropertyUpdate for each of the
            // six fields that wasSet reports as set by the merge.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ImagePropertyMetadata))
            {
                OnPropertyUpdate(ImagePropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// For each of the six fields, either records it in skippedProperties when the match says
        /// to skip it, or copies the foreign object's value through its Set method with
        /// SetReason.Merge. That copy records undo and notifies only when the value differs. The
        /// foreign object is cast to this type.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreignObj = (AbstractReferenceableStaticRecord)this.Match.ForeignObject;

            if (this.Match.SkipProperty(ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                SetImage(foreignObj.Image, SetReason.Merge);
            }

            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge);
            }
        }

        /// <summary>
        /// Built once and shared statically: the six field descriptors plus a wrapper that shows
        /// the Elements children under the name Metadata.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ImagePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Elements, "Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Under a lock on the type, builds the inherited list, which holds only the name
        /// descriptor, appends the specific descriptors, and lets CustomizePropertiesOrder
        /// rearrange the result. The finished list is kept and returned on every later call.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractReferenceableStaticRecord))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            AbstractStaticRecord.NamePropertyDescriptor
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

        #region Feature detection

        /// <summary>
        /// Reports the ElementsMetadata feature, once and with no descriptor, when any metadata
        /// child's kind has no feature or a feature other than ElementsMetadata. For example,
        /// children whose features are ElementsMetadata and null report it; children that all have
        /// ElementsMetadata, or no children at all, do not.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        #region Scope cache
        /// <summary>
        /// Scope cache for this record type; it adds no entries beyond those of the base
        /// static-record cache.
        /// </summary>
        protected class AbstractReferenceableStaticRecordScopeCache : AbstractStaticRecordScopeCache
        {
            private AbstractReferenceableStaticRecord Owner => (AbstractReferenceableStaticRecord)this.owner;

            public AbstractReferenceableStaticRecordScopeCache(AbstractReferenceableStaticRecord owner)
                    : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for this record type, with a typed Owner accessor over the base owner
        /// object.
        /// </summary>
        protected class AbstractReferenceableStaticRecordScopeEntry : AbstractStaticRecordScopeEntry
        {
            private AbstractReferenceableStaticRecord Owner => (AbstractReferenceableStaticRecord)this.OwnerObject;

            public AbstractReferenceableStaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceableStaticRecord owner)
                : base(parent, context, owner)
            { }
        }
        #endregion
    }
}
