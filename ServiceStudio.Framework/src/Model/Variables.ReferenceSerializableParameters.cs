/*
 * Describes two kinds of parameter that stand for a referenced element's signature: a serializable
 * input parameter and a serializable output parameter. Each keeps the key of the element it
 * mirrors and takes part in the shared object model through static property metadata, binary undo
 * serialization, XML save and load, merge, scope lookup and lazily built static property lists.
 * Field changes go through a write lock and record an undo operation before the field is assigned,
 * and then a property update is raised. The output parameter also caches whether any referer uses
 * it, and drops that cache whenever a referer is added or removed.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Linq;
using System.Collections.Generic;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceSerializableInputParameter : AbstractSerializableInputParameter, ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// Type-wide caches, filled on first access and shared by every instance; see
            /// PropertyCollection for how they are built.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Hidden property

            /// <summary>
            /// Reads the field directly, with no lock and no notification, so an undo operation can
            /// capture the current value.
            /// </summary>
            static Func<ReferenceSerializableInputParameter, bool> _hiddenGetter = (ReferenceSerializableInputParameter obj) => { return obj._hidden; };
            /// <summary>
            /// Writes the field directly, skipping the undo record and OnPropertyUpdate, so that
            /// undo can restore an old value without recording a new change.
            /// </summary>
            static Action<ReferenceSerializableInputParameter, bool> _hiddenSetter = (ReferenceSerializableInputParameter obj, bool val) => { obj._hidden = val; };

            /// <summary>
            /// Metadata for Hidden; Serialize, SavePropertyAttributes, merge and refresh use it to
            /// decide whether this property is handled.
            /// </summary>
            static readonly PropertyMetadata HiddenPropertyMetadata = new PropertyMetadata("Hidden", "Hidden", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

            static Action<ReferenceSerializableInputParameter, ObjectKey> _originalKeySetter = (ReferenceSerializableInputParameter obj, ObjectKey val) => { obj._originalKey = val; };
            static Func<ReferenceSerializableInputParameter, ObjectKey> _originalKeyGetter = (ReferenceSerializableInputParameter obj) => { return obj._originalKey; };

            /// <summary>
            /// Descriptor for Hidden. Unlike the raw lambdas above, it reads and writes through the
            /// public Hidden property, so edits made through it go through the normal setter path;
            /// its default-value function returns false.
            /// </summary>
            static readonly BooleanPropertyDescriptor<ReferenceSerializableInputParameter> HiddenPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceSerializableInputParameter>(new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, false, false, false, false, (IObject obj) => false, null), (ReferenceSerializableInputParameter o) => HiddenPropertyMetadata, (ReferenceSerializableInputParameter obj) => obj.Hidden, (ReferenceSerializableInputParameter obj, bool val) => obj.Hidden = val);

            /// <summary>
            /// Descriptor for OriginalKey, routed through the public property in the same way; its
            /// default-value function returns null.
            /// </summary>
            static readonly PropertyDescriptor<ReferenceSerializableInputParameter, ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceSerializableInputParameter, ObjectKey>(new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, (IObject obj) => null, null), (ReferenceSerializableInputParameter o) => OriginalKeyPropertyMetadata, (ReferenceSerializableInputParameter obj) => obj.OriginalKey, (ReferenceSerializableInputParameter obj, ObjectKey val) => obj.OriginalKey = val);

            #endregion

            /// <summary>
            /// Each typed overload only casts its parent to IParent and delegates, so every
            /// construction path ends in the ModelAPI constructor below.
            /// </summary>
            public ReferenceSerializableInputParameter(ReferenceServiceAPIMethod parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableInputParameter>)parent, name, originalKey) { }
            public ReferenceSerializableInputParameter(ReferenceWebScreen parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableInputParameter>)parent, name, originalKey) { }
            public ReferenceSerializableInputParameter(Model.NewRuntime.ReferenceWebScreen parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableInputParameter>)parent, name, originalKey) { }
            public ReferenceSerializableInputParameter(ReferenceWebBlock parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableInputParameter>)parent, name, originalKey) { }
            public ReferenceSerializableInputParameter(Model.NewRuntime.ReferenceWebBlock parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableInputParameter>)parent, name, originalKey) { }

            [ModelAPIConstructorAttribute]
            public ReferenceSerializableInputParameter(IParent<ReferenceSerializableInputParameter> parent, string name, ObjectKey originalKey) : base(((IObject)parent).AsAbstractObject, name)
            {
                // The lock spans both the key assignment and OnAfterInit, so no other reader sees
                // the object between the two steps.
                EnterWriteLock();
                try
                {
                    // Goes through the property setter, so the assignment takes the same undo and
                    // update path as a later edit.
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds an instance from its key alone: OriginalKey stays unset and OnAfterInit is
            /// not called.
            /// </summary>
            private ReferenceSerializableInputParameter(ObjectKey key) : base(key) { }

            /// <summary>
            /// Rebuilds the object from an undo stream. The base reads its own fields first, then
            /// Hidden and OriginalKey are read in the order Serialize writes them; changing either
            /// order breaks undo.
            /// </summary>
            public ReferenceSerializableInputParameter(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _hidden);
                reader.Read(out _originalKey);
            }

            /// <summary>
            /// Writes the base state first, then each field only if the writer asks for that
            /// property, in the same order the undo constructor reads them.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(HiddenPropertyMetadata))
                {
                    writer.Write(_hidden);
                }
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
            }

            /// <summary>
            /// Loads Hidden with the regular attributes, while OriginalKey is loaded in the
            /// critical pass below.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _hidden = loader.GetBoolean(HiddenPropertyMetadata);
            }

            /// <summary>
            /// OriginalKey is read in the critical pass, separate from LoadPropertyAttributes,
            /// which only sets Hidden.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            /// <summary>
            /// Each attribute is added only when the saver reports it should be saved for this
            /// object, after the base attributes.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, HiddenPropertyMetadata))
                {
                    saver.AddAttribute(HiddenPropertyMetadata, _hidden);
                }
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
            }

            /// <summary>
            /// Runs after a merge: raises a property update only for the properties that wasSet
            /// reports as changed, so that untouched properties raise no events.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(HiddenPropertyMetadata))
                {
                    OnPropertyUpdate(HiddenPropertyMetadata);
                }
                if (wasSet(OriginalKeyPropertyMetadata))
                {
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies properties from the matched foreign object. A property the match says to skip
            /// keeps its local value and is recorded in skippedProperties; otherwise the foreign
            /// value is set with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The match is assumed to pair objects of the same class, so this cast fails if
                // the foreign object is of another type.
                ReferenceSerializableInputParameter foreignReferenceSerializableInputParameter = (ReferenceSerializableInputParameter) Match.ForeignObject;
                if (Match.SkipProperty(HiddenPropertyMetadata))
                {
                    skippedProperties.Add(HiddenPropertyMetadata);
                }
                else
                {
                    SetHidden(foreignReferenceSerializableInputParameter.Hidden, SetReason.Merge);
                }
                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    SetOriginalKey(foreignReferenceSerializableInputParameter.OriginalKey, SetReason.Merge);
                }
            }

            /// <summary>
            /// The variable's type is its declared Type, and the Type metadata is reported for it.
            /// </summary>
            public sealed override AbstractType VariableType { get { return this.Type; } }
            public sealed override PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }

            /// <summary>
            /// Always false: the parameter is never excluded from scope, whatever the context or
            /// the property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

            /// <summary>
            /// Scope lookups wrap this parameter in its own entry type, and the top-level cache
            /// below is likewise specific to this parameter.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new ReferenceSerializableInputParameterScopeEntry(parent, context, this); }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ReferenceSerializableInputParameterScopeCache(this); }

            /// <summary>
            /// Besides the base refresh, a change to Hidden forces the view to refresh, because it
            /// changes what is shown.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(HiddenPropertyMetadata))
                {
                    ForceViewRefresh(true);
                }
            }

            /// <summary>
            /// Holds the two properties declared by this class, Hidden then OriginalKey; it is
            /// built on first access without the lock used below.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection { get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { HiddenPropertyDescriptor, OriginalKeyPropertyDescriptor }); } }
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object because the caches are static and shared by all
                    // instances; the first caller builds them once.
                    lock (typeof(ReferenceSerializableInputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            // Properties taken from the base classes: name, default value,
                            // description, type and mandatory flag, in that order before
                            // reordering.
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractVariable.NamePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractSerializableInputParameter.DescriptionPropertyDescriptor, AbstractSerializableInputParameter.TypePropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyDescriptor };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The combined list is reordered only once, when it is built; later
                            // calls return the same cached list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// When this parameter's compilation interface hash becomes invalid, every synthetic
            /// input parameter that refers to it and has it as its concrete input parameter has its
            /// own compilation interface hash invalidated too.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        } // ReferenceSerializableInputParameter

        public sealed partial class ReferenceSerializableOutputParameter : AbstractSerializableOutputParameter, ISignatureVisibleReferenceElement, IReferenceElementWithUsage
        {
            /// <summary>
            /// Key of the element this parameter mirrors; assigned only through SetOriginalKey
            /// outside constructors and loading.
            /// </summary>
            private ObjectKey _originalKey;
            /// <summary>
            /// Cached result of CalculateIsUnused; null means it must be recomputed on the next
            /// read of IsUnused.
            /// </summary>
            private bool? _isUnused;
            /// <summary>
            /// Per-instance cache of the full descriptor sequence returned by Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reports the kind singleton tied to this class's own Kind type.
            /// </summary>
            public sealed override AbstractSerializableOutputParameterKind AbstractSerializableOutputParameterKind { get { return AbstractSerializableOutputParameterKind<ReferenceSerializableOutputParameter.Kind>.Instance; } }

            #region OriginalKey property

            static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

            /// <summary>
            /// Direct field setter for undo: no lock, no undo record, no update event.
            /// </summary>
            static Action<ReferenceSerializableOutputParameter, ObjectKey> _originalKeySetter = (ReferenceSerializableOutputParameter obj, ObjectKey val) => { obj._originalKey = val; };
            static Func<ReferenceSerializableOutputParameter, ObjectKey> _originalKeyGetter = (ReferenceSerializableOutputParameter obj) => { return obj._originalKey; };

            static readonly PropertyDescriptor<ReferenceSerializableOutputParameter, ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceSerializableOutputParameter, ObjectKey>(new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, (IObject obj) => null, null), (ReferenceSerializableOutputParameter o) => OriginalKeyPropertyMetadata, (ReferenceSerializableOutputParameter obj) => obj.OriginalKey, (ReferenceSerializableOutputParameter obj, ObjectKey val) => obj.OriginalKey = val);

            /// <summary>
            /// Does nothing when the key is unchanged. Otherwise, under the write lock, it records
            /// an undo change holding the old value, assigns the new one and raises a property
            /// update, in that order so undo captures the value from before the change.
            /// </summary>
            void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                if (_originalKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<ReferenceSerializableOutputParameter, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        _originalKey = value;
                        OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public ObjectKey OriginalKey
            {
                get { return _originalKey; }
                set { SetOriginalKey(value, SetReason.PropertyChanged); }
            } // OriginalKey

            #endregion

            #region IsUnused property

            static readonly PropertyMetadata IsUnusedPropertyMetadata = new PropertyMetadata("IsUnused", "IsUnused", false, "false", false, false, false, false, false, false, true, false, true, true, false, false, false, true, null);

            /// <summary>
            /// Computed lazily: the first read scans the referers and caches the answer until
            /// ClearUnused resets it.
            /// </summary>
            public bool IsUnused
            {
                get
                {
                    if (!_isUnused.HasValue)
                    {
                        _isUnused = CalculateIsUnused();
                    }
                    return _isUnused.Value;
                }
            }

            /// <summary>
            /// Records an undo operation that clears the cache again when undone, then clears it
            /// now, so the flag is recomputed after either direction.
            /// </summary>
            void InvalidateIsUnused()
            {
                Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.IsUnused, o => o.ClearUnused());
                ClearUnused();
            }

            /// <summary>
            /// Besides resetting the cached flag, this invalidates the eSpace save cache for output
            /// parameters with usages and this object's compilation hash, both of which depend on
            /// the flag.
            /// </summary>
            void ClearUnused()
            {
                this.OwnerESpace.InvalidateSaveCache(CollectionIndex.ReferenceSerializableOutputParametersWithUsages);
                InvalidateHashes(HashType.Compilation);
                _isUnused = null;
            }

            #endregion

            /// <summary>
            /// Assumes the parent is always a ReferenceServiceAPIMethod; the cast throws for any
            /// other parent.
            /// </summary>
            public new ReferenceServiceAPIMethod Parent { get { return (ReferenceServiceAPIMethod)GetParent(); } }
            ITopLevelReferenceElement IReferenceElementWithUsage.Parent { get { return Parent; } }
            PropertyMetadata IReferenceElementWithUsage.IsUnusedPropertyMetadata { get { return IsUnusedPropertyMetadata; } }

            /// <summary>
            /// Double dispatch: actions and visitors receive this object as its exact type.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { action.Execute(this.Parent, this); }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Built once per instance: the base descriptors followed by OriginalKey, copied into
            /// an array so later base changes do not affect it.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties { get { return properties ?? (properties = base.Properties.Concat(OriginalKeyPropertyDescriptor).ToArray()); } }

            /// <summary>
            /// OriginalKey is matched by name here before the lookup falls back to the base, since
            /// it is declared by this class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == OriginalKeyPropertyDescriptor.Name)
                {
                    return OriginalKeyPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Besides the base checks, OriginalKey must be set, or a verification message is
            /// added.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// Accepts every type unchanged; no filtering happens here.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) { return type; }

            /// <summary>
            /// The only child collection is the default value collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections { get { yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata; } }

            /// <summary>
            /// The single typed overload casts its parent and delegates to the ModelAPI
            /// constructor.
            /// </summary>
            public ReferenceSerializableOutputParameter(ReferenceServiceAPIMethod parent, string name, ObjectKey originalKey) : this((IParent<ReferenceSerializableOutputParameter>)parent, name, originalKey) { }

            [ModelAPIConstructorAttribute]
            public ReferenceSerializableOutputParameter(IParent<ReferenceSerializableOutputParameter> parent, string name, ObjectKey originalKey) : base(((IObject)parent).AsAbstractObject, name)
            {
                EnterWriteLock();
                try
                {
                    // The setter records an undo change and raises an update, all within the
                    // constructor's write lock, before OnAfterInit runs.
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            private ReferenceSerializableOutputParameter(ObjectKey key) : base(key) { }

            /// <summary>
            /// Reads OriginalKey and then the usage flag, in the order Serialize writes them; the
            /// flag read here fills the cache, so IsUnused is not recomputed after undo.
            /// </summary>
            public ReferenceSerializableOutputParameter(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _originalKey);
                bool val;
                reader.Read(out val);
                _isUnused = val;
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
                if (writer.ShouldSerialize(IsUnusedPropertyMetadata))
                {
                    // Reading IsUnused here computes and caches the flag if it is not cached yet,
                    // so writing may scan the referers.
                    writer.Write(this.IsUnused);
                }
            }

            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                // OriginalKey is loaded in the critical pass, as for the input parameter.
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
                if (saver.ShouldSave(this, IsUnusedPropertyMetadata))
                {
                    // The saved value comes from the IsUnused property, so it may be computed
                    // during the save.
                    saver.AddAttribute(IsUnusedPropertyMetadata, this.IsUnused);
                }
            }

            /// <summary>
            /// Raises an update for OriginalKey only when the merge actually set it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(OriginalKeyPropertyMetadata))
                {
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
            }

            /// <summary>
            /// Merges OriginalKey in the same way as the input parameter: it is skipped and
            /// recorded, or copied from the foreign object with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                ReferenceSerializableOutputParameter foreignReferenceSerializableOutputParameter = (ReferenceSerializableOutputParameter) Match.ForeignObject;
                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    SetOriginalKey(foreignReferenceSerializableOutputParameter.OriginalKey, SetReason.Merge);
                }
            }

            public sealed override AbstractType VariableType { get { return this.Type; } }
            public sealed override PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new ReferenceSerializableOutputParameterScopeEntry(parent, context, this); }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ReferenceSerializableOutputParameterScopeCache(this); }

            /// <summary>
            /// Returns false on the first referer that IsBeingUsed reports as using this parameter;
            /// with no referers, or none using it, the result is true.
            /// </summary>
            bool CalculateIsUnused()
            {
                foreach (AbstractObject aRefererObject in Referers)
                {
                    if (this.IsBeingUsed(aRefererObject, this))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Adding or removing a referer can change whether the parameter is used, so the cached
            /// flag is invalidated, with an undo record.
            /// </summary>
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                InvalidateIsUnused();
            }

            /// <summary>
            /// Only OriginalKey is specific to this class; IsUnused has no descriptor in these
            /// lists.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection { get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { OriginalKeyPropertyDescriptor }); } }
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Same type-wide lock and build-once logic as the input parameter, with its
                    // own static caches.
                    lock (typeof(ReferenceSerializableOutputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            // Inherited properties: name, default value, description and type;
                            // unlike the input parameter, there is no mandatory flag.
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractVariable.NamePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractSerializableOutputParameter.TypePropertyDescriptor };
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
        } // ReferenceSerializableOutputParameter
    } // Variables
} // ServiceStudio.Model
