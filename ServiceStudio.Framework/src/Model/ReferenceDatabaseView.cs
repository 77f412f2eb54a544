/*
 * Models a database view that lives inside a Reference. It adds nine values to the base
 * database-view element: creator, last modifier and date, last merger and date, original key and
 * name, and two signature Guids. Every normal write goes through a private Set method. That method
 * normalizes strings, skips equal values, takes the write lock, calls Operations.CreateChangeField
 * with raw-field accessor delegates, assigns the field and raises OnPropertyUpdate. Values also
 * come in from the XML loader (the key only in the critical pass), from the undo deserializer and
 * from merges against a foreign object. They go out through the XML saver and the binary
 * serializer. The nested Kind supplies type-wide metadata, and the static constructor builds the
 * accessors, metadata and descriptors that all these paths share.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;

using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceDatabaseView : AbstractDatabaseView, ITopLevelReferenceElement
    {
        /// <summary>
        /// Backing fields for the nine values this class adds. Outside loading, undo
        /// deserialization and the raw accessor delegates, they change only through the matching
        /// Set method, so a write always passes the equality check, the lock and the change-field
        /// call first.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private ObjectKey _originalKey;
        private string _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Getter delegates that read the backing fields directly. Each one goes to
        /// Operations.CreateChangeField together with its setter partner, so that call can read and
        /// write the raw field without going through the public property, its string normalization
        /// or its update notification.
        /// </summary>
        private static readonly Func<ReferenceDatabaseView, string> _createdByGetter;
        private static readonly Func<ReferenceDatabaseView, string> _lastModifiedByGetter;
        private static readonly Func<ReferenceDatabaseView, DateTime> _lastModifiedDateGetter;
        private static readonly Func<ReferenceDatabaseView, string> _lastMergedByGetter;
        private static readonly Func<ReferenceDatabaseView, DateTime> _lastMergedDateGetter;
        private static readonly Func<ReferenceDatabaseView, ObjectKey> _originalKeyGetter;
        private static readonly Func<ReferenceDatabaseView, string> _originalNameGetter;
        private static readonly Func<ReferenceDatabaseView, Guid> _fullSignatureHashGetter;
        private static readonly Func<ReferenceDatabaseView, Guid> _compatibilitySignatureHashGetter;
        /// <summary>
        /// Setter delegates that assign the raw fields. Unlike the public setters, they apply no
        /// normalization, equality check, lock or OnPropertyUpdate, so anything that writes through
        /// them gets a bare field assignment.
        /// </summary>
        private static readonly Action<ReferenceDatabaseView, string> _createdBySetter;
        private static readonly Action<ReferenceDatabaseView, string> _lastModifiedBySetter;
        private static readonly Action<ReferenceDatabaseView, DateTime> _lastModifiedDateSetter;
        private static readonly Action<ReferenceDatabaseView, string> _lastMergedBySetter;
        private static readonly Action<ReferenceDatabaseView, DateTime> _lastMergedDateSetter;
        private static readonly Action<ReferenceDatabaseView, ObjectKey> _originalKeySetter;
        private static readonly Action<ReferenceDatabaseView, string> _originalNameSetter;
        private static readonly Action<ReferenceDatabaseView, Guid> _fullSignatureHashSetter;
        private static readonly Action<ReferenceDatabaseView, Guid> _compatibilitySignatureHashSetter;
        /// <summary>
        /// One metadata object per added property. The same instances are passed to the loader, the
        /// XML saver, the binary writer, Match.SkipProperty, wasSet and OnPropertyUpdate, so across
        /// all these paths a property is identified by this reference.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        /// <summary>
        /// Descriptors whose read and write lambdas go through the public properties. A write made
        /// through a descriptor therefore gets the same normalization, equality check, change
        /// record and notification as a direct assignment, always with SetReason.PropertyChanged.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceDatabaseView> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceDatabaseView> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceDatabaseView> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceDatabaseView> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceDatabaseView> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceDatabaseView, ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceDatabaseView> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceDatabaseView, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceDatabaseView, Guid> CompatibilitySignatureHashPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for the Properties getter: null until first read, then the base
        /// descriptors followed by the nine own ones, reused on every later read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Caches shared by the whole type, filled by SpecificPropertyCollection and
        /// PropertyCollection. The same List objects are handed to every instance, so a change made
        /// to one of them is seen everywhere.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Kind

        /// <summary>
        /// The singleton class that defines all the relevant metadata about ReferenceDatabaseView class, i.e.
        /// allowed children, allowed parents, properties, whether it creates a scopeentry, etc.
        /// </summary>
        public sealed class Kind: Model.AbstractDatabaseViewKind<Kind>
        {
            /// <see cref="AbstractObjectKind.TagName"/>
            public override string TagName => "ReferenceDatabaseView";

            /// <see cref="Model.AbstractObjectKind.DisplayName"/>
            public override string DisplayName => "ReferenceDatabaseView";

            /// <see cref="AbstractObjectKind.CreateInstanceFromLoader(ObjectKey)"/>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new ReferenceDatabaseView(key);

            /// <see cref="AbstractObjectKind.CreateInstanceOnMerge(ObjectKey)"/>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new ReferenceDatabaseView(key);

            /// <see cref="AbstractObjectKind.IsAllowedInKind"/>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;

            /// <see cref="AbstractObjectKind.ModelFeature"/>
            public override ModelFeature ModelFeature => ModelFeatures.ModelFeatures.ReferenceDatabaseView;

            /// <see cref="AbstractObjectKind.IsTopLevelReferenceElement"/>
            public override bool IsTopLevelReferenceElement => true;

            /// <see cref="AbstractObjectKind.SoftwareUnitClass"/>
            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.DEPENDENCY_ELEMENT;

            /// <see cref="AbstractObjectKind.Properties"/>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                // Yields twelve pairs: Name, Description and Folder from the base, then the nine
                // own properties in field order. Description is paired with
                // DescriptionPropertyMetadataDefault, while every other pair uses the metadata
                // declared for that property.
                get
                {
                    yield return Pair.Create(NamePropertyDescriptor as PropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create(DescriptionPropertyDescriptor as PropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create(FolderPropertyDescriptor as PropertyDescriptor, FolderPropertyMetadata);
                    // Each pair ties a descriptor to the metadata object that the loader, saver
                    // and merge code use for that same property, so a new property needs its pair
                    // here as well as its field, Set method, metadata and descriptor.
                    yield return Pair.Create(CreatedByPropertyDescriptor as PropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create(LastModifiedByPropertyDescriptor as PropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create(LastModifiedDatePropertyDescriptor as PropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create(LastMergedByPropertyDescriptor as PropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create(LastMergedDatePropertyDescriptor as PropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create(OriginalKeyPropertyDescriptor as PropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create(OriginalNamePropertyDescriptor as PropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create(FullSignatureHashPropertyDescriptor as PropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create(CompatibilitySignatureHashPropertyDescriptor as PropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <see cref="AbstractObjectKind.RuntimeProperties"/>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            /// <see cref="AbstractObjectKind.Children"/>
            public override IEnumerable<CollectionMetadata> Children => Enumerable.Empty<CollectionMetadata>();

            /// <summary>
            /// Imports all the necessary stuff.
            /// </summary>
            /// <see cref="AbstractObjectKind.CreateReferenceOnImport"/>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) =>
                base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);

            /// <see cref="AbstractObjectKind.SetAdditionalData"/>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Base additional data is set first. The ITopLevelReferenceElement data is then
                // added through ImportExtensions with the same setter and forReference flag, so
                // both sets reach one additionalDataSetter.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ImportExtensions.SetAdditionalData(self as ITopLevelReferenceElement, additionalDataSetter, forReference);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the shared singleton kind, the same instance that the conversion class below
        /// reports as its source and perceived target, so kind checks that compare these instances
        /// match.
        /// </summary>
        public sealed override AbstractDatabaseViewKind AbstractDatabaseViewKind => AbstractDatabaseViewKind<Kind>.Instance;

        #region CreatedBy

        /// <summary>
        /// Sets the Created By property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalizing comes before the comparison. A value that
            // FixEmptyStringAndRemoveNewLines turns into the current value counts as equal, so it
            // creates no change record and no notification.
            value = value.FixEmptyStringAndRemoveNewLines();

            // Equal values return at once without taking the lock. This also makes a merge whose
            // foreign value matches the local one do nothing for this property.
            if (_createdBy != value)
            {
                // The write lock covers the change-field call, the assignment and the notification
                // together. The finally block releases it even if one of the three throws.
                EnterWriteLock();
                try
                {
                    // Runs before the assignment, so while it executes the getter delegate still
                    // returns the old value. Moving it below the assignment would show it only the
                    // new value.
                    Operations.CreateChangeField<ReferenceDatabaseView, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    // Listeners are told only after the field already holds the new value, so a
                    // handler that reads CreatedBy sees the updated string.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region LastModifiedBy

        /// <summary>
        /// Sets the Last Modified By property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Same sequence as SetCreatedBy: normalize, compare, lock, call CreateChangeField with
            // the raw accessors, assign, notify, unlock in finally.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceDatabaseView, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region LastModifiedDate

        /// <summary>
        /// Sets the Last Modified Date property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime values get no normalization. The != check compares ticks only and ignores
            // DateTimeKind, so a value with the same ticks but a different Kind counts as equal
            // and leaves the stored Kind unchanged.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // Called while the field still holds the previous date, as in every Set method
                    // of this class.
                    Operations.CreateChangeField<ReferenceDatabaseView, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region LastMergedBy

        /// <summary>
        /// Sets the Last Merged By property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Normalized like the other author strings before the comparison, so the stored
            // LastMergedBy value always reflects FixEmptyStringAndRemoveNewLines.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceDatabaseView, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region LastMergedDate

        /// <summary>
        /// Sets the Last Merged Date property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // Same tick-based comparison as SetLastModifiedDate. Merging a date equal in ticks
            // leaves the field, its Kind and the listeners untouched.
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceDatabaseView, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region OriginalKey

        /// <summary>
        /// Sets the Original Key property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            // Keys are not normalized. The check relies on the != operator of ObjectKey, so a key
            // equal under that operator is not stored again and raises no update.
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    // Records the change with the raw key accessors before the new key replaces
                    // the old one.
                    Operations.CreateChangeField<ReferenceDatabaseView, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region OriginalName

        /// <summary>
        /// Sets the Original Name property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetOriginalName(string value, SetReason reason)
        {
            // Handled like the other strings: normalized, compared, then recorded and assigned
            // under the write lock.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceDatabaseView, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region FullSignatureHash

        /// <summary>
        /// Sets the FullSignatureHash property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            // Guids are compared by value, so writing the same Guid twice produces only one change
            // record and one notification.
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    // Gets the raw Guid accessors and the descriptor's CSharp type, as the other
                    // Set methods do for their fields.
                    Operations.CreateChangeField<ReferenceDatabaseView, Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);

                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #region CompatibilitySignatureHash

        /// <summary>
        /// Sets the CompatibilitySignatureHash property.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="reason">The reason why the property is being set.</param>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            // Same value comparison as SetFullSignatureHash. Only a different Guid reaches the
            // lock and the change call.
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceDatabaseView, Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);

                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion
        #endregion

        #region Containment

        /// <summary>
        /// The getters read the fields without taking a lock. The setters always pass
        /// SetReason.PropertyChanged, while MergeRegularProperties calls the Set methods directly
        /// with SetReason.Merge.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// OriginalKey is set by the public constructor and is checked as mandatory in
        /// ValidateProperties. The loader reads it in the critical pass rather than with the other
        /// attributes.
        /// </summary>
        public ObjectKey OriginalKey
        {
            get => _originalKey;
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        public string OriginalName
        {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Both signature Guids hold default(Guid) until a loader, merge, undo read or assignment
        /// sets them. Their descriptors also report default(Guid) as their default.
        /// </summary>
        public Guid FullSignatureHash
        {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        public Guid CompatibilitySignatureHash
        {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// A direct cast: it throws InvalidCastException if the parent is a non-null object of
        /// another type, and returns null when there is no parent. Kind.IsAllowedInKind accepts
        /// only the Reference kind as parent, which is what the cast relies on.
        /// </summary>
        public Reference Parent => (Reference)GetParent();
        #endregion

        #region Operations

        /// <see cref="ParentDependentAction.Execute(AbstractObject)"/>
        public sealed override void Execute(ParentDependentAction action)
        {
            // Hands the action the typed Reference parent together with this element, so the
            // action gets both without casting.
            action.Execute(Parent, this);
        }


        #region Visitor Methods

        /// <see cref="AbstractObject.Accept(Visitor)"/>
        [DebuggerNonUserCodeAttribute()] //Prevents the debugger from stepping through this method when "Just My Code" debugging is enabled.
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: calling Visit with this typed instance selects the visitor overload
            // for ReferenceDatabaseView rather than a base-class one.
            visitor.Visit(this);
        }

        /// <see cref="AbstractObject.CallOnEnterOfVisitor(RecursiveVisitor)"/>
        [DebuggerNonUserCodeAttribute()] //Prevents the debugger from stepping through this method when "Just My Code" debugging is enabled.
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Returns the visitor's own result from OnEnter, so the recursive visitor decides from
            // it how to go on with this element.
            return visitor.OnEnter(this);
        }

        /// <see cref="AbstractObject.CallOnExitOfVisitor(RecursiveVisitor)"/>
        [DebuggerNonUserCodeAttribute()] //Prevents the debugger from stepping through this method when "Just My Code" debugging is enabled.
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Counterpart of CallOnEnterOfVisitor, giving the recursive visitor the typed element
            // when it leaves this node.
            visitor.OnExit(this);
        }
        #endregion

        #region Properties
        /// <see cref="AbstractObject.Properties"/>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first read: the base descriptors are followed by the nine own ones and
                // turned into an array with ToArray, so later reads return the same array without
                // running Concat again.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor
                    }).ToArray();
                }
                // Every later call returns the cached array, so changes to base.Properties after
                // the first read are not seen by this instance.
                return properties;
            }
        }

        /// <see cref="AbstractObject.GetPropertyByName(string)"/>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Compares against the nine own descriptor names in declaration order and returns the
            // first match. A name matching none of them, including inherited properties such as
            // Name, falls through to the base lookup at the end.
            if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;
            if (name == OriginalKeyPropertyDescriptor.Name)
                return OriginalKeyPropertyDescriptor;
            if (name == OriginalNamePropertyDescriptor.Name)
                return OriginalNamePropertyDescriptor;
            if (name == FullSignatureHashPropertyDescriptor.Name)
                return FullSignatureHashPropertyDescriptor;
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
                return CompatibilitySignatureHashPropertyDescriptor;

            // Reached only when no own descriptor matched; the base decides the result for
            // inherited or unknown names.
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validate
        /// <see cref="AbstractObject.ValidateProperties(Action{VerifyMessage})"/>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base validation runs first. Of the nine added properties, only OriginalKey is
            // checked as mandatory here, so an empty author, date, name or hash adds no message
            // from this method.
            base.ValidateProperties(addMessage);

            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region Loading
        /// <see cref="AbstractObject.LoadPropertyAttributes(IObjectAttributeReader)"/>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // The fields are assigned directly, bypassing the Set methods. Loaded values therefore
            // skip string normalization, the equality check, the change record and
            // OnPropertyUpdate, and are stored exactly as the loader returns them. OriginalKey is
            // absent here because LoadCriticalPropertyAttributes reads it.
            base.LoadPropertyAttributes(loader);

            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <see cref="AbstractObject.LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader)"/>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);

            // The only added field read in the critical pass. Code that needs the original key
            // early can rely on it being loaded apart from the other attributes.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        #endregion

        #region Serialization
        /// <see cref="AbstractObject.SavePropertyAttributes(IXmlSerializer)"/>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // Base attributes are written first. Each own property is then written only when
            // saver.ShouldSave agrees, so the saver decides per property whether the attribute
            // appears.
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            // The only AddAttribute call here that passes an extra true argument, and it does so
            // for the key alone.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }
        #endregion

        #region Other
        /// <summary>
        /// Set from outside this class. Unavailable derives from it: null gives false, an empty
        /// list gives false, and a list with one key gives true.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>Indicates if the reference was deleted from the publisher.</summary>
        public Boolean Unavailable => UnavailableReferences != null && !UnavailableReferences.IsEmpty();

        /// <summary>
        /// Fixed at false for this element type, whatever its state.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced => false;

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // The base raises its own merged-property events first. Then each of the nine
            // properties that wasSet reports as set gets an OnPropertyUpdate, and properties not
            // set stay silent.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(CreatedByPropertyMetadata)) { OnPropertyUpdate(CreatedByPropertyMetadata); }
            if (wasSet(LastModifiedByPropertyMetadata)) { OnPropertyUpdate(LastModifiedByPropertyMetadata); }
            if (wasSet(LastModifiedDatePropertyMetadata)) { OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
            if (wasSet(LastMergedByPropertyMetadata)) { OnPropertyUpdate(LastMergedByPropertyMetadata); }
            if (wasSet(LastMergedDatePropertyMetadata)) { OnPropertyUpdate(LastMergedDatePropertyMetadata); }
            if (wasSet(OriginalKeyPropertyMetadata)) { OnPropertyUpdate(OriginalKeyPropertyMetadata); }
            if (wasSet(OriginalNamePropertyMetadata)) { OnPropertyUpdate(OriginalNamePropertyMetadata); }
            if (wasSet(FullSignatureHashPropertyMetadata)) { OnPropertyUpdate(FullSignatureHashPropertyMetadata); }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) { OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata); }
        }

        /// <summary>
        /// Update properties merged by changes in a foreign source.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Base properties are merged first. fOre is the matched foreign object cast to this
            // type, and the cast throws if Match.ForeignObject is of another type.
            base.MergeRegularProperties(skippedProperties);

            var fOre = (ReferenceDatabaseView)Match.ForeignObject;
            // For each property, either the skip is recorded in skippedProperties for the caller,
            // or the foreign value is copied through the Set method with SetReason.Merge. For
            // example, if SkipProperty is true for LastMergedBy, its metadata is added to the set
            // and the local value stays. Otherwise an equal foreign value changes nothing because
            // the Set method returns early.
            if (Match.SkipProperty(CreatedByPropertyMetadata)) { skippedProperties.Add(CreatedByPropertyMetadata); } else { SetCreatedBy(fOre.CreatedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { skippedProperties.Add(LastModifiedByPropertyMetadata); } else { SetLastModifiedBy(fOre.LastModifiedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { skippedProperties.Add(LastModifiedDatePropertyMetadata); } else { SetLastModifiedDate(fOre.LastModifiedDate, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) { skippedProperties.Add(LastMergedByPropertyMetadata); } else { SetLastMergedBy(fOre.LastMergedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { skippedProperties.Add(LastMergedDatePropertyMetadata); } else { SetLastMergedDate(fOre.LastMergedDate, SetReason.Merge); }
            // The key is merged like the other eight through SetOriginalKey, so a key equal under
            // ObjectKey's != operator is left as it is.
            if (Match.SkipProperty(OriginalKeyPropertyMetadata)) { skippedProperties.Add(OriginalKeyPropertyMetadata); } else { SetOriginalKey(fOre.OriginalKey, SetReason.Merge); }
            if (Match.SkipProperty(OriginalNamePropertyMetadata)) { skippedProperties.Add(OriginalNamePropertyMetadata); } else { SetOriginalName(fOre.OriginalName, SetReason.Merge); }
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) { skippedProperties.Add(FullSignatureHashPropertyMetadata); } else { SetFullSignatureHash(fOre.FullSignatureHash, SetReason.Merge); }
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) { skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata); } else { SetCompatibilitySignatureHash(fOre.CompatibilitySignatureHash, SetReason.Merge); }
        }
        #endregion
        #endregion

        #region Scope

        /// <see cref="AbstractObject.AsScopeEntry(ScopeEntry, AbstractObject)"/>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new scope entry on each call, tied to the given parent entry and context,
            // with this element as owner.
            return new ReferenceDatabaseViewScopeEntry(parent, context, this);
        }

        /// <see cref="AbstractObject.CreateTopLevelScopeEntriesCache"/>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Returns a cache whose entries come only from the base database-view cache, since
            // AddEntries below adds nothing of its own.
            return new ReferenceDatabaseViewScopeCache(this);
        }

        /// <see cref="AbstractObject.InnerRefreshState(RefreshReason, Func{PropertyMetadata, bool}, Func{string, IImportAdditionalData})"/>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Only for an imported object, the top-level-reference refresh runs before the base
            // refresh, so the base sees state already updated from the import data. Other reasons
            // go straight to the base.
            if (reason == RefreshReason.ImportedObject)
                this.RefreshStateAfterImport(additionalDataGetter);
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #region Conversions
        /// <summary>
        /// Converts a ReferenceDatabaseView into a Reference.
        /// </summary>
        public sealed class FromReferenceDatabaseViewToReferenceConversion
            : FromTopLevelReferenceElementToReferenceConversion<FromReferenceDatabaseViewToReferenceConversion>
        {
            /// <see cref="Conversion.SourceKind"/>
            public override AbstractObjectKind SourceKind => AbstractDatabaseViewKind<Kind>.Instance;

            /// <see cref="Conversion.TargetKind"/>
            public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;

            /// <see cref="Conversion.PerceivedTargetKind"/>
            public override AbstractObjectKind PerceivedTargetKind => AbstractDatabaseViewKind<Kind>.Instance;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes the field accessors, the property metadata and the property descriptors.
        /// </summary>
        static ReferenceDatabaseView()
        {
            // The static constructor runs before any instance is created and before any static
            // member is used. The delegates, metadata and descriptors therefore exist before any
            // constructor or Set method reaches CreateChangeField or OnPropertyUpdate.
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            _originalKeyGetter = obj => obj._originalKey;
            _originalKeySetter = (obj, val) => obj._originalKey = val;
            _originalNameGetter = obj => obj._originalName;
            _originalNameSetter = (obj, val) => obj._originalName = val;
            _fullSignatureHashGetter = obj => obj._fullSignatureHash;
            _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
            _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
            _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

            // One metadata object per added field, each built once. The flag arguments are passed
            // as written. The two hash metadata have an empty second string where the others
            // repeat the property name.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

            // Each descriptor combines a PropertyType, two name strings, flags, a default-value
            // lambda, a lambda returning its metadata, and read and write lambdas over the public
            // property. A write through a descriptor therefore ends in the matching Set method.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val,
                false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val,
                false);
            // The DateTime descriptors take no trailing bool argument, unlike the string
            // descriptors, and their default lambda returns default(DateTime).
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val,
                false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            // OriginalKey uses the generic descriptor with PropertyType.Key, and the two hashes
            // use PropertyType.Guid. The author, date and name fields have their own PropertyType
            // values.
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceDatabaseView, ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                obj => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val);
            // The only string descriptor whose flag sequence differs from the author fields,
            // matching the distinct flag set of OriginalNamePropertyMetadata.
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceDatabaseView>(
                new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => OriginalNamePropertyMetadata,
                obj => obj.OriginalName,
                (obj, val) => obj.OriginalName = val,
                false);
            FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceDatabaseView, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => FullSignatureHashPropertyMetadata,
                obj => obj.FullSignatureHash,
                (obj, val) => obj.FullSignatureHash = val);
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceDatabaseView, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => CompatibilitySignatureHashPropertyMetadata,
                obj => obj.CompatibilitySignatureHash,
                (obj, val) => obj.CompatibilitySignatureHash = val);
        }

        /// <summary>
        /// Convenience overload for a Reference parent: it casts the parent to
        /// IParent&lt;ReferenceDatabaseView&gt; and delegates all the work to the constructor
        /// below.
        /// </summary>
        public ReferenceDatabaseView(Reference parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((IParent<ReferenceDatabaseView>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// Constructor to create a new ReferenceDatabaseView element, in memory. Used by tools (such as Dev API) or by Service Studio.
        /// </summary>
        /// <param name="parent">The ReferenceDatabaseView parent's view on this class.</param>
        /// <param name="name">The value for the Name attribute.</param>
        /// <param name="originalKey">The value for the OriginalKey attribute.</param>
        [ModelAPIConstructor()]
        public ReferenceDatabaseView(IParent<ReferenceDatabaseView> parent, string name, ObjectKey originalKey)
            : base(parent.AsAbstractObject, name)
        {
            // The key goes in through the public setter, so it passes SetOriginalKey's comparison,
            // change record and notification. OnAfterInit then runs while the write lock is still
            // held, and finally releases the lock even when either call throws.
            EnterWriteLock();
            try
            {
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally { ExitWriteLock(); }
        }

        /// <summary>
        /// Constructor to create an instance from the loader for new key.
        /// </summary>
        private ReferenceDatabaseView(ObjectKey key) : base(key)
        {
            //No public parent setter because this is created from a loader.
        }

        /// <summary>
        /// Constructor from deserializer. Used in Undo. Only the core creates this.
        /// </summary>
        /// <param name="reader">Undo deserializer.</param>
        public ReferenceDatabaseView(IUndoDeserializer reader) : base(reader)
        {
            // Reads the nine fields in the order Serialize writes them, assigning the raw fields
            // without Set methods. If one order changes without the other, the fields would
            // receive each other's values.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
        }
        #endregion

        #region Serialization
        /// <see cref="AbstractObject.Serialize(IBinarySerializer)"/>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base writes first. Each own field is then written only if ShouldSerialize
            // accepts its metadata, in the same order the undo constructor reads them.
            base.Serialize(writer);

            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);

            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);

            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);

            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);

            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);

            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);

            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                writer.Write(_originalName);

            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
                writer.Write(_fullSignatureHash);

            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
                writer.Write(_compatibilitySignatureHash);
        }
        #endregion

        #region Misc
        /// <see cref="AbstractObject.SpecificPropertyCollection"/>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Created once for the whole type and then shared. Callers get the same List
                // object, so a change to it affects every instance and also PropertyCollection,
                // which copies from it.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor
                    };
                }
                // Returns the shared list itself, not a copy.
                return specificProperties;
            }
        }

        /// <see cref="AbstractObject.PropertyCollection"/>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                //-----------------------------------------------------------------------------------------------------------
                // Refactored this getter to check if variables are null after acquiring lock. This is needed because
                // while the thread is waiting for acquisition other thread can have already altered both properties before 
                // this thread can have the chance.
                //-----------------------------------------------------------------------------------------------------------
                lock (typeof(ReferenceDatabaseView))
                {
                    // The inherited part holds only Name and Description, and it is created inside
                    // the lock so that only one thread assigns it.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, DescriptionPropertyDescriptor };
                    }

                    // Built once: inherited entries first, then the nine specific ones.
                    // CustomizePropertiesOrder may rearrange the list before it is cached, and
                    // every later call returns that same ordered list.
                    if (propertyCollection == null)
                    {
                        // Collects all Properties - Specific Properties
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Returned while still inside the lock. Callers then use the shared list
                    // without holding that lock.
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region DatabaseViewScopeEntry

        private class ReferenceDatabaseViewScopeCache : AbstractDatabaseViewScopeCache
        {
            /// <summary>
            /// Typed view of the base owner field. The cast holds because the only constructor
            /// takes a ReferenceDatabaseView.
            /// </summary>
            private ReferenceDatabaseView Owner => (ReferenceDatabaseView)owner;

            public ReferenceDatabaseViewScopeCache(ReferenceDatabaseView owner) : base(owner) { }

            /// <summary>
            /// Adds only what the base cache adds, so this element adds no scope entries of its
            /// own.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceDatabaseViewScopeEntry : AbstractDatabaseViewScopeEntry
        {
            /// <summary>
            /// Typed view of OwnerObject, safe to cast because the constructor below requires a
            /// ReferenceDatabaseView owner.
            /// </summary>
            private ReferenceDatabaseView Owner => (ReferenceDatabaseView)OwnerObject;

            public ReferenceDatabaseViewScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceDatabaseView owner) : base(parent, context, owner) { }
        }

        /// <summary>
        /// Always reads false, and the setter discards any value, so this element never becomes
        /// hidden through this interface.
        /// </summary>
        bool ITopLevelReferenceElement.Hidden
        {
            get => false;
            set { }
        }
        #endregion
    }
}
