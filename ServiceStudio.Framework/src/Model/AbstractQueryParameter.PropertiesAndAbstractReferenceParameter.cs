/*
 * Two abstract parameter bases, nested in Variables, keep a type reference in step with the model
 * across merge, import, rename, undo and serialization. AbstractQueryParameter copies its
 * properties from a matched foreign object during merge. After import or merge it resolves its
 * Type through a PreviousTypeValue name record. Its property lists are built lazily into static
 * caches. AbstractReferenceParameter holds an AbstractConstantDBType and a PreviousValue fallback.
 * Its setters take the write lock, record undo changes, keep referer links and OwnerESpace
 * named-reference registrations current, and raise property updates; its constructors, loaders and
 * serializers fill or write those fields directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        #region AbstractParameters
        /// <summary>
        /// Base class for all parameters
        /// </summary>
        public abstract partial class AbstractQueryParameter : AbstractVariable, IInputParameterWithTestValue, IQueryParameter, IInputOrOutputParameter, IObjectWithDescription, ServiceStudio.Model.Interfaces.IInputParameter
        {
            /// <summary>
            /// Static caches shared by every instance of every subclass. They are filled on first
            /// use by SpecificPropertyCollection and PropertyCollection and never cleared here.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The explicit interface member forwards to the protected virtual property, so
            /// subclasses can override it to report more unbound names.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    return UnboundReferencesNames;
                }
            }

            /// <summary>
            /// Yields the previous type name only while a PreviousTypeValue is held, that is while
            /// the type reference is waiting to be rebound; otherwise the sequence is empty.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// After a merge, raises one property update for each property listed here that the
            /// wasSet predicate reports as merged. The base call raises the updates for inherited
            /// properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
                if (wasSet(TypePropertyMetadata)) { OnPropertyUpdate(TypePropertyMetadata); }
                if (wasSet(PreviousTypeValuePropertyMetadata)) { OnPropertyUpdate(PreviousTypeValuePropertyMetadata); }
                if (wasSet(TestValuePropertyMetadata)) { OnPropertyUpdate(TestValuePropertyMetadata); }
                if (wasSet(CreatedByPropertyMetadata)) { OnPropertyUpdate(CreatedByPropertyMetadata); }
                if (wasSet(LastModifiedByPropertyMetadata)) { OnPropertyUpdate(LastModifiedByPropertyMetadata); }
                if (wasSet(LastModifiedDatePropertyMetadata)) { OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
                if (wasSet(LastMergedByPropertyMetadata)) { OnPropertyUpdate(LastMergedByPropertyMetadata); }
                if (wasSet(LastMergedDatePropertyMetadata)) { OnPropertyUpdate(LastMergedDatePropertyMetadata); }
            }

            /// <summary>
            /// For each property, either records it in skippedProperties when Match says to skip
            /// it, or copies the foreign value with SetReason.Merge. The caller receives the
            /// skipped set filled in.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Assumes the matched foreign object is an AbstractQueryParameter; a foreign
                // object of another class makes this cast throw.
                var foreignObject = (AbstractQueryParameter)Match.ForeignObject;

                // PreviousTypeValue skip verification
                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                }
                else
                {
                    // PreviousTypeValue is copied before Type is handled, so the Type branch below
                    // can still replace it with a value built from the foreign type.
                    SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);
                }
                // Description skip verification
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(foreignObject.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                }
                else
                {
                    // The foreign type is translated to its local counterpart through MatchTree; a
                    // null foreign type stays null.
                    var foreignType = foreignObject.Type;
                    var referedType = foreignType == null ? null : (AbstractDatabaseType)MatchTree.ForeignToLocal(foreignType);
                    if (referedType != null && referedType.IsZombie) { referedType = null; } // If can't find a type with the same id, consider that the type doesn't exists
                    // When the foreign side had a type but no live local match exists, the foreign
                    // type is kept as a PreviousValue so InnerRefreshState can rebind it by name.
                    // For example, a foreign type that maps to a zombie gives a null referedType,
                    // a PreviousTypeValue built from the foreign type, and a null Type.
                    if (referedType == null && foreignType != null)
                        PreviousTypeValue = new PreviousValue(this, foreignType);
                    SetType(referedType, SetReason.Merge);
                }
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// Runs in a separate merge phase from MergeRegularProperties and handles only the test
            /// value expression.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var foreignObject = (AbstractQueryParameter)Match.ForeignObject;

                // The foreign TestValue is passed to the skip check, so the decision can depend on
                // the expression being merged and not only on the property.
                if (Match.SkipProperty(TestValuePropertyMetadata, foreignObject?.TestValue))
                {
                    skippedProperties.Add(TestValuePropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression into this object's test value, mapping each
                    // foreign reference to its local object through MatchTree.
                    AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreignObject.TestValue, (obj) => MatchTree.ForeignToLocal(obj));
                    if (foreignObject.TestValue != null)
                    {
                        // The new local expression takes over the foreign expression's Match, and
                        // its LocalObject is pointed back at it, so the pairing stays consistent
                        // for later merge steps.
                        TestValue.Match = foreignObject.TestValue.Match;
                        TestValue.Match.LocalObject = TestValue;
                    }
                }
            }

            /// <summary>
            /// Order matters: test attributes are refreshed first when the type changed under an
            /// ITestableObject parent, then base state is refreshed, then the pending type name is
            /// resolved, and coercion runs last.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Retrieve test attributes for rawsql.
                if (wasSet(TypePropertyMetadata) && GetParent() is ITestableObject)
                {
                    // Refresh the set for automatic attributes
                    this.RefreshTestAttributeValues();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Only import and merge resolve PreviousTypeValue, and this must follow the base
                // refresh, which rebinds parents. A valid Type drops the record. Otherwise a
                // lookup by the recorded value is tried: a hit sets Type and drops the record, and
                // a miss registers a named reference on OwnerESpace.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Need to be done after parents rebind
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            // If a type was set, maybe it's type has a different name
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                // The current Type is invalid here, so it is replaced by whatever
                                // the previous value resolves to; a null result leaves Type null
                                // and the record pending.
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                }
                                else
                                {
                                    PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no Type at all, the same lookup-then-register path as above is
                            // taken.
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                }
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs on both import and merge after the name resolution above, so it sees
                    // the Type already resolved.
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithDescription

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

            string IObjectWithDescription.CompleteDescription => Description;

            #endregion

            #region IObjectWithTypes

            /// <summary>
            /// A user rename of the parameter can switch its Type to a database type found from the
            /// old and new names.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);
                // Merge renames leave Type alone; the merged Type arrives through
                // MergeRegularProperties.
                if (reason == SetReason.Merge)
                    return;
                // When the feature flag is on, an ongoing import also blocks the rename-driven
                // type change; when it is off, only IsLoadingOrImporting does.
                var shouldChangeValueBasedOnName = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting;
                if (reason == SetReason.PropertyChanged && !IsReadOnly && shouldChangeValueBasedOnName && !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    // If no type is found from the names, entityType is null and Type keeps its
                    // current value.
                    var entityType = (AbstractDatabaseType)FilterValidType(this.GetTypeBasedOnName<AbstractDatabaseType>(oldName, newName));
                    Type = entityType ?? Type;
                }
            }
            #endregion

            /// <summary>
            /// The list order here is the default order of the specific properties before
            /// CustomizePropertiesOrder rearranges the combined list.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,
                            TypePropertyDescriptor,
                            TestValuePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Both static lists are filled once under this lock; later calls return the
                    // cached propertyCollection.
                    lock (typeof(AbstractQueryParameter)) // The lock is required because we may be writing into this inheritedProperties list.
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Name comes first, then the specific properties, and
                            // CustomizePropertiesOrder is applied to the combined list. Because
                            // the result is static, the list built for the first instance to get
                            // here is reused by all instances.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                    }
                    return propertyCollection;
                }
            }

            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // Synthetic input parameters whose ConcreteInputParameter is this one have their
                // compilation-interface hashes invalidated along with this parameter's dependents.
                ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Reports the ElementsMetadata feature once when any metadata child's kind has a
                // null feature or a different one. For example, two children, one with a null
                // feature, give a single addUsage call with a null descriptor.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            /// <summary>
            /// Query parameters are reported as input parameters.
            /// </summary>
            bool IInputOrOutputParameter.IsInput => true;
            /// <summary>
            /// Ignore mandatory (always true)
            /// </summary>
            public bool IsMandatory
            {
                // Always true; assigning any value throws InvalidOperationException.
                get { return true; }

                set { throw new InvalidOperationException(); }
            }

            /// <summary>
            /// Can ever be optional ?
            /// </summary>
            public bool CanBeOptional
            {
                // Always false, matching IsMandatory.
                get { return false; }
            }

            /// <summary>
            /// <see cref="AbstractObject.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers" />
            /// </summary>
            public sealed override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                // Scope caches of possible referers are invalidated through the parent; sealed so
                // subclasses cannot change this.
                GetParent().InvalidateTopLevelScopeEntriesCaches();
            }

            /// <summary>
            /// Returns an empty collection; query parameters do not keep per-attribute test values
            /// through this interface.
            /// </summary>
            ISSCollection<TestAttributeValue> IInputParameterWithTestValue.TestAttributeValues => Collections.EmptyCollection<TestAttributeValue>();

            AbstractType IQueryParameter.Type => Type;
            /// <summary>
            /// Query parameters have no lambda parameter type.
            /// </summary>
            public AbstractType LambdaParameterType => null;
        }
        #endregion

        #region AbstractReferenceParameters
        /// <summary>
        /// Base class for reference parameters
        /// Reference parameters are those which can be Set
        /// </summary>
        public abstract partial class AbstractReferenceParameter : AbstractVariableWithoutStorage, IReferenceParameter, IObjectWithTypeProperty
        {
            /// <summary>
            /// Backing fields. SetType and SetPreviousTypeValue write them with undo and referer
            /// bookkeeping. Deserialization, loading and cleanup write them directly without that
            /// bookkeeping.
            /// </summary>
            private AbstractConstantDBType _type;
            private PreviousValue _previousTypeValue;
            /// <summary>
            /// All four static members are assigned in the static constructor.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly TypePropertyDescriptor<AbstractReferenceParameter, AbstractConstantDBType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractReferenceParameter> PreviousTypeValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full property list, built on first access to Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public abstract AbstractReferenceParameterKind AbstractReferenceParameterKind { get; }

            /// <summary>
            /// Sealed, so each subclass reports its kind only through
            /// AbstractReferenceParameterKind.
            /// </summary>
            public override sealed AbstractVariableWithoutStorageKind AbstractVariableWithoutStorageKind => AbstractReferenceParameterKind;

            #region Type
            /// <summary>
            /// Static accessors passed to Operations.CreateChangeField, so the undo system can read
            /// and restore _type without reflection.
            /// </summary>
            static readonly Func<AbstractReferenceParameter, AbstractConstantDBType> _typeGetter = obj => obj._type;
            static readonly Action<AbstractReferenceParameter, AbstractConstantDBType> _typeSetter = (obj, val) => obj._type = val;


            /// <summary>
            /// Does nothing when the new value is the same reference. Under the write lock it
            /// computes the type-change actions from old and new before changing anything. It then
            /// records undo, assigns, moves the referer link from the old type to the new one,
            /// updates PreviousTypeValue and raises the update. The actions run last.
            /// </summary>
            private void SetType(AbstractConstantDBType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        var typeChangeActions = AbstractType.HandleTypeChange(this, _type, value);
                        var oldType = _type;

                        // The change record is created before the assignment, so undo captures the
                        // old type.
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        this._type = value;

                        if (_type != null) { _type.AddReferer(this); }
                        if (oldType != null) { oldType.RemoveReferer(this); }

                        // A null type keeps the old type's name only when the null comes from a
                        // reference replacement on a live object. For example, ReplaceReferences
                        // with a new object that is not a constant DB type gives value null, and
                        // PreviousTypeValue is built from oldType. Setting any non-null type
                        // clears the record.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                PreviousTypeValue = new PreviousValue(this, oldType);
                            }
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                        OnPropertyUpdate(TypePropertyMetadata);
                        // HandleTypeChange may return null, in which case there is nothing to run.
                        if (typeChangeActions != null)
                        {
                            typeChangeActions.Apply(a => a());
                        }
                    }
                    finally
                    {
                        // The lock is released even if an action or event handler throws.
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Contains the type of the variable.
            /// This value has to be cached (self-contained) because it is used during Serialization.
            /// </summary>
            public AbstractConstantDBType Type
            {
                get { return _type; }
                set { SetType(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Static accessors for undo recording of _previousTypeValue, as for _type.
            /// </summary>
            static readonly Func<AbstractReferenceParameter, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
            static readonly Action<AbstractReferenceParameter, PreviousValue> _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

            /// <summary>
            /// The old record is unregistered from OwnerESpace before the new one is registered, so
            /// registrations made through this setter follow the current value and leave no stale
            /// name behind.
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
                        this._previousTypeValue = value;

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
            /// Contains the name of the type if the variable
            /// Only set if the type's previous name is different from the referee current name
            /// </summary>
            public PreviousValue PreviousTypeValue
            {
                get { return _previousTypeValue; }
                // Only the class and subclasses can set it; external code changes it through the
                // property descriptors.
                protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Built once per instance: the base properties followed by Type and PreviousTypeValue.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's two descriptors by name before deferring to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == TypePropertyDescriptor.Name) { return TypePropertyDescriptor; }
                else if (name == PreviousTypeValuePropertyDescriptor.Name) { return PreviousTypeValuePropertyDescriptor; }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // The mandatory check runs for every object, while full type validation runs only
                // for user-visible ones.
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);

                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }
            #endregion

            #region IObjectWithTypes Members

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => TypePropertyDescriptor;
            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => TypePropertyMetadata;

            /// <summary>
            /// The interface setter casts to AbstractConstantDBType; null passes, and any other
            /// kind of type throws.
            /// </summary>
            AbstractType IObjectWithTypeProperty.Type
            {
                get { return Type; }
                set { Type = (AbstractConstantDBType)value; }
            }

            /// <summary>
            /// Returns null for any type that is not an AbstractConstantDBType, so callers can
            /// discard unsuitable types.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type as AbstractConstantDBType;
            }
            #endregion

            #region Default values

            public AbstractConstantDBType TypeDefaultValue
            {
                // Looks up the text type of the owning ESpace on every call; nothing is cached.
                get { return BasicTypes.GetTextType(OwnerESpace); }
            }

            void InitializeDefaultValues()
            {
                // Only fills a missing type, going through the setter so undo and referer
                // bookkeeping apply.
                if (Type == null) { Type = TypeDefaultValue; }
            }
            #endregion

            #region Constructors & Serialization
            /// <summary>
            /// TypePropertyDescriptor is built before PreviousTypeValuePropertyDescriptor because
            /// the latter takes it as an argument.
            /// </summary>
            static AbstractReferenceParameter()
            {
                TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
                PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

                // One getter shared by both descriptors, so they read PreviousTypeValue the same
                // way.
                Func<AbstractReferenceParameter, PreviousValue> previousTypeValueGetter = obj => obj.PreviousTypeValue;

                TypePropertyDescriptor = new TypePropertyDescriptor<AbstractReferenceParameter, AbstractConstantDBType>(
                    new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => ((AbstractReferenceParameter)obj).TypeDefaultValue, null),
                    o => TypePropertyMetadata,
                    obj => obj.Type,
                    (obj, val) => obj.Type = val,
                    previousTypeValueGetter,
                    (obj, val) => obj.PreviousTypeValue = val);

                PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractReferenceParameter>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousTypeValuePropertyMetadata,
                    previousTypeValueGetter,
                    TypePropertyDescriptor);
            }

            /// <summary>
            /// Constructors that create a new object under a parent apply the default text type
            /// under the write lock.
            /// </summary>
            protected AbstractReferenceParameter(AbstractObject parent, string name)
                : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// The key-only constructor applies no defaults; the fields stay null until loaded.
            /// </summary>
            protected AbstractReferenceParameter(ObjectKey key) : base(key) { }

            protected internal AbstractReferenceParameter(AbstractObject parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Reads _type then _previousTypeValue straight into the fields, bypassing the setters,
            /// so no undo record, referer link or named-reference registration is made here.
            /// </summary>
            protected AbstractReferenceParameter(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
            }

            /// <summary>
            /// Each field is written only when the writer asks for its metadata, Type before
            /// PreviousTypeValue.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);
                }

                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(_previousTypeValue);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the loaded reference directly, without SetType's referer and
                // PreviousTypeValue handling.
                _type = loader.LoadReference<AbstractConstantDBType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    // The PreviousTypeValue metadata is passed along with the type reference it
                    // accompanies.
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
                }

                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
                {
                    // The name record is saved only while no type is set, so a resolved type is
                    // never saved alongside a stale name.
                    if (_previousTypeValue != null && _type == null)
                        saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }
            }
            #endregion

            #region Copy & Paste
            /// <summary>
            /// Acts only when previousObject is the current type. A replacement that is not an
            /// AbstractConstantDBType becomes null, and with ReferenceReplaced SetType keeps the
            /// old type's name as PreviousTypeValue.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                {
                    var refObj = _type;
                    if (refObj != null && previousObject == refObj)
                    {
                        var meta = newObject as AbstractConstantDBType;
                        SetType(meta, SetReason.ReferenceReplaced);
                    }
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that change tracking is off, since the field below is cleared without
                // undo or referer updates.
                OwnerESpace.TrackChanges.MustBeFalse();
                {
                    if (_type != null && ReferenceEquals(previousObject, _type))
                    {
                        _type = null;
                    }
                }
            }
            #endregion

            #region IReferer Members

            /// <summary>
            /// Base referred objects come first, then the type when one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects) { yield return obj; }

                    if (_type != null) { yield return _type; }
                }
            }

            /// <summary>
            /// Interface rebinding after a rename is delegated to the class's Rebind.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return Rebind(renamedObj);
            }
            #endregion
        }
        #endregion
    }
}
