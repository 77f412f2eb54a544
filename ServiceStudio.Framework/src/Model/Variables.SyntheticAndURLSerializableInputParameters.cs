/*
 * Defines two input parameter kinds nested in Variables. SyntheticInputParameter mirrors another
 * parameter held in ConcreteInputParameter: its type, watchability and merge id are read from that
 * parameter, and RefreshState copies its mandatory flag. During an import or merge refresh, a
 * synthetic parameter with no concrete parameter deletes itself. URLSerializableInputParameter
 * adds five change-tracking values: creator, last modifier and date, and last merger and date.
 * Each value has a static PropertyMetadata, a property descriptor and a setter that records an
 * undo step under the object's write lock before raising a property update. Properties and
 * GetPropertyByName put these descriptors in front of the base lookup, and the undo-deserializing
 * constructor reads the five fields back in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class SyntheticInputParameter : AbstractInputParameter, ISyntheticObject, IObjectWithTypeProperty
        {
            /// <summary>
            /// Lazily built on the first read of SpecificPropertyCollection and then kept for the
            /// life of this instance.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the name, default value and mandatory descriptors. It is built inside
            /// PropertyCollection under the type-wide lock.
            /// </summary>
            private List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The merged descriptor list returned by PropertyCollection. It is built once, so
            /// later changes to either source list never show up in it.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reads Type, which dereferences ConcreteInputParameter without a null check. This
            /// getter therefore needs a concrete parameter to be set.
            /// </summary>
            public sealed override AbstractType VariableType
            {
                get
                {
                    return this.Type;
                }
            }

            /// <summary>
            /// Always null, because TypePropertyMetadata returns null on this class: the type is
            /// not a property stored on the synthetic parameter itself.
            /// </summary>
            public sealed override PropertyMetadata VariableTypePropertyMetadata
            {
                get
                {
                    return this.TypePropertyMetadata;
                }
            }

            /// <summary>
            /// A synthetic parameter is never excluded from scope, whatever the context or the
            /// property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Each call creates a new scope entry that wraps this parameter together with the
            /// given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new SyntheticInputParameterScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies a cache specialised for synthetic parameters in place of the base top-level
            /// scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SyntheticInputParameterScopeCache(this);
            }

            /// <summary>
            /// The base refresh runs first. After that, an imported or merged synthetic parameter
            /// must still point to a concrete parameter, or it removes itself.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // With no concrete parameter there is nothing to mirror. The early return keeps
                // the coercion below from running on an object that was just deleted.
                if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) && this.ConcreteInputParameter == null)
                {
                   this.Delete();
                   return;
                }

                // Reached only when a concrete parameter exists, so the coercion always has a
                // target object.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    ConcreteInputParameterPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Two descriptors: the reference to the concrete parameter and a children wrapper over
            /// the Metadata collection. This getter takes no lock itself, but PropertyCollection
            /// calls it while holding its lock.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (this.specificProperties == null)
                    {
                        this.specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                            {
                                ConcreteInputParameterPropertyDescriptor,
                                new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                            };
                    }
                    return this.specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the Type object, which every SyntheticInputParameter shares.
                    // Building the lists is therefore serialised across all instances, not only
                    // within this one.
                    lock (typeof(SyntheticInputParameter))
                    {
                        if (this.inheritedProperties == null)
                        {
                            this.inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                            {
                                NamePropertyDescriptor,
                                DefaultValuePropertyDescriptor,
                                IsMandatoryPropertyDescriptor
                            };
                        }

                        // Order matters here: inherited descriptors come first, then the specific
                        // ones, and CustomizePropertiesOrder then reorders the combined list in
                        // place before it is cached.
                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }

                        return this.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// After the base invalidation, finds the synthetic parameters that refer to this
            /// object and whose ConcreteInputParameter is this exact instance (reference equality).
            /// It invalidates their compilation-interface hash so that parameters mirroring this
            /// one are recomputed too.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                this.ReferersOfType<SyntheticInputParameter>().Where(e => ReferenceEquals(e.ConcreteInputParameter, this)).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Any stops at the first match, so addUsage runs at most once. For example, two
                // metadata children whose kind has a null ModelFeature report ElementsMetadata one
                // time. An empty Metadata collection reports nothing.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Runs the base refresh first. If the concrete-parameter property was set during this
            /// refresh and a concrete parameter now exists, it reruns the name-change handling and
            /// copies IsMandatory from the concrete parameter.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // IsValidParameter is checked so the IsMandatory read below never dereferences a
                // null concrete parameter.
                if ((wasSet(ConcreteInputParameterPropertyMetadata) && IsValidParameter))
                {
                    OnAfterNameChange();
                    IsMandatory = ConcreteInputParameter.IsMandatory;                    
                }
            }

            /// <summary>
            /// Dereferences ConcreteInputParameter directly, so it throws when none is set.
            /// InnerGetMergeId depends on it.
            /// </summary>
            public AbstractObject ConcreteObject
            {
                get
                {
                    return ConcreteInputParameter.AsAbstractObject;
                }
            }

            /// <inheritdoc/>
            public override bool IsIndeedWatchable
            {
                // Watchability is taken from the concrete parameter, with no null check.
                get
                {
                    return ConcreteInputParameter.IsIndeedWatchable;
                }
            }

            /// <summary>
            /// Returns the concrete object's merge id, so a synthetic parameter is matched during
            /// merge by the identity of the parameter it mirrors.
            /// </summary>
            protected override MergeId InnerGetMergeId()
            {
                return this.ConcreteObject.GetMergeId();
            }

            #region IObjectWithTypeProperty implementation

            /// <summary>
            /// The type descriptor also belongs to the concrete parameter, and this getter
            /// dereferences it without a null check.
            /// </summary>
            PropertyDescriptors.ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get
                {
                    return this.ConcreteInputParameter.TypePropertyDescriptor;
                }
            }

            AbstractType IObjectWithTypeProperty.Type
            {
                get
                {
                    // Uses the null-conditional operator, so through the interface a missing
                    // concrete parameter yields null instead of throwing as the public Type does.
                    return this.ConcreteInputParameter?.Type;
                }

                set
                {
                    // The type comes only from the concrete parameter. Any attempt to assign it
                    // through the interface throws.
                    throw new InvalidOperationException();
                }
            }

            /// <summary>
            /// Public type accessor used by VariableType. It throws when ConcreteInputParameter is
            /// null.
            /// </summary>
            public AbstractType Type
            {
                get
                {
                    return this.ConcreteInputParameter.Type;
                }
            }

            /// <summary>
            /// Always null; both this property and its explicit interface version below report no
            /// stored type metadata.
            /// </summary>
            public PropertyMetadata TypePropertyMetadata
            {
                get
                {
                    return null;
                }
            }

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
            {
                get
                {
                    return null;
                }
            }

            #endregion
            /// <inheritdoc/>
            public override bool IsValidParameter
            {
                // True exactly when a concrete parameter is set. RefreshState relies on this
                // before it reads the concrete parameter's IsMandatory.
                get
                {
                    return this.ConcreteInputParameter != null;
                }
            }
        }

        /// <summary>
        /// A kind of input parameter that takes part of the URL of the target screen.
        /// </summary>
        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter, BridaNia.Model.IParameter, IObjectWithChangeTracking
        {
            /// <summary>
            /// Backing fields for the change-tracking values. Getters read them directly, the Set
            /// methods write them, and the undo-deserializing constructor restores them in
            /// declaration order.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Cached result of Properties, assigned on the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <inheritdoc/>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                get
                {
                    // Each read creates a new sequence object. It reads this.Metadata through a
                    // delegate and passes elements through unchanged.
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>
                        (
                            () => this.Metadata,
                            c => c
                        );
                }
            }

            /// <inheritdoc/>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // Creation is delegated to the model factory, with this parameter as the first
                // argument along with the given name and managedBy value.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <inheritdoc/>
            public sealed override AbstractURLSerializableInputParameterKind AbstractURLSerializableInputParameterKind
            {
                get
                {
                    // Every instance returns the same shared kind instance.
                    return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance;
                }
            }

            /// <summary>
            /// Metadata objects like this one identify a tracked property to its descriptor and to
            /// OnPropertyUpdate when its value changes.
            /// </summary>
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
                nameof(LastMergedDate),
                "LastMergedDate",
                true,
                string.Empty,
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
                true);

            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
                nameof(LastMergedBy),
                "LastMergedBy",
                true,
                string.Empty,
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
                true);

            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
                nameof(LastModifiedDate),
                "LastModifiedDate",
                true,
                string.Empty,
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
                true);

            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
                nameof(LastModifiedBy),
                "LastModifiedBy",
                true,
                string.Empty,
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
                true);

            /// <summary>
            /// All five metadata objects pass identical arguments except the name and the third
            /// argument, which is false only here for CreatedBy and true for the other four.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
                    nameof(CreatedBy),
                    "CreatedBy",
                    false,
                    string.Empty,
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
                    true);

            #region Architectural Properties

            /// <summary>
            /// Ties the CreatedBy metadata to a getter and to a setter that goes through the
            /// property, so writes made through the descriptor also get undo recording and
            /// normalisation. Its default value is null.
            /// </summary>
            public static readonly PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter> CreatedByPropertyDescriptor =
                new PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => CreatedByPropertyMetadata,
                    obj => obj.CreatedBy,
                    (obj, val) => obj.CreatedBy = val,
                    false);

            public static readonly PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter> LastModifiedByPropertyDescriptor =
                new PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata,
                    obj => obj.LastModifiedBy,
                    (obj, val) => obj.LastModifiedBy = val,
                    false);

            /// <summary>
            /// The date descriptors use default(DateTime) as their default value and omit the
            /// trailing boolean that the string descriptors pass.
            /// </summary>
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<URLSerializableInputParameter> LastModifiedDatePropertyDescriptor =
                new PropertyDescriptors.DateTimePropertyDescriptor<URLSerializableInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastModifiedDatePropertyMetadata,
                    obj => obj.LastModifiedDate,
                    (obj, val) => obj.LastModifiedDate = val);

            public static readonly PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter> LastMergedByPropertyDescriptor =
                new PropertyDescriptors.StringPropertyDescriptor<URLSerializableInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastMergedByPropertyMetadata,
                    obj => obj.LastMergedBy,
                    (obj, val) => obj.LastMergedBy = val,
                    false);

            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<URLSerializableInputParameter> LastMergedDatePropertyDescriptor =
                new PropertyDescriptors.DateTimePropertyDescriptor<URLSerializableInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastMergedDatePropertyMetadata,
                    obj => obj.LastMergedDate,
                    (obj, val) => obj.LastMergedDate = val);

            /// <summary>
            /// These delegates read and write the field directly, bypassing SetCreatedBy. They are
            /// handed to the undo operation so it can get and set the raw value.
            /// </summary>
            private static readonly Func<URLSerializableInputParameter, string> _createdByGetter = (obj) => { return obj._createdBy; };
            private static readonly Action<URLSerializableInputParameter, string> _createdBySetter = (obj, val) => { obj._createdBy = val; };
            /// <summary>
            /// Every assignment goes through SetCreatedBy with the PropertyChanged reason.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return this._createdBy;
                }
                set
                {
                    this.SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Normalises the value first, then does nothing when the normalised value equals the
            /// stored one, so no undo step or notification is produced.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                // Compares the normalised text, so two inputs that normalise to the same value
                // count as no change.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (this._createdBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Runs before the assignment, while the getter still returns the old
                        // value.
                        Undo.Operations.CreateChangeField<URLSerializableInputParameter, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        this._createdBy = value;

                        this.OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        // Releases the write lock even if the undo recording or the notification
                        // throws.
                        this.ExitWriteLock();
                    }
                }
            }

            private static readonly Func<URLSerializableInputParameter, string> _lastModifiedByGetter = (obj) => { return obj._lastModifiedBy; };
            private static readonly Action<URLSerializableInputParameter, string> _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };
            public string LastModifiedBy
            {
                get
                {
                    return this._lastModifiedBy;
                }
                set
                {
                    this.SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Same pattern as SetCreatedBy: normalise, compare, record undo, assign and notify
            /// under the write lock.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (this._lastModifiedBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<URLSerializableInputParameter, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        this._lastModifiedBy = value;

                        this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private static readonly Func<URLSerializableInputParameter, DateTime> _lastModifiedDateGetter = (obj) => { return obj._lastModifiedDate; };
            private static readonly Action<URLSerializableInputParameter, DateTime> _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };
            public DateTime LastModifiedDate
            {
                get
                {
                    return this._lastModifiedDate;
                }
                set
                {
                    this.SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Date setters do no normalisation. DateTime equality compares ticks only, so two
            /// values with the same ticks but different Kind count as unchanged and nothing is
            /// recorded.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {                
                if (this._lastModifiedDate != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<URLSerializableInputParameter, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        this._lastModifiedDate = value;

                        this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private static readonly Func<URLSerializableInputParameter, string> _lastMergedByGetter = (obj) => { return obj._lastMergedBy; };
            private static readonly Action<URLSerializableInputParameter, string> _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };
            public string LastMergedBy
            {
                get
                {
                    return this._lastMergedBy;
                }
                set
                {
                    this.SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Same pattern as the other string setters, applied to the last-merged-by value.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (this._lastMergedBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<URLSerializableInputParameter, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        this._lastMergedBy = value;

                        this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private static readonly Func<URLSerializableInputParameter, DateTime> _lastMergedDateGetter = (obj) => { return obj._lastMergedDate; };
            private static readonly Action<URLSerializableInputParameter, DateTime> _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };
            public DateTime LastMergedDate
            {
                get
                {
                    return this._lastMergedDate;
                }
                set
                {
                    this.SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Same pattern as SetLastModifiedDate, applied to the last-merged date.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {                
                if (this._lastMergedDate != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<URLSerializableInputParameter, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        this._lastMergedDate = value;

                        this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion

            /// <summary>
            /// The parent responsible for managing the lifecycle of this object.
            /// </summary>
            public Interfaces.IParent<URLSerializableInputParameter> Parent
            {
                // Casts the generic parent to the typed interface. A parent that does not
                // implement it raises InvalidCastException, and a null parent is returned as null.
                get
                {
                    return (Interfaces.IParent<URLSerializableInputParameter>)this.GetParent();
                }
            }

            /// <summary>
            /// Passes the typed parent together with this parameter to the action.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(this.Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for this concrete type is chosen.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Double dispatch for the recursive visitor's entry hook; its result is returned
                // to the caller.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Matching exit hook for the recursive visitor.
                visitor.OnExit(this);
            }

            #region PropertyDescriptors

            /// <summary>
            /// On the first read, takes the base descriptors followed by the five change-tracking
            /// ones in fixed order and snapshots them with ToArray. Later reads return the same
            /// array.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    return this.properties = this.properties ??
                           base.Properties.Concat(
                           new PropertyDescriptors.PropertyDescriptor[]
                           {
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor
                           }).ToArray();
                }
            }

            /// <summary>
            /// The five tracked names are checked first, with exact case-sensitive matches. For
            /// example, the CreatedBy descriptor's own name returns that descriptor, while a name
            /// that differs only in case falls through to the base lookup.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {                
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
            #endregion

            /// <summary>
            /// Accepts every type unchanged and returns null for null.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // This is an iterator, so nothing here, including the type check, runs until the
                // result is enumerated. For IIntermediateObject it yields only the Metadata
                // collection. For any other type it yields nothing after running the check.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same rule as the non-direct version: only the Metadata collection for
                // IIntermediateObject, and an empty sequence after the check otherwise.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                } 
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Three child collections in fixed order: text resources, metadata and default value.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get 
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            #region Constructors

            /// <summary>
            /// Converts the screen action to the parent interface. The cast throws if the action
            /// does not implement it.
            /// </summary>
            public URLSerializableInputParameter(Flows.WebScreenAction parent, string name) : this((Interfaces.IParent<URLSerializableInputParameter>) parent, name)
            {
            }

            /// <summary>
            /// Same conversion for an SMS screen action.
            /// </summary>
            public URLSerializableInputParameter(Flows.SMSScreenAction parent, string name) : this((Interfaces.IParent<URLSerializableInputParameter>) parent, name)
            {
            }

            /// <summary>
            /// Dereferences parent before the base constructor runs, so a null parent throws.
            /// OnAfterInit then runs while the write lock is held.
            /// </summary>
            public URLSerializableInputParameter(Interfaces.IParent<URLSerializableInputParameter> parent, string name) : base(parent.AsAbstractObject, name)
            {
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds an instance from a key only, with no parent and no call to OnAfterInit.
            /// </summary>
            private URLSerializableInputParameter(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }


            /// <summary>
            /// Constructor marked for model API use. It takes an explicit object key and runs the
            /// same locked OnAfterInit step as the public constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal URLSerializableInputParameter(Interfaces.IParent<URLSerializableInputParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            
            /// <summary>
            /// After the base state is read, the five fields are read in a fixed order. That order
            /// must match the order in which they were written, or values land in the wrong fields.
            /// </summary>
            public URLSerializableInputParameter (Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out this._createdBy);
                reader.Read(out this._lastModifiedBy);
                reader.Read(out this._lastModifiedDate);
                reader.Read(out this._lastMergedBy);
                reader.Read(out this._lastMergedDate);
            }


            #endregion
        }
    }
}
