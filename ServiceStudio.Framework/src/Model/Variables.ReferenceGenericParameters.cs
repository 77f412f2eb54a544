/*
 * Defines the reference-typed input parameter, output parameter and process input as nested
 * partial classes of Variables. Writes to their own fields go through setters that take the write
 * lock, record an undo change and then raise a property-update event. Merge code copies values
 * from the matched foreign object, and a property it does not take is added to the caller's
 * skipped set. Property descriptor lists are built on first read and cached in static fields
 * shared by every instance of a class. The output parameter caches whether it is unused, computes
 * it from its referers and clears it when a referer is added or removed.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System.Collections.Generic;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// Input/Output variable of type reference
        /// </summary>
        public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter, ISignatureVisibleReferenceElement, IExtensionReferenceParameter, IInputParameterWithTestValue, IReferedByName
        {
            /// <summary>
            /// Descriptor lists shared by every instance of this class: SpecificPropertyCollection
            /// fills the first on first read, and PropertyCollection fills the other two under a
            /// lock on the type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            // Called from Merge. Does not check for modifications
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                // The base merge runs first so the inherited expression properties are merged
                // before the test value is handled here.
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                // Match.ForeignObject is the counterpart of this object on the other side of the
                // merge, and the cast assumes it has this same type.
                ReferenceGenericInputParameter foreignObject = (ReferenceGenericInputParameter)Match.ForeignObject;

                // The null-conditional passes null to SkipProperty when the foreign object is
                // null, and a skipped property goes into the caller's set instead of being copied.
                if (Match.SkipProperty(TestValuePropertyMetadata, foreignObject?.TestValue))
                {
                    skippedProperties.Add(TestValuePropertyMetadata);
                }
                else
                {
                    // Copies the foreign test value expression onto this parameter, mapping each
                    // object it references through MatchTree.ForeignToLocal so the copy points at
                    // local objects rather than foreign ones.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreignObject.TestValue,
                                                                 (AbstractObject obj) => (AbstractObject)MatchTree.ForeignToLocal(obj));

                    // Only a foreign test value that exists has a Match to carry over.
                    if (foreignObject.TestValue != null)
                    {
                        // The new local expression takes over the foreign expression's Match, and
                        // the Match's LocalObject is pointed back at it so the pair stays linked.
                        TestValue.Match = foreignObject.TestValue.Match;
                        TestValue.Match.LocalObject = TestValue;
                    }
                }

            }

            /// <summary>
            /// The variable type is the declared Type, so whatever is stored under the type
            /// property is what typing and scope see.
            /// </summary>
            public sealed override AbstractType VariableType => Type;

            public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractGenericInputParameter.TypePropertyMetadata;


            /// <summary>
            /// Always false, so this parameter is never excluded from scope, whatever the context
            /// or the property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Each call builds a fresh scope entry tied to the given parent entry and context.
            /// </summary>
            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) => new ReferenceGenericInputParameterScopeEntry(parent, context, this);

            /// <summary>
            /// Each parameter gets its own cache object for its top-level scope entries.
            /// </summary>
            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceGenericInputParameterScopeCache(this);
            }

            /// <summary>
            /// When the Type property was set and the parent is testable, the test attribute values
            /// are refreshed to follow the new type before the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(TypePropertyMetadata))
                {
                    if (GetParent() is ITestableObject)
                    {
                        this.RefreshTestAttributeValues();
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Built on the first read and then returned for every instance; the last entry wraps
            /// the TestAttributeValues child collection under that name.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            DefaultValuePropertyDescriptor,
                            IndexPropertyDescriptor,
                            TestValuePropertyDescriptor,
                            OriginalKeyPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.TestAttributeValues, "TestAttributeValues")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock makes a first build on one thread finish before another thread reads the
            /// lists. The combined list is the inherited descriptors followed by the specific ones,
            /// so it holds 4 + 5 = 9 entries, and it is then passed to CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferenceGenericInputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>()
                                {
                                    NamePropertyDescriptor,
                                    DescriptionPropertyDescriptor,
                                    AbstractGenericInputParameter.TypePropertyDescriptor,
                                    AbstractInputParameter.IsMandatoryPropertyDescriptor,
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

            /// <summary>
            /// Besides the base invalidation, every SyntheticInputParameter referring to this
            /// object whose ConcreteInputParameter is this parameter has its CompilationInterface
            /// hash invalidated.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                this.ReferersOfType<SyntheticInputParameter>().Where((e) => e.ConcreteInputParameter == this).Apply((o) => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
            }

            /// <summary>
            /// A changed Index moves this parameter among its siblings, so the parent's child
            /// collection view generation is increased after the base refresh.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(IndexPropertyMetadata))
                {
                    this.GetParent().IncreaseChildCollectionsViewGeneration();
                }
            }

            /// <summary>
            /// Empty, so PropertyCollection keeps the inherited descriptors first and then the
            /// specific ones.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
            }

            /// <summary>
            /// Besides the base invalidation, the top-level scope caches of every referer of the
            /// parent are invalidated as well.
            /// </summary>
            public override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                base.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                GetParent().Referers.Apply((r) => r.InvalidateTopLevelScopeEntriesCaches());
            }
        }

        /// <summary>
        /// Abstract Output parameter
        /// </summary>
        public sealed partial class ReferenceGenericOutputParameter : AbstractGenericOutputParameter, ISignatureVisibleReferenceElement, IExtensionReferenceParameter, IReferenceElementWithUsage
        {
            /// <summary>
            /// These delegates read and write the backing fields directly and are handed to
            /// Undo.Operations.CreateChangeField. The descriptor delegates built in the static
            /// constructor work differently: they go through the Index and OriginalKey properties.
            /// </summary>
            private static readonly Func<ReferenceGenericOutputParameter, int> _indexGetter = obj => obj._index;
            private static readonly Func<ReferenceGenericOutputParameter, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
            private static readonly Action<ReferenceGenericOutputParameter, int> _indexSetter = (obj, val) => obj._index = val;
            private static readonly Action<ReferenceGenericOutputParameter, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
            private int _index;
            private ObjectKey _originalKey;
            /// <summary>
            /// Null means not yet computed. IsUnused fills it on read, and ClearUnused resets it to
            /// null.
            /// </summary>
            private bool? _isUnused;
            public static readonly PropertyMetadata IndexPropertyMetadata;
            public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
            public static readonly PropertyMetadata IsUnusedPropertyMetadata;
            public static readonly IntegerPropertyDescriptor<ReferenceGenericOutputParameter> IndexPropertyDescriptor;
            public static readonly PropertyDescriptor<ReferenceGenericOutputParameter, ObjectKey> OriginalKeyPropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the Properties array, built on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Returns the shared Kind singleton for this parameter type.
            /// </summary>
            public sealed override AbstractGenericOutputParameterKind AbstractGenericOutputParameterKind => AbstractGenericOutputParameterKind<ReferenceGenericOutputParameter.Kind>.Instance;

            // Field setters
            private void SetIndex(int value, SetReason reason)
            {
                // Setting the current value does nothing at all: no lock, no undo record, no
                // event. Otherwise the undo record is created before the field changes, and the
                // update event is raised after it.
                if (_index != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _indexGetter, _indexSetter, IndexPropertyDescriptor.PropertyCSharpType);
                        _index = value;
                        OnPropertyUpdate(IndexPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                // Same pattern as SetIndex, applied to the original key.
                if (_originalKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        _originalKey = value;
                        OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Property accessors

            public int Index
            {
                get { return this._index; }
                set { SetIndex(value, SetReason.PropertyChanged); }
            }

            public ObjectKey OriginalKey
            {
                get { return this._originalKey; }
                set { SetOriginalKey(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Read-only value computed by CalculateIsUnused on the first read and reused until
            /// ClearUnused sets the cache back to null.
            /// </summary>
            public bool IsUnused
            {
                get
                {
                    if (_isUnused == null)
                        _isUnused = CalculateIsUnused();
                    return _isUnused.Value;
                }
            }

            /*
             * Predefined properties
             */

            public AbstractReferenceAction Parent => (AbstractReferenceAction)GetParent();
            /// <summary>
            /// Explicit interface implementation exposing the typed Parent as the interface's
            /// parent.
            /// </summary>
            ITopLevelReferenceElement IReferenceElementWithUsage.Parent => Parent;

            /// <summary>
            /// Explicit interface implementation returning the static IsUnused metadata.
            /// </summary>
            PropertyMetadata IReferenceElementWithUsage.IsUnusedPropertyMetadata => IsUnusedPropertyMetadata;

            // Functions
            public sealed override void Execute(ParentDependentAction action)
            {
                // Dispatches the action with the typed parent and this parameter.
                action.Execute<ReferenceGenericOutputParameter>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch so the visitor's overload for this type runs.
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Lets a recursive visitor decide how to proceed on entering this node.
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Calls the visitor's exit hook for this type.
                visitor.OnExit(this);
            }


            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance from the base properties followed by Index and
                    // OriginalKey. It is turned into an array so later reads return the same
                    // stored sequence.
                    return properties ?? (properties = base.Properties
                                                    .Concat(IndexPropertyDescriptor,
                                                            OriginalKeyPropertyDescriptor)
                                                    .ToArray());
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Checks this class's two descriptors by name first, and any other name falls
                // through to the base lookup.
                if (name == IndexPropertyDescriptor.Name)
                    return IndexPropertyDescriptor;
                else if (name == OriginalKeyPropertyDescriptor.Name)
                    return OriginalKeyPropertyDescriptor;
                else
                    return base.GetPropertyByName(name);
            }

            /// <exclude/>
            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // OriginalKey is mandatory, so a missing key reports a message through addMessage
                // after the base checks.
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }


            /// <summary>
            /// Returns the object type or null if the type is not valid for the type of variable. 
            /// This is used to compare types while compiling.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) => type;

            /// <summary>
            /// Called in the constructor
            /// </summary>
            static ReferenceGenericOutputParameter()
            {
                // The static constructor builds the metadata before any descriptor refers to it.
                // The descriptors below return this metadata through lambdas.
                IndexPropertyMetadata = new PropertyMetadata("Index", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false,
                                                    false, false, false, true, null);
                OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false,
                                                    false, false, false, true, null);
                IsUnusedPropertyMetadata = new PropertyMetadata("IsUnused", "IsUnused", false, "false", false, false, false, false, false, false, true, false, true, true,
                                                    false, false, false, true, null);

                // These delegates go through the public properties, so a write made through a
                // descriptor passes through SetIndex or SetOriginalKey and gets undo and update
                // events.
                Func<ReferenceGenericOutputParameter, int> indexGetter = (obj) => obj.Index;
                Action<ReferenceGenericOutputParameter, int> indexSetter = (obj, val) => obj.Index = val;
                Func<ReferenceGenericOutputParameter, ObjectKey> originalKeyGetter = (obj) => obj.OriginalKey;
                Action<ReferenceGenericOutputParameter, ObjectKey> originalKeySetter = (obj, val) => obj.OriginalKey = val;

                // The default value for Index is 0.
                IndexPropertyDescriptor = new IntegerPropertyDescriptor<ReferenceGenericOutputParameter>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "Index", "Index", null, null, false, false, false, true, true, false, false, (IObject obj) => 0),
                    (o) => IndexPropertyMetadata,
                    indexGetter, indexSetter);

                // The default value for the original key is null.
                OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceGenericOutputParameter, ObjectKey>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "OriginalKey", "OriginalKey", null, null, false, false, false, true, true, false, false, (obj) => null),
                    (o) => OriginalKeyPropertyMetadata,
                    originalKeyGetter, originalKeySetter);
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public ReferenceGenericOutputParameter(AbstractReferenceAction parent, String name, ObjectKey originalKey) : this((IParent<ReferenceGenericOutputParameter>)parent, name, originalKey)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            [ModelAPIConstructor]
            public ReferenceGenericOutputParameter(IParent<ReferenceGenericOutputParameter> parent, String name, ObjectKey originalKey) : base(((IObject)parent).AsAbstractObject, name)
            {
                // The write lock is held while OriginalKey is set, with its undo record and event,
                // and while OnAfterInit runs.
                EnterWriteLock();
                try
                {
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Private constructor that only passes the key to the base.
            /// </summary>
            private ReferenceGenericOutputParameter(ObjectKey key) : base(key)
            {
            }


            /// <exclude/>
            public ReferenceGenericOutputParameter(Undo.IUndoDeserializer reader) : base(reader)
            {
                // Reads the index, the original key and the unused flag in this order. The stored
                // flag becomes the cached IsUnused, so it is not recomputed after restoring.
                reader.Read(out _index);
                reader.Read(out _originalKey);
                reader.Read(out bool isUnusedValue);
                _isUnused = isUnusedValue;
            }

            /// <exclude/>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                // Each field is written only when the writer asks for its metadata. IsUnused is
                // read through the property, so it is computed first if it is not cached.
                if (writer.ShouldSerialize(IndexPropertyMetadata))
                {
                    writer.Write(_index);
                }
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
                if (writer.ShouldSerialize(IsUnusedPropertyMetadata))
                {
                    writer.Write(IsUnused);
                }
            }

            // Functions related with Open/Save

            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Loaded straight into the field, so loading records no undo and raises no update
                // event.
                this._index = loader.GetInteger(IndexPropertyMetadata);
            }

            /// <summary>
            /// The original key is loaded in the critical-attribute pass, separately from the
            /// index.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);

                // Assigned directly to the field, bypassing SetOriginalKey.
                this._originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // Each attribute is saved only when the saver asks for it. IsUnused is read
                // through the property, so a value that is not cached is computed during save.
                if (saver.ShouldSave(this, IndexPropertyMetadata))
                {
                    saver.AddAttribute(IndexPropertyMetadata, _index);
                }
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
                if (saver.ShouldSave(this, IsUnusedPropertyMetadata))
                {
                    saver.AddAttribute(IsUnusedPropertyMetadata, IsUnused);
                }
            }

            // Called from SetReferencesFromIds
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // After the base events, an update event is raised only for the merged properties
                // that wasSet reports as set.
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(IndexPropertyMetadata))
                {
                    OnPropertyUpdate(IndexPropertyMetadata);
                }

                if (wasSet(OriginalKeyPropertyMetadata))
                {
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }

            }

            // Called from Merge. Does not check for modifications
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                // For each of Index and OriginalKey, a skipped property goes into
                // skippedProperties. Otherwise its value is copied from the foreign object through
                // the setter with SetReason.Merge, which does nothing when the value is already
                // equal.
                base.MergeRegularProperties(skippedProperties);

                // The cast assumes the matched foreign object has this same type.
                ReferenceGenericOutputParameter foreignObject = (ReferenceGenericOutputParameter)Match.ForeignObject;

                if (Match.SkipProperty(IndexPropertyMetadata))
                {
                    skippedProperties.Add(IndexPropertyMetadata);
                }
                else
                {
                    this.SetIndex(foreignObject.Index, SetReason.Merge);
                }

                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    this.SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
                }
            }

            /// <summary>
            /// The variable type is the declared Type stored under the output type metadata.
            /// </summary>
            public sealed override AbstractType VariableType => Type;

            public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractGenericOutputParameter.TypePropertyMetadata;

            /// <summary>
            /// Always false, so this output parameter is never excluded from scope.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Each call builds a fresh scope entry tied to the given parent entry and context.
            /// </summary>
            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) => new ReferenceGenericOutputParameterScopeEntry(parent, context, this);

            /// <summary>
            /// Each output parameter gets its own cache object for its top-level scope entries.
            /// </summary>
            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceGenericOutputParameterScopeCache(this);
            }

            /// <summary>
            /// Registers ClearUnused with undo as the IsUnused cache invalidation, then clears the
            /// cache now.
            /// </summary>
            private void InvalidateIsUnused()
            {
                Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.IsUnused, (obj) => obj.ClearUnused());
                ClearUnused();
            }

            private void ClearUnused()
            {
                // IsUnused is written by SavePropertyAttributes and Serialize, so the eSpace save
                // cache for the output parameters collection is invalidated whenever the flag is
                // cleared.
                this.OwnerESpace.InvalidateSaveCache(BridaNia.Model.Implementation.CollectionIndex.OutputParameters);

                // The compilation hash is invalidated alongside the save cache, before the cached
                // flag is reset.
                this.InvalidateHashes(Hashes.HashType.Compilation); // See my note about why we won't worry with other (redundant) hash caches. Although, there is one specific hash related
                                                                   // with this information. But since this code is here today, it means that this is the only hash isn't redundant (so no syncing issues).
                                                                   // However, in case this code is moved somewhere, then this hash must continue here or else we might have bugs later.
                _isUnused = null;
            }

            /// <summary>
            /// Built on the first read and then shared by every instance. It holds the two
            /// descriptors this class declares.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            IndexPropertyDescriptor,
                            OriginalKeyPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Same lock and build order as the input parameter. Four inherited descriptors are
            /// followed by two specific ones, giving 6 entries.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferenceGenericOutputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>()
                                {
                                    NamePropertyDescriptor,
                                    AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                    AbstractOutputParameter.DescriptionPropertyDescriptor,
                                    AbstractGenericOutputParameter.TypePropertyDescriptor,
                                };
                        }

                        // Built once, and CustomizePropertiesOrder receives it before it is first
                        // returned.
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

            /// <summary>
            /// A changed Index moves this parameter among its siblings, so the parent's child
            /// collection view generation is increased after the base refresh.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(IndexPropertyMetadata))
                {
                    this.GetParent().IncreaseChildCollectionsViewGeneration();
                }
            }

            /// <summary>
            /// The default value collection is the only child collection this parameter yields.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns false at the first referer that IsBeingUsed reports as using this parameter.
            /// It returns true when none does, so a parameter with zero referers counts as unused.
            /// </summary>
            private bool CalculateIsUnused()
            {
                foreach (var r in Referers)
                {
                    if (this.IsBeingUsed(r, this))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Adding or removing a referer can change the result of CalculateIsUnused, so the
            /// cached flag is invalidated along with its save cache and hash.
            /// </summary>
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                InvalidateIsUnused();
            }

        }

        ///<summary>
        /// Object with a Reference type
        ///</summary>
        public sealed partial class ReferenceProcessInput : AbstractProcessInput, ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// Backing field for OriginalKey, changed only through SetOriginalKey.
            /// </summary>
            private ObjectKey _originalKey;
            /// <summary>
            /// Returns the shared Kind singleton for process inputs.
            /// </summary>
            public sealed override AbstractProcessInputKind AbstractProcessInputKind => AbstractProcessInputKind<ReferenceProcessInput.Kind>.Instance;
            private void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                // Setting the current key does nothing. Otherwise the undo record is created
                // before the field changes, and the update event is raised after it, all under the
                // write lock.
                if (_originalKey != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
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
            /// The setter routes through SetOriginalKey with SetReason.PropertyChanged.
            /// </summary>
            public ObjectKey OriginalKey
            {
                get { return this._originalKey; }
                set { SetOriginalKey(value, SetReason.PropertyChanged); }
            }

            /*
             * Predefined properties
             */

            public ReferenceProcess Parent => (ReferenceProcess)GetParent();

            // Functions
            public sealed override void Execute(ParentDependentAction action)
            {
                // Dispatches the action with the typed ReferenceProcess parent and this input.
                action.Execute<ReferenceProcessInput>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch so the visitor's overload for process inputs runs.
                visitor.Visit(this);
            }
        }

    }
}
