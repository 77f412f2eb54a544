/*
 * Models a script element referenced from another module. It stores a name, creation, modification
 * and merge users and dates, an original key and name, two signature hashes, and an ordered
 * collection of script dependencies. Each of the ten property setters follows one pattern:
 * normalize string input, ignore unchanged values, take the write lock, record an undo change
 * through field-only delegates, assign, and raise a property update. The same ten properties
 * appear in a fixed order across several parallel members: descriptors, merge, merged-property
 * events, undo serialization, and XML attribute load and save. The dependency collection starts as
 * a shared empty sequence and is replaced by a real sequence when a child is added or when loading
 * initializes it. A nested Kind class creates instances for the loader and for merge, and allows
 * only a Reference as parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceScript : AbstractScript, BridaNia.Model.UI.IScriptSignature, ITopLevelReferenceElement, IObjectWithWritableName, IParent<ReferenceScriptDependency> // ReferenceScript
    {
        /// <summary>
        /// Backing fields for the ten model properties. The setters write them, and so do the undo
        /// constructor, the loaders and the static setter delegates; those last paths assign
        /// directly, with no normalization, undo record or event.
        /// </summary>
        private string _name;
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
        /// Starts as the shared empty sequence, so the field is not null before any constructor
        /// body runs. Each constructor assigns the empty sequence again.
        /// </summary>
        private ISSSequence<ReferenceScriptDependency> _scriptDependencies = Collections.EmptySequence<ReferenceScriptDependency>();
        /// <summary>
        /// Per-instance cache for the Properties getter. It stays null until the first read, which
        /// builds and stores the combined descriptor array.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so every instance shares them. They are filled on first use by
        /// SpecificPropertyCollection and PropertyCollection and are never rebuilt afterwards.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The explicit IScriptSignature members forward to the public properties. Callers through
        /// the interface therefore see the same stored values as callers through the class.
        /// </summary>
        string BridaNia.Model.UI.IScriptSignature.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
        }

        string BridaNia.Model.UI.IScriptSignature.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
        }

        DateTime BridaNia.Model.UI.IScriptSignature.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
        }

        string BridaNia.Model.UI.IScriptSignature.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
        }

        DateTime BridaNia.Model.UI.IScriptSignature.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
        }

        /// <summary>
        /// Setting Name through the interface goes through the public SetName with PropertyChanged,
        /// so a clashing name can be replaced by NameClash, just as with a direct edit.
        /// </summary>
        string BridaNia.Model.UI.IScriptSignature.Name
        {
            get
            {
                return Name;
            }
            set
            {
                SetName(value);
            }
        }

        /// <summary>
        /// The sequence is built lazily by Select. Each enumeration reads the current dependencies,
        /// so later changes to the collection appear in the result.
        /// </summary>
        IEnumerable<BridaNia.Model.UI.IScriptSignature> BridaNia.Model.UI.IScriptSignature.RequiredScripts
        {
            get
            {
                // Each dependency's target is cast to the signature interface, so a dependency
                // whose target does not implement it throws when enumerated.
                return ScriptDependencies.Select(d => (BridaNia.Model.UI.IScriptSignature)d.Dependency);
            }
        }

        /// <summary>
        /// Returns the single shared instance for the nested Kind class. Generic code uses that
        /// instance to reach the tag name, the factory methods and the property and child lists.
        /// </summary>
        public sealed override AbstractScriptKind AbstractScriptKind
        {
            get { return AbstractScriptKind<Kind>.Instance; }
        }

        #region Properties

        #region Name (Model Property + Attribute)

        /// <summary>
        /// Called with PropertyChanged from the public SetName, the interface setter, the
        /// descriptor setter and the constructor. MergeRegularProperties calls it with Merge, so
        /// merged names skip the clash step.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // The value is normalized before the comparison, so assigning a value that differs
            // only in what the normalization removes does not count as a change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // A name clash is resolved only for user edits. During a merge or another set reason
            // the name is stored as given, even if it duplicates another name.
            if (reason == SetReason.PropertyChanged)
            {
                // The name returned by NameClash replaces the requested value. The stored name can
                // therefore differ from what the caller passed, so read Name afterwards rather
                // than assume the input was kept.
                value = NameClash(this, value);
            }

            // Assigning the same value does nothing: no undo record, no before-change callback and
            // no update event.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The owner can turn off the before-change callback, for example during bulk
                    // operations. The undo record and the update event still happen.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Receives the old name, which is still stored because the assignment
                        // comes later, together with the new value and the reason. Moving this
                        // after the assignment would pass the new name twice.
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // The undo record is created before the field changes, so it captures the old
                    // value. Keep it ahead of the assignment.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;

                    // The update is raised while the write lock is still held; the lock is
                    // released in finally even if a listener throws.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only at this level. Writes go through SetName so that normalization, clash
        /// handling, undo and the update event all apply.
        /// </summary>
        public sealed override string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// The public entry point for renaming. It always uses PropertyChanged, so clash resolution
        /// applies to every rename made through it.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        #endregion

        #region CreatedBy (Model Property + Attribute)

        /// <summary>
        /// Called with PropertyChanged by the CreatedBy setter and with Merge by
        /// MergeRegularProperties. Both calls follow the same path through this method.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Like Name, but with no clash check and no before-change callback. Equal values after
            // normalization are ignored.
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The getter and setter passed here read and write only the field. Whatever
                    // later applies them to undo this change therefore bypasses normalization,
                    // locking and the update event.
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;

                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The stored value is the one returned by the StringUtils normalization, so reading
        /// CreatedBy right after setting it can return a different string from the one assigned.
        /// </summary>
        public string CreatedBy
        {
            get { return this._createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region LastModifiedBy (Model Property + Attribute)

        /// <summary>
        /// Same steps as SetCreatedBy: normalize, compare with the stored value, then lock, record
        /// undo, assign and raise the update for LastModifiedBy.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record is taken while the old value is still in the field. Swapping
                    // this line with the assignment would record the new value as the old one.
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;

                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// This public setter is also what the LastModifiedBy descriptor calls, so edits from the
        /// property editor follow the same path.
        /// </summary>
        public string LastModifiedBy
        {
            get { return this._lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region LastModifiedDate (Model Property + Attribute)

        /// <summary>
        /// No string normalization here. The DateTime is stored exactly as given, including its
        /// Kind, and only a change in value triggers the lock, undo and event.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime values are compared by value, so setting the same instant again creates no
            // undo record.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // The change record uses the DateTime getter and setter delegates, so undo
                    // restores the exact previous DateTime value.
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;

                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The default before any set or load is default(DateTime), the same value the descriptor
        /// reports as its default.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get { return this._lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region LastMergedBy (Model Property + Attribute)

        /// <summary>
        /// Normalizes and compares like the other string setters. Merge passes the foreign object's
        /// value here with SetReason.Merge.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The record is created inside the write lock, so the undo entry and the field
                    // change happen under one lock.
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;

                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public setter, also used by the LastMergedBy descriptor, always passes
        /// PropertyChanged.
        /// </summary>
        public string LastMergedBy
        {
            get { return this._lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region LastMergedDate (Model Property + Attribute)

        /// <summary>
        /// Same pattern as SetLastModifiedDate: the value is compared and stored as given, with no
        /// normalization.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record comes before the assignment so the old date is captured.
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;

                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The default before any set or load is default(DateTime).
        /// </summary>
        public DateTime LastMergedDate
        {
            get { return this._lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region OriginalKey (Model Property + Attribute)

        /// <summary>
        /// No normalization step. The key is stored as passed, and a null key can be assigned
        /// because no guard is applied here.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            // ObjectKey is compared with !=, so whether two equal keys count as unchanged depends
            // on that type's equality operator.
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    // Records the old key before it is replaced. Undo then restores the key
                    // through the field-only setter delegate.
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;

                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The constructor sets this through the public setter, so creating a script with a key
        /// records an undo change and raises an update inside the constructor's lock.
        /// </summary>
        public ObjectKey OriginalKey
        {
            get { return this._originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region OriginalName (Model Property + Attribute)

        /// <summary>
        /// Normalizes the string like Name but applies no clash check, so two scripts may share the
        /// same original name.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    // Captures the previous original name for undo before the field is
                    // overwritten.
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;

                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// OriginalName is also what SavePropertyAttributes writes as the Name attribute when the
        /// saver serializes a signature.
        /// </summary>
        public string OriginalName
        {
            get { return this._originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region FullSignatureHash (Model Property + Attribute)

        /// <summary>
        /// Guid values are compared by value. Assigning a Guid equal to the stored one creates no
        /// undo record and raises no event.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    // The old hash is recorded for undo before the new one is stored.
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;

                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Defaults to Guid.Empty until set or loaded, matching the descriptor default of
        /// default(Guid).
        /// </summary>
        public Guid FullSignatureHash
        {
            get { return this._fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region CompatibilitySignatureHash (Model Property + Attribute)

        /// <summary>
        /// Same value-comparison pattern as SetFullSignatureHash, for the second hash.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    // Records the previous hash value for undo under the write lock.
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;

                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public setter, used by the descriptor, always passes PropertyChanged.
        /// </summary>
        public Guid CompatibilitySignatureHash
        {
            get { return this._compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        #endregion
        #endregion

        #region AbstractObject Methods
        
        /// <summary>
        /// The object can be deleted by the user even though its properties are read-only.
        /// </summary>
        public override bool CanBeUserDeleted => true;

        /// <summary>
        /// Every property of this element is reported read-only. The setters themselves do not
        /// consult this flag, so code calls them directly.
        /// </summary>
        public override bool IsReadOnly => true;

        /// <summary>
        /// Casts whatever GetParent returns to Reference. The nested Kind allows only a Reference
        /// parent, so under that rule the cast matches the parent kind.
        /// </summary>
        public Reference Parent
        {
            get { return (Reference)GetParent(); }
        }
        #endregion
       
        #region Visitors

        /// <summary>
        /// Passes both the parent and this object, so the action gets its context without looking
        /// up the parent itself.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch. Each override calls the visitor overload for ReferenceScript, so
        /// visitors can handle this type without type tests.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The returned VisitorResult comes from the visitor, which decides how the recursive
            // walk continues at this node.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Called when the recursive visitor leaves this node, after OnEnter.
            visitor.OnExit(this);
        }
        #endregion
        #region AbstractObject Properties

        /// <summary>
        /// For example, if the base lists 4 descriptors, the cached array holds 14, with the base
        /// ones first and then the ten below in the listed order.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The combined list is built once per instance and cached. Descriptors added to
                // the base later are not picked up.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[]{
                    NamePropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor
                }).ToArray());
            }
        }

        /// <summary>
        /// Names are compared with ordinal equality in a fixed order. Names not listed here fall
        /// through to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Name is checked first, so a name that matched more than one descriptor would resolve
            // to the earlier one in this sequence.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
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

            if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }

            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }

            if (name == FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }

            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
            }

            // Any name not matched above, including inherited properties such as Description or
            // RuntimePath, is resolved by the base class. The base decides what an unknown name
            // returns.
            return base.GetPropertyByName(name);
        }

        #region Validation

        /// <summary>
        /// The base validation runs first, so its messages come before the mandatory check on
        /// OriginalKey.
        /// </summary>
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // OriginalKey is the only property of this class checked as mandatory; an empty key
            // produces a validation message.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion
        #endregion

        #region Children Model Collection + Attribute

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only these three interface types map to the dependency collection. Any other type is
            // passed to the selector check and yields nothing.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                // For example, a request for IReferenceElement yields exactly one item, the
                // dependency metadata, and a request for any unlisted type yields zero items.
                yield return ScriptDependenciesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ScriptDependenciesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ScriptDependenciesCollectionMetadata;
            }
            else
            {
                // This branch returns no metadata. It only checks the requested type, and the
                // iterator then ends.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            yield break;
        }

        /// <summary>
        /// Uses the same mapping as the indirect version. The dependency collection is the only
        /// child collection listed, so the direct and indirect answers are the same.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ScriptDependenciesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ScriptDependenciesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ScriptDependenciesCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            yield break;
        }

        /// <summary>
        /// Assigned through the private setter by AddChild, which records undo. Loading and the
        /// undo constructor assign the field directly, which produces no undo record.
        /// </summary>
        public ISSSequence<ReferenceScriptDependency> ScriptDependencies
        {
            get
            {
                return _scriptDependencies;
            }
            private set
            {
                // The check is on reference, not contents: assigning a different sequence with the
                // same items still records an undo step.
                if (ReferenceEquals(_scriptDependencies, value) == false)
                {
                    // Unlike the property setters, this setter takes no write lock and raises no
                    // update event. Callers raise the collection update themselves.
                    Operations.CreateChangeField(this, _scriptDependenciesGetter, _scriptDependenciesSetter);
                    _scriptDependencies = value;
                }
            }
        }

        /// <summary>
        /// Runs the base merge of sequence order first, then aligns the order of the dependencies
        /// with the matched foreign object's dependencies.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Match.ForeignObject must be a ReferenceScript, or this cast throws
            // InvalidCastException before any reordering happens.
            ReferenceScript foreignReferenceScript = (ReferenceScript)Match.ForeignObject;        
            
            // The child order is merged only when the match does not skip this collection. The
            // event is raised only when MergeOrderWith reports that the order changed.
            if (!Match.SkipProperty(CollectionIndex.ScriptDependencies) && ScriptDependencies != null && ScriptDependencies.MergeOrderWith(foreignReferenceScript.ScriptDependencies))
            {
                // Reported as ChildMoved with no metadata owner, so listeners see a reorder rather
                // than an add or remove.
                OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        #endregion

        /// <summary>
        /// Lists one child collection. Code that walks all children of this element therefore
        /// visits only the script dependencies.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get { yield return ScriptDependenciesCollectionMetadata; }
        }

        /// <summary>
        /// Any other collection index is decided by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ScriptDependencies:
                    // Only reference script dependencies are accepted, and the kind must also
                    // allow this parent.
                    return childKind == AbstractScriptDependencyKind<ReferenceScriptDependency.Kind>.Instance && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the object held in the field, so callers work on the live collection.
        /// skipUnloadedObjects is only passed on for collections handled by the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ScriptDependencies:
                    // When no child has been added yet, this is the shared empty sequence.
                    return _scriptDependencies;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ScriptDependencies:
                    // When the feature flag is off, the collection must still be the read-only
                    // placeholder. When it is on, a collection that may hold system objects is
                    // allowed to be writable already.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // Asserts that the collection is still the read-only empty placeholder
                        // before loading replaces it.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // If the collection is still empty, a new sequence sized for the loaded
                    // children replaces it.
                    if (_scriptDependencies.IsEmpty())
                    {
                        // The new sequence is owned by this object and linked to the dependency
                        // metadata, and its capacity is set to the number of children about to be
                        // loaded.
                        _scriptDependencies = Collections.CreateSSSequence<ReferenceScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Children already present before loading must all come from the system
                        // structure. They are copied into a larger sequence so the loaded children
                        // are appended after them.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_scriptDependencies.All(x => x.FromSystemStructure));

                        ISSSequence<ReferenceScriptDependency> previousScriptDependencies = _scriptDependencies;
                        // The capacity is the loaded count plus the existing count. For example, 3
                        // loaded children and 2 system children give a capacity of 5.
                        _scriptDependencies = Collections.CreateSSSequence<ReferenceScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity + previousScriptDependencies.Count);
                        // The existing system children are added first, so loaded children end up
                        // after them and the earlier order is kept.
                        _scriptDependencies.AddAll(previousScriptDependencies);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Reads through the property. For the placeholder sequence this reports empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ScriptDependencies:
                    // Any other index is answered by the base class.
                    return ScriptDependencies.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        void IParent<ReferenceScriptDependency>.AddChild(ReferenceScriptDependency child, bool isLazyLoading)
        {
            // The collection is created on demand, replacing the shared empty sequence, inside the
            // scope-cache change, so scope caches see the new child.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ScriptDependencies = Collections.Initialize<ReferenceScriptDependency>(ScriptDependencies, this, ScriptDependenciesCollectionMetadata);
                // The Add result is checked in debug builds; a child added twice fails that check.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ScriptDependencies.Add(child));
            });

            // Runs after the scope-cache change has finished, so the hook sees the child already
            // in the collection.
            OnAfterChildAdded(child);

            // The ChildCreated event is raised last, after both the collection change and the
            // child hook.
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// For example, removing the second of three dependencies takes index 1, removes it, and
        /// passes 1 to OnAfterChildRemoved.
        /// </summary>
        void IParent<ReferenceScriptDependency>.RemoveChild(ReferenceScriptDependency child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's old
            // position.
            int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ScriptDependencies.IndexOf(child));
            // Removal by index goes through the scope-cache change with isLazyLoading false, so
            // scope caches are updated for the removal.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ScriptDependencies.RemoveAt(indexInParent));
            // The collection event is raised before OnAfterChildRemoved, the reverse of AddChild,
            // where the child hook runs before the event.
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a dependency is reported as a ChildUpdated event on the dependency
        /// collection. The original metadata and its owner are forwarded so listeners can find the
        /// real change, and the child hook runs after the event.
        /// </summary>
        void IParent<ReferenceScriptDependency>.OnChildUpdate(ReferenceScriptDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every dependency maps to the one collection metadata, whatever the child.
        /// </summary>
        CollectionMetadata IParent<ReferenceScriptDependency>.GetChildCollectionMetadata(ReferenceScriptDependency child)
        {
            return ScriptDependenciesCollectionMetadata;
        }

        ISSCollection<ReferenceScriptDependency> IParent<ReferenceScriptDependency>.GetChildCollection(ReferenceScriptDependency child)
        {
            // Returns the live sequence, which may still be the shared empty placeholder if no
            // child was added.
            return ScriptDependencies;
        }

        /// <summary>
        /// Only the ReferenceScriptDependency kind maps here. Any other kind is resolved by the
        /// base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractScriptDependencyKind<ReferenceScriptDependency.Kind>.Instance)
            {
                return ScriptDependenciesCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #region Metadata
        #region _name
        /// <summary>
        /// Each property has a getter and a setter delegate that touch only the field, plus
        /// metadata and a descriptor. CreateChangeField receives the field delegates, while the
        /// descriptor's setter calls the public setter, so edits through a descriptor get
        /// normalization, undo and events.
        /// </summary>
        private static readonly Func<ReferenceScript, String> _nameGetter = obj => obj._name;
        private static readonly Action<ReferenceScript, String> _nameSetter = (obj, val) => obj._name = val;
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
        /// <summary>
        /// The descriptor setter goes through the public SetName, so a name set from the property
        /// editor is clash-checked.
        /// </summary>
        public static readonly NamePropertyDescriptor<ReferenceScript> NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => NamePropertyMetadata, _nameGetter, (obj, val) => obj.SetName(val));
        #endregion
        #region _createdBy
        private static readonly Func<ReferenceScript, String> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<ReferenceScript, String> _createdBySetter = (obj, val) => obj._createdBy = val;
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        /// <summary>
        /// The descriptor setter assigns through the CreatedBy property, so descriptor edits use
        /// SetCreatedBy with PropertyChanged.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceScript> CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, _createdByGetter, (obj, val) => obj.CreatedBy = val);
        #endregion
        #region _lastModifiedBy
        private static readonly Func<ReferenceScript, String> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<ReferenceScript, String> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly StringPropertyDescriptor<ReferenceScript> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, _lastModifiedByGetter, (obj, val) => obj.LastModifiedBy = val);
        #endregion
        #region _lastModifiedDate
        private static readonly Func<ReferenceScript, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<ReferenceScript, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        /// <summary>
        /// The default-value function returns default(DateTime), not null, because DateTime is a
        /// value type.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<ReferenceScript> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastModifiedDatePropertyMetadata, _lastModifiedDateGetter, (obj, val) => obj.LastModifiedDate = val);
        #endregion
        #region _lastMergedBy
        private static readonly Func<ReferenceScript, String> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<ReferenceScript, String> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly StringPropertyDescriptor<ReferenceScript> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, _lastMergedByGetter, (obj, val) => obj.LastMergedBy = val);
        #endregion
        #region _lastMergedDate
        private static readonly Func<ReferenceScript, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<ReferenceScript, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        /// <summary>
        /// Built the same way as the LastModifiedDate descriptor: DateTime type, default(DateTime),
        /// and the public property as setter.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<ReferenceScript> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastMergedDatePropertyMetadata, _lastMergedDateGetter, (obj, val) => obj.LastMergedDate = val);
        #endregion
        #region _originalKey
        private static readonly Func<ReferenceScript, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Action<ReferenceScript, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        /// <summary>
        /// A general PropertyDescriptor typed on ObjectKey is used rather than a string or date
        /// descriptor. Its default function returns null.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceScript, ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceScript, ObjectKey>(new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null), o => OriginalKeyPropertyMetadata, _originalKeyGetter, (obj, val) => obj.OriginalKey = val);
        #endregion
        #region _originalName
        private static readonly Func<ReferenceScript, String> _originalNameGetter = obj => obj._originalName;
        private static readonly Action<ReferenceScript, String> _originalNameSetter = (obj, val) => obj._originalName = val;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
        /// <summary>
        /// Uses PropertyType.String like Name, but the setter goes through the OriginalName
        /// property, so no clash check applies.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceScript> OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceScript>(new PropertyDescriptorInfo(PropertyType.String, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => OriginalNamePropertyMetadata, _originalNameGetter, (obj, val) => obj.OriginalName = val);
        #endregion
        #region _fullSignatureHash
        private static readonly Func<ReferenceScript, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static readonly Action<ReferenceScript, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
        /// <summary>
        /// The second name argument is empty for both hash metadata entries, while the other
        /// properties repeat their name there.
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyDescriptor<ReferenceScript, Guid> FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceScript, Guid>(new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null), o => FullSignatureHashPropertyMetadata, _fullSignatureHashGetter, (obj, val) => obj.FullSignatureHash = val);
        #endregion
        #region _compatibilitySignatureHash
        private static readonly Func<ReferenceScript, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static readonly Action<ReferenceScript, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        /// <summary>
        /// Set up like the full signature hash descriptor: a Guid type with default(Guid) as its
        /// default.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceScript, Guid> CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceScript, Guid>(new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null), o => CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHashGetter, (obj, val) => obj.CompatibilitySignatureHash = val);
        #endregion
        #region _scriptDependencies
        private static readonly Func<ReferenceScript, ISSSequence<ReferenceScriptDependency>> _scriptDependenciesGetter = obj => obj._scriptDependencies;
        private static readonly Action<ReferenceScript, ISSSequence<ReferenceScriptDependency>> _scriptDependenciesSetter = (obj, val) => obj._scriptDependencies = val;
        /// <summary>
        /// The collection is exposed under the name RequiredScripts, the same as the interface
        /// member, and its child kind is ReferenceScriptDependency.Kind.
        /// </summary>
        public static readonly CollectionMetadata ScriptDependenciesCollectionMetadata = new CollectionMetadata(CollectionIndex.ScriptDependencies, "RequiredScripts", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceScriptDependency.Kind), false, false, false, true, false, true, false, false, false, false);
        #endregion
        #endregion



        /// <summary>
        /// Null and an empty list both leave Unavailable false. Only a list with at least one key
        /// marks the element unavailable.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// Returns whether this element has been marked as unavailable.
        /// </summary>
        /// <returns>True if UnavailableReferences not empty.</returns>
        public bool Unavailable { get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); } }

        /// <summary>
        /// Always false for this element type, whatever its state.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return false; } }

        /// <summary>
        /// After a merge, an update is raised only for properties the merge actually set. Their
        /// order matches MergeRegularProperties.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // The base properties raise their events first, then each of the ten properties whose
            // metadata wasSet reports.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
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
            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(FullSignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
        }

        #region Merge

        /// <summary>
        /// Each property is either copied from the foreign object with SetReason.Merge, which skips
        /// the name clash check, or added to skippedProperties. Never both.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base properties are merged first, so skippedProperties already holds the base
            // entries when these blocks run.
            base.MergeRegularProperties(skippedProperties);

            // The matched foreign object must be a ReferenceScript, or the cast throws before any
            // property is copied.
            var foreignReferenceScript = (ReferenceScript)Match.ForeignObject;

            // Every property follows the same pattern. A new property needs a block here, a case
            // in CallEventsForMergedProperties and entries in Serialize and the undo constructor.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // Merge bypasses NameClash, so the foreign name is kept even if it duplicates
                // another local name.
                SetName(foreignReferenceScript.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreignReferenceScript.CreatedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignReferenceScript.LastModifiedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignReferenceScript.LastModifiedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignReferenceScript.LastMergedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignReferenceScript.LastMergedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                SetOriginalKey(foreignReferenceScript.OriginalKey, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(foreignReferenceScript.OriginalName, SetReason.Merge);
            }

            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            }
            else
            {
                SetFullSignatureHash(foreignReferenceScript.FullSignatureHash, SetReason.Merge);
            }

            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            }
            else
            {
                SetCompatibilitySignatureHash(foreignReferenceScript.CompatibilitySignatureHash, SetReason.Merge);
            }
        }


        #endregion
        #region IIntermediateObject

        #region ScopeEntries

        /// <summary>
        /// Returns false for every context and every edited property, so this element is never
        /// excluded from scope.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return false;
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // A new scope entry is built on each call with the given parent and context. Nothing
            // is cached here.
            return new ReferenceScriptScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Adds only a typed Owner view of OwnerObject. All other behavior comes from the base
        /// script scope entry.
        /// </summary>
        private class ReferenceScriptScopeEntry : AbstractScript.AbstractScriptScopeEntry
        {
            private ReferenceScript Owner
            {
                get { return (ReferenceScript)OwnerObject; }
            }

            public ReferenceScriptScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceScript owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// The cache is built for this object through the nested cache class.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceScriptScopeCache(this);
        }

        /// <summary>
        /// The cache adds no entries of its own. AddEntries only calls the base implementation.
        /// </summary>
        private class ReferenceScriptScopeCache : AbstractScriptScopeCache
        {
            private ReferenceScript Owner => (ReferenceScript)owner;

            public ReferenceScriptScopeCache(ReferenceScript owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Import-specific refresh runs before the base refresh, so the base sees the already
            // refreshed references.
            if (reason == RefreshReason.ImportedObject)
            {
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #endregion

        #region IObjectWithWritableName
        /// <summary>
        /// Reports the name as not optional.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the same static descriptor that GetPropertyByName returns for the name.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }
        #endregion
        #region Property Editor

        /// <summary>
        /// Lists the descriptors the property editor shows, in the order used before
        /// CustomizePropertiesOrder runs. It includes the inherited Description and RuntimePath
        /// descriptors and a wrapper for the dependency children.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                {
                    NamePropertyDescriptor,                                                
                    DescriptionPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    RuntimePathPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ScriptDependencies, "ScriptDependencies"),
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor
                });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is on the type, so all instances share one guarded build of the static
                // property list.
                lock (typeof(ReferenceScript))
                {
                    // inheritedProperties is created empty on first use. Whatever it holds is
                    // placed before the specific descriptors.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is customized only once, when the list is first built. Later
                        // calls return the same cached list.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region ScriptDependency

        /// <summary>
        /// Exposes each dependency through the base dependency type, so shared script logic can
        /// walk them without knowing the concrete type.
        /// </summary>
        protected override IEnumerable<AbstractScriptDependency> GetDependencies()
        {
            return ScriptDependencies.Cast<AbstractScriptDependency>();
        }

        /// <summary>
        /// Gives the base class the metadata of this type's dependency collection.
        /// </summary>
        protected override CollectionMetadata GetScriptDependenciesCollectionMetadata()
        {
            return ScriptDependenciesCollectionMetadata;
        }

        /// <summary>
        /// Dependencies of a reference script come only from loading, import or merge, so adding a
        /// new one by hand always throws.
        /// </summary>
        public override AbstractScriptDependency AddNewDependency()
        {
            throw new InvalidOperationException();
        }
        #endregion

        /// <summary>
        /// Hidden is always false, and setting it always throws.
        /// </summary>
        public bool Hidden
        {
            get { return false; }
            set { throw new InvalidOperationException(); }
        }

        public override string GetARRPropertyDifferenceReport(PropertyPair pair)
        {
            // Differences in a dependency's target are left out of this report; null means no line
            // is produced.
            if (ReferenceEquals(pair.Property, AbstractScriptDependency.DependencyPropertyDescriptor))
            {
                return null;
            }

            return base.GetARRPropertyDifferenceReport(pair);
        }

        #region Changed Callback

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // The base refresh runs first, then the runtime path is invalidated if the name
            // changed.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // The runtime path depends on the name, so it is invalidated whenever a refresh
            // reports that the name was set.
            if (wasSet(NamePropertyMetadata))
            {
                InvalidateRuntimePath();
            }
        }
        #endregion

        /// <summary>
        /// Factory and metadata for this type. It supplies the tag and display names, creation for
        /// load and merge, the allowed parent, and the property and child lists used by generic
        /// code.
        /// </summary>
        public sealed class Kind : AbstractScriptKind<Kind>
        {
            public override string TagName => "ReferenceScript";

            public override string DisplayName => "Script";

            /// <summary>
            /// The loader and merge both use the private key constructor. That constructor sets
            /// only the key and the empty dependency sequence and assigns no property values.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceScript(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceScript(key);
            }

            /// <summary>
            /// Both conditions must hold. A parent kind that passes the base rules but is not
            /// Reference is rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A reference script is allowed only directly under a Reference, in addition to
                // the base rules.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            public override RuntimeKind RuntimeKind => RuntimeKind.ReferenceScript;

            public override bool StoresTextResources => false;

            public override string DocName => "ScriptReference";

            public override bool DocSummary => true;

            public override bool IsTopLevelReferenceElement => true;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.AdvancedFormatting;

            /// <summary>
            /// Yields thirteen pairs in a fixed order, including the inherited Folder, Description
            /// and RuntimePath, each descriptor paired with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScript.FolderPropertyDescriptor, AbstractScript.FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScript.DescriptionPropertyDescriptor, AbstractScript.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScript.RuntimePathPropertyDescriptor, AbstractScript.RuntimePathPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    yield return Triplet.Create("URL", true, "Text");
                }
            }

            /// <summary>
            /// Declares the dependency collection as the only child collection of this kind.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ScriptDependenciesCollectionMetadata;
                }
            }


            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // If the base creates no reference, the referer looks up the top-level reference
                // or reference element by the originally referred identifier.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// Base data is set first, then the element's own additional data through
            /// ITopLevelReferenceElement. The self object must implement that interface or the cast
            /// throws.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        #region Conversions

        /// <summary>
        /// Describes converting this element into a Reference. The actual target kind is Reference,
        /// while PerceivedTargetKind still reports the script kind.
        /// </summary>
        public sealed class FromReferenceScriptToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceScriptToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractScriptKind<ReferenceScript.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractScriptKind<ReferenceScript.Kind>.Instance; }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The cast picks the shared IParent constructor, which is not in this file, so only a
        /// Reference can be the parent through this overload.
        /// </summary>
        public ReferenceScript(Reference parent, string name, ObjectKey originalKey) : this((IParent<ReferenceScript>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// Builds a new script under the given parent. The name goes through the clash-checked
        /// SetName and the key through the public setter, both inside one write lock, and
        /// OnAfterInit runs last while that lock is still held.
        /// </summary>
        public ReferenceScript(ServiceStudio.Model.Interfaces.IParent<ReferenceScript> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            // Reset to the empty sequence before any setter runs in the body.
            _scriptDependencies = Collections.EmptySequence<ReferenceScriptDependency>();
            EnterWriteLock();
            try
            {
                SetName(name);
                // The key is assigned after the name, through the public setter, so it also
                // produces an undo record and an update event.
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factory methods. It assigns no property values, so the fields keep
        /// their defaults until they are set elsewhere.
        /// </summary>
        private ReferenceScript(ObjectKey key) : base(key)
        {

            // Starts with the shared empty sequence. A real collection is created on the first
            // AddChild or on load.
            _scriptDependencies = Collections.EmptySequence<ReferenceScriptDependency>();
        }

        public ReferenceScript(IUndoDeserializer reader) : base(reader)
        {
            // The collection is set before any read so that the field is never null, even if a
            // read throws.
            _scriptDependencies = Collections.EmptySequence<ReferenceScriptDependency>();
            // These reads must stay in the same order, and with the same members, as the writes in
            // Serialize, because the stream has no field names.
            reader.Read(out _name);
            // Each read fills the field directly, so no setter, undo record or event runs while
            // the object is restored.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            // The dependency sequence is the last member in the stream, matching its position as
            // the last write in Serialize.
            reader.Read(out _scriptDependencies);
            // The undo stream may hold a null sequence; it is replaced by the empty sequence so
            // every other member can read ScriptDependencies without a null check.
            if (_scriptDependencies == null)
            {
                _scriptDependencies = Collections.EmptySequence<ReferenceScriptDependency>();
            }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            // The base class writes first, so the undo constructor reads the base fields first
            // through base(reader) and then this class's fields in the order below.
            base.Serialize(writer);

            // Members are written in the same order the undo constructor reads them, ending with
            // the dependency sequence.
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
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
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
            {
                writer.Write(_originalKey);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
            {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
            {
                writer.Write(_fullSignatureHash);
            }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
            {
                writer.Write(_compatibilitySignatureHash);
            }
            if (writer.ShouldSerialize(ScriptDependenciesCollectionMetadata))
            {
                // Writes the sequence through the property, so the current collection is written,
                // even when it is still the empty placeholder.
                writer.Write(ScriptDependencies);
            }
        }
        #endregion

        #region BinarySerialization

        /// <summary>
        /// Reads nine properties by their metadata. OriginalKey is read separately in
        /// LoadCriticalPropertyAttributes. Fields are assigned directly, so loading produces no
        /// undo records or events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // The loaded name is stored without NameClash, so a loaded name that duplicates
            // another is kept as it is.
            _name = loader.GetString(NamePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);

            // OriginalKey is the only property loaded in the critical pass; LoadPropertyAttributes
            // does not set it, so moving it there would leave it empty when the critical pass runs
            // alone.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Writes each property as an attribute when the saver asks for it, in the same order as
        /// the other per-property members.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                // When the saver serializes a signature, the Name attribute holds the original
                // name instead of the current one, so a local rename does not change the saved
                // signature.
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? _originalName : _name);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                // Written as stored, with no normalization at save time.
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
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
            {
                // The original key is written in shortened form.
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
            {
                // The hashes are written as Guid attributes when the saver includes them.
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
            {
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
            }
        }

        /// <summary>
        /// Loads the dependency children only when the loader asks for that collection.
        /// LoadChildren fills it through the collection index.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(ScriptDependenciesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ScriptDependencies);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // The dependency count is passed along with the children so the loader can pre-size
            // the collection, as InitializeCollectionDuringLoad does with its capacity.
            if (saver.ShouldSave(this, ScriptDependenciesCollectionMetadata))
            {
                // For example, a script with 3 dependencies passes all three and the count 3.
                saver.SaveChildren(this, ScriptDependenciesCollectionMetadata, ScriptDependencies, ScriptDependencies.Count);
            }
        }
        #endregion
    }
}
