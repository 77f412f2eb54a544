/*
 * Defines a filter model object that holds one boolean Condition expression and a Metadata child
 * collection, and which the Kind only allows under a CombineSources data set operation. Condition
 * changes go through SetCondition, which records an undoable field change under the write lock and
 * raises a property update; RefreshState then tells the enclosing data set. Helpers walk the
 * condition's expression tree to find a representative attribute comparison, or a chain of
 * inequalities against static entity records. The rest connects the object to the model's
 * collection, binary and XML serialization, merge, visitor and scope machinery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;

using BridaNia.FrameworkExtensions;


using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;

using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

using BridaNia.MetaModel.ModelFeatures;

using DataSetOperations = ServiceStudio.Model.DataSetOperations;
using ServiceStudio.WeakReferences;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;

namespace ServiceStudio.Model
{
public sealed partial class Filter : AbstractObject,
      BridaNia.Model.Logic.Aggregates.IFilter,
      IParent<AbstractMetadata>
{
    /// <summary>
    /// Field accessors handed to Operations.CreateChangeField, so the recorded change can later
    /// read and write _condition on a given instance.
    /// </summary>
    private static readonly Func<Filter, AbstractExpression> _conditionGetter = obj => obj._condition;
    private static readonly Action<Filter, AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;
    /// <summary>
    /// Static metadata and descriptor objects shared by every Filter instance; collection metadata
    /// and descriptors are compared by reference in several overrides below.
    /// </summary>
    public static readonly PropertyMetadata ConditionPropertyMetadata;
    public static readonly CollectionMetadata ConditionCollectionMetadata;
    public static readonly CollectionMetadata MetadataCollectionMetadata;
    public static readonly ExpressionPropertyDescriptor<Filter> ConditionPropertyDescriptor;
    // Set as the sibling JoinCondition of the same aggregate sets its condition and metadata.
    static Filter()
    {
        ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        // The descriptor binds the Condition expression to CollectionIndex.Condition and reads it
        // through the Condition property, so GetExpression, AddExpression and the XML element path
        // all recognise it by this instance.
        ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<Filter>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => ConditionPropertyMetadata, obj => obj.Condition, null, null, CollectionIndex.Condition, ConditionPropertyMetadata, false);
    }
    /// <summary>
    /// Current condition expression; null when none is set, which ChildCollectionIsEmpty reports as
    /// an empty Condition collection.
    /// </summary>
    private AbstractExpression _condition;
    /// <summary>
    /// Starts as the shared empty sequence and is replaced by a real owned sequence only on the
    /// first AddChild or during load, so most filters never allocate one.
    /// </summary>
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    /// <summary>
    /// Per-instance cache of the Properties result, built on first access.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// Type-wide lazy caches of the descriptor lists, built once and then reused by all instances.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region Specific interface implementation
    
    // IFilter
    IExpression BridaNia.Model.Logic.Aggregates.IFilter.Condition { get { return Condition; } }
    /// <summary>
    /// Explicit IFilter members forward to the public model API, converting types where the
    /// interface differs, as with Culture to CultureInfo below.
    /// </summary>
    void BridaNia.Model.Logic.Aggregates.IFilter.SetCondition(string value) { SetCondition(value); }
    System.Collections.Generic.IEnumerable<string> BridaNia.Model.Logic.Aggregates.IFilter.TextResourcesIds { get { return GetTextResourcesIds(); } }


    ISequence<IMetadata> BridaNia.Model.Logic.Aggregates.IFilter.Metadata
    {
        get
        {
            // The sequence wrapper gets a getter delegate rather than the current sequence, so it
            // sees the new sequence after AddChild's lazy initialization or a load replaces
            // _metadata.
            return new global::ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, global::ServiceStudio.Model.AbstractMetadata>(() => Metadata, c => c);
        }
    }


    IEnumerable<ITextResource> BridaNia.Model.Logic.Aggregates.IFilter.TextResources
    {
        get
        {
            // Yields an empty sequence when the object has no text resource container, instead of
            // null.
            return TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        }
    }


    T BridaNia.Model.Logic.Aggregates.IFilter.CreateMetadata<T>(string name, string managedBy)
    {
        // Creates the metadata object with this filter as parent through the model factory; T and
        // the name are chosen by the caller.
        return ModelFactory.Create<T>(this, null, name, managedBy);
    }

    void BridaNia.Model.Logic.Aggregates.IFilter.CreateOrUpdateTranslation(Culture culture, string id, string value)
    {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
    }

    void BridaNia.Model.Logic.Aggregates.IFilter.SetTranslationBehavior(string id, TranslationBehavior behavior)
    {
        CreateOrUpdateTranslationBehavior(id, behavior);
    }

    #endregion

    #region Display

    public sealed override string DisplayName
    {
        get
        {
            // Uses the condition's text only when a condition exists, is not a zombie and has
            // text. For example, a two-line condition "A > 1 and" / "B < 2" displays as one line.
            // Otherwise the base display name is used.
            if (Condition != null && !Condition.IsZombie && Condition.GetText() != null)
            {
                return Condition.GetText().RemoveNewLines();
            }
            else
            {
                return base.DisplayName;
            }
        }
    }
    #endregion

    #region Special Events

    internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
        base.RefreshState(reason, wasSet, additionalDataGetter);

        // Only a change to Condition is reported to the nearest enclosing AbstractDataSet; other
        // refreshed properties do not notify it.
        if (wasSet(ConditionPropertyMetadata))
        {
            this.FindParent<Nodes.AbstractDataSet>().OnFilterConditionChanged(this);
        }
    }

    #endregion

    #region Solver Methods
    /// <summary>
    /// Adds no checks of its own: a failure from the base validation is returned as false, and
    /// everything else passes.
    /// </summary>
    public override bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty, ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage)
    {
        if (!base.ValidateExpressionExtra(exprProperty, expressionType, rootExpressionElement, addMessage))
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Filter condition information

    public partial class FilterAttributeInformation
    {
        /// <summary>
        /// The attribute reference on the left of the comparison.
        /// </summary>
        public IdentifierPart LeftSide { get; }
        /// <summary>
        /// The comparison operator; nullable, although GetRepresentativeAttributeInformation always
        /// passes one of the comparison operators.
        /// </summary>
        public BinaryOperator? Operator { get; }
        /// <summary>
        /// The value side of the comparison, as an unevaluated expression element.
        /// </summary>
        public ExpressionElement RightSide { get; }

        public FilterAttributeInformation(IdentifierPart leftSide, BinaryOperator? op, ExpressionElement rightSide)
        {
            LeftSide = leftSide;
            Operator = op;
            RightSide = rightSide;
        }

        /// <summary>
        /// True only for an inequality whose two sides share an underlying type, and whose right
        /// side is a boolean literal, a valid constant identifier for an entity reference, or a
        /// call whose text equals the entity's null identifier. For example, "Flag &lt;&gt; False"
        /// qualifies. "Flag = False" fails because the operator is not NEq.
        /// </summary>
        public bool IsEnumerateFilter
        {
            get
            {
                if (Operator != BinaryOperator.NEq || LeftSide.Type.Type.UnderlyingType != RightSide.Type.Type.UnderlyingType)
                {
                    return false;
                }
                if (RightSide is BooleanLiteral)
                {
                    return true;
                }
                // For an entity reference attribute, the right side must be a constant valid in
                // its expression's scope, or a function call that reads exactly as the referenced
                // entity's null identifier.
                if (LeftSide.Type.Type is IEntityReferenceType argumentReferenceType)
                {
                    if (RightSide is IdentifierPart)
                    {
                        return RightSide.IsValidConstant(RightSide.OwnerExpression.Scope);
                    }
                    else if (RightSide is CallFunction)
                    {
                        return RightSide.GetText() == ((AbstractEntity)argumentReferenceType.Parent).GetNullIdentifier();
                    }
                }
                return false;
            }
        }
    }

    public partial class StaticFilterInformation
    {
        public bool Success { get; }
        public HashSet<AbstractStaticRecord> FilteredValues { get; }
        public Filter Filter { get; }

        public StaticFilterInformation(bool success, HashSet<AbstractStaticRecord> filteredValues, Filter filter)
        {
            Success = success;
            FilteredValues = filteredValues;
            Filter = filter;
        }
    }

    /// <summary>
    /// The equality and ordering comparisons, the operators that compare an attribute with a value.
    /// </summary>
    private static readonly BinaryOperator[] ComparisonOperators = { BinaryOperator.Eq, BinaryOperator.NEq, BinaryOperator.LT, BinaryOperator.LE, BinaryOperator.GT, BinaryOperator.GE };

    /// <summary>
    /// Returns information only when the root of the condition is a single comparison whose left
    /// operand is an identifier referring to an object under Parent.Parent. For example,
    /// "Customer.Age &gt;= 18" gives LeftSide Customer.Age, Operator GE and RightSide 18. "A = 1
    /// and B = 2" has an And root and gives null, as do a null condition and a reversed "18 &lt;=
    /// Customer.Age".
    /// </summary>
    public FilterAttributeInformation GetRepresentativeAttributeInformation()
    {
        if (Condition != null && Condition.RootExpressionElement != null)
        {
            if (Condition.RootExpressionElement is BinaryOperation binaryOp && ComparisonOperators.Contains(binaryOp.Operator))
            {
                if (binaryOp.LeftSide is IdentifierPart leftOperand && leftOperand.ReferedObject != null && leftOperand.ReferedObject.IsChildOf(Parent.Parent))
                {
                    return new FilterAttributeInformation(leftOperand, binaryOp.Operator, binaryOp.RightSide);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// True when the left text is the entity's identifier as referenced from this filter, and the
    /// right text names one of the entity's static records. For example, "Id &lt;&gt; Red" with
    /// records Red and Blue matches. The reversed "Red &lt;&gt; Id" does not.
    /// </summary>
    private bool IsStaticEntityInequality(ExpressionElement leftSide, ExpressionElement rightSide, AbstractEntity entity)
    {
        if (leftSide != null && rightSide != null && entity != null && entity.IsStaticEntity)
        {
            return leftSide.GetText() == entity.GetIdentifier()?.GetNameUsedInReference(this) && entity.GetStaticRecords().Any(record => record.GetNameUsedInReference(this) == rightSide.GetText());
        }
        return false;
    }

    /// <summary>
    /// Accepts only trees made of And nodes whose leaves are static entity inequalities, adding
    /// each excluded record to values. And short-circuits, so once the left side fails the right
    /// side is neither checked nor collected. Or, Eq and any other node make the result false.
    /// </summary>
    private bool IsStaticEntityFilter(ExpressionElement rootElement, AbstractEntity entity, HashSet<AbstractStaticRecord> values)
    {
        if (rootElement is BinaryOperation binaryOp)
        {
            if (binaryOp.Operator == BinaryOperator.And)
            {
                return IsStaticEntityFilter(binaryOp.LeftSide, entity, values) && IsStaticEntityFilter(binaryOp.RightSide, entity, values);
            }
            else if (binaryOp.Operator == BinaryOperator.NEq)
            {
                bool inequality = IsStaticEntityInequality(binaryOp.LeftSide, binaryOp.RightSide, entity);
                if (inequality)
                {
                    // First cannot throw here, because IsStaticEntityInequality has just confirmed
                    // that a record with this reference name exists.
                    values.Add(entity.GetStaticRecords().First(record => record.GetNameUsedInReference(this) == binaryOp.RightSide.GetText()));
                }
                return inequality;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when there is no condition. Otherwise it returns the records that remain after
    /// exclusion, plus whether the whole condition had the supported form.
    /// </summary>
    public StaticFilterInformation GetStaticFilterInformation(AbstractEntity entity)
    {
        if (Condition != null && Condition.RootExpressionElement != null)
        {
            HashSet<AbstractStaticRecord> filteredValues = new HashSet<AbstractStaticRecord>();
            var success = IsStaticEntityFilter(Condition.RootExpressionElement, entity, filteredValues);
            // Example: records Red, Green and Blue with condition "Id <> Red and Id <> Blue" give
            // filteredValues {Red, Blue} and values {Green}, with success true. On failure, values
            // is still computed from whatever was collected before the walk stopped.
            HashSet<AbstractStaticRecord> values = entity.GetStaticRecords().Except(filteredValues).LegacyToHashSet();
            return new StaticFilterInformation(success, values, this);
        }
        return null;
    }

    #endregion

    #region Condition rebinding

    /// <summary>
    /// Only parsed expressions are rebound; a null condition or another expression kind is left
    /// untouched.
    /// </summary>
    public void RebindCondition()
    {
        if (Condition is ParsedExpression parsedExpression)
        {
            parsedExpression.Rebind(null);
        }
    }

    #endregion

    #region Merge

    protected override MergeId InnerGetMergeId()
    {
        // The merge identity is the filter's position in the parent's Filters list, so reordering
        // filters changes which local and foreign filters are matched.
        int index = Parent.Filters.IndexOf(this);
        return new MergeId(this, index);
    }

    #endregion Merge

    #region Kinds

    /// <summary>
    /// All Filter instances share the single Kind instance that describes them.
    /// </summary>
    public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

    public sealed partial class Kind : AbstractObjectKind<Kind>
    {
        private static readonly Icon _icon;
        static Kind()
        {
            // The icon is resolved once per type, in the Kind's static constructor.
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Filter.png");
        }

        #region AbstractObjectKind Implementation

        public override bool HasTranslationResources(AbstractObject obj, TextResourceType resType, string propertyName, object propertyValue)
        {
            // Translation resources apply only when the base kind allows them and the owning
            // eSpace does not use the new runtime.
            return base.HasTranslationResources(obj, resType, propertyName, propertyValue) && !obj.OwnerESpace.IsNewRuntime;
        }

        public override string TagName { get { return "Filter"; } }

        public override string DisplayName { get { return "Filter"; } }

        public override Icon Icon { get { return _icon; } }

        public override bool ExcludeFromAutoDoc { get { return true; } }

        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new Filter(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new Filter(key);
        }

        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // Besides the base rules, a filter may only sit directly under a CombineSources
            // operation kind.
            return BaseIsAllowedInKind(parentKind) &&
                   ReferenceEquals(parentKind, AbstractTableOperationKind<DataSetOperations.CombineSources.Kind>.Instance);
        }

        public override string DocName { get { return "Filter"; } }

        /// <summary>
        /// Condition is the property treated as the default for this kind.
        /// </summary>
        public sealed override PropertyDescriptor DefaultPropertyForKind
        {
            get { return ConditionPropertyDescriptor; }
        }
        
        public override SoftwareUnitClass SoftwareUnitClass
        {
            get { return SoftwareUnitClass.ScreenDataFlow; }
        }

        /// <summary>
        /// Condition is the only property the kind exposes, paired with its metadata.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                yield return Pair.Create((PropertyDescriptor)ConditionPropertyDescriptor, ConditionPropertyMetadata);
            }
        }

        /// <summary>
        /// The kind declares no runtime properties.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
        {
            get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
        }

        /// <summary>
        /// Metadata is the only child collection the kind reports; the Condition expression is
        /// exposed through Expressions instead.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
            get
            {
                yield return MetadataCollectionMetadata;
            }
        }
        #endregion
    }

    #endregion

    #region Condition setter

    /// <summary>
    /// An assignment of the same reference exits early, so no change record or notification is
    /// produced. CreateChangeField runs while _condition still holds the old value, so the change
    /// it records can see what is being replaced.
    /// </summary>
    private void SetCondition(AbstractExpression value, SetReason reason)
    {
        if (!ReferenceEquals(_condition, value))
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                _condition = value;
                // SkipPropertyUpdate can suppress the property update event for this value, while
                // the field assignment and change record still happen.
                if (!SkipPropertyUpdate(value))
                {
                    OnPropertyUpdate(ConditionPropertyMetadata);
                }
            }
            finally
            {
                // The write lock is released in finally, so an exception from change recording or
                // notification does not leave it held.
                ExitWriteLock();
            }
        }
    }

    #endregion

    #region Parent and Visitors

    public DataSetOperations.CombineSources Parent
    {
        // The parent is cast to CombineSources; this matches IsAllowedInKind, which only allows
        // that parent kind.
        get { return (DataSetOperations.CombineSources)GetParent(); }
    }

    public sealed override void Execute(ParentDependentAction action)
    {
        // Runs the action with the parent as context and this filter as target.
        action.Execute(Parent, this);
    }

    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
    {
        return visitor.OnEnter(this);
    }

    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
    {
        visitor.OnExit(this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Only IIntermediateObject requests get the Metadata collection. Because this is an iterator,
    /// the type check for any other type runs only when the result is enumerated, and that path
    /// yields nothing.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
    {
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return MetadataCollectionMetadata;
            yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return MetadataCollectionMetadata;
            yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// The array is built once per instance: the base descriptors followed by Condition.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties
    {
        get
        {
            if (properties == null)
            {
                properties = base.Properties.Concat(new PropertyDescriptor[] {  
                    ConditionPropertyDescriptor,
                }).ToArray();
            }
            return properties;
        }
    }

    public override PropertyDescriptor GetPropertyByName(string name)
    {
        // Condition is matched by name first; every other name is resolved by the base class.
        if (name == ConditionPropertyDescriptor.Name) return ConditionPropertyDescriptor;
        return base.GetPropertyByName(name);
    }

    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);
        // Base properties are validated first, then the Condition descriptor's own rules are
        // checked against this filter.
        ConditionPropertyDescriptor.Validate(this, addMessage);
    }

    /// <summary>
    /// Text resources, Metadata and Condition are reported in that order.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
        get
        {
            yield return TextResourcesCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return ConditionCollectionMetadata;
        }
    }
    #endregion

    #region Fields


    public ISSSequence<AbstractMetadata> Metadata // 398
    {
        get
        {
            return _metadata;
        }

        // Private, so the sequence is replaced only through AddChild's lazy initialization. Each
        // replacement is recorded as a field change before assignment, unless it is the same
        // reference.
        private set
        {
            if (!ReferenceEquals(this._metadata, value))
            {
                Operations.CreateChangeField(this, f => f._metadata, (f, val) => f._metadata = val);
                _metadata = value;
            }
        }
    }

    #endregion

    #region Properties Management
    /// <summary>
    /// Metadata accepts only metadata kinds and Condition accepts only expression kinds, each
    /// subject to the kind's IsAllowedIn check for this filter; other indexes go to the base class.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        if (collectionIndex == CollectionIndex.Metadata)
            return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
        
        if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
            return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        return base.AcceptsKindInCollection(collectionIndex, childKind);
    }
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        // Returns the live metadata sequence itself, and wraps the single Condition in a sequence
        // for the expression index.
        if (collectionIndex == CollectionIndex.Metadata)
            return _metadata;
        if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
            return Condition.ToSSSequence();
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    internal override void MergeSequencesOrder()
    {
        base.MergeSequencesOrder();
        Filter foreignFilter = (Filter)Match.ForeignObject;
        // The metadata order is aligned with the matched foreign filter unless the match skips
        // Metadata. Listeners hear of a ChildMoved update only when the merge reports that
        // something moved.
        if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignFilter.Metadata))
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
    }

    /// <summary>
    /// Prepares the metadata sequence before loaded children are added, sized to the expected
    /// count.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        if (collectionIndex == CollectionIndex.Metadata/*Metadata*/)
        {
            if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
                // Before load the sequence must still be the read-only shared one, unless this
                // feature flag allows collections that can hold system objects to be writable.
                DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
            }
            else
            {
                DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
            }

            if (_metadata.IsEmpty())
            {
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
            }
            else
            {
                // Existing entries must all come from the system structure. They are copied into
                // the new owned sequence, whose capacity grows by their count so they are kept
                // alongside the loaded children.
                DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                ISSSequence<AbstractMetadata> systemSequence = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemSequence.Count);
                _metadata.AddAll(systemSequence);
            }
            return; // Avoid calling base.InitializeCollectionDuringLoad
        }

        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    /// <summary>
    /// Metadata is empty when its sequence is empty, and Condition is empty when no expression is
    /// set.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        if (collectionIndex == CollectionIndex.Metadata) /*Metadata*/
            return Metadata.IsEmpty();

        if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
            return Condition == null;

        return base.ChildCollectionIsEmpty(collectionIndex);
    }
    #endregion

    #region IParent<AbstractMetadata> Implementation

    /// <summary>
    /// The lazy initialization and the add run inside DoModelChangeAffectingScopeCaches, so the
    /// change is applied through the eSpace's scope-cache handling. Child and collection
    /// notifications follow once the change is done.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            // Replaces the shared empty sequence with an owned one on first use; Initialize
            // returns the sequence that should be kept.
            Metadata = Metadata.Initialize(this, MetadataCollectionMetadata); // Lazy initialization
            Metadata.Add(child).AndCheckResult();
        });

        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
    {
        // The index is captured before removal, because OnAfterChildRemoved needs the child's
        // former position after it has left the sequence.
        int indexInParent = Metadata.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
            Metadata.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        // Unlike AddChild, the collection update is raised before the per-child callback here.
        OnAfterChildRemoved(child, indexInParent);
    }


    /// <summary>
    /// A change inside a metadata child is reported as a ChildUpdated update on the Metadata
    /// collection, passing the original change details through.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    /// <summary>
    /// Every metadata child belongs to the same collection, whichever child is asked about.
    /// </summary>
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
    {
        return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
    {
        return Metadata;
    }

    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        // Metadata kinds map to the Metadata collection; all other kinds are resolved by the base
        // class.
        if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
        return base.GetChildCollectionMetadataForKind(kind);
    }

    #endregion IParent<AbstractMetadata> Implementation

    #region Expressions
    /// <summary>
    /// Read-only here; callers change it with SetCondition(string), and the model machinery changes
    /// it through AddExpression and RemoveExpression.
    /// </summary>
    public AbstractExpression Condition
    {
        get
        {
            return _condition;
        }
    }
    /// <summary>
    /// Parses or assigns the text through the shared expression helper, which in turn adds or
    /// replaces the Condition child expression.
    /// </summary>
    public void SetCondition(string value)
    {
        AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
    }
    public sealed override IEnumerable<CollectionMetadata> Expressions
    {
        get
        {
            yield return ConditionCollectionMetadata;
        }
    }

    public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
    {
        if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex) return Condition;
        return base.GetExpression(expressionIndex);
    }

    /// <summary>
    /// A Condition child can only be added while none is set. It is stored through SetCondition, so
    /// the change is recorded and notified, and only then is the added-child callback raised.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child)
    {
        if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
        {
            DebugExtensions.MustNotBeSet(Condition);
            SetCondition(child, SetReason.PropertyChanged);
            OnAfterChildAdded(child);
            return;
        }
        base.AddExpression(child);
    }
    /// <summary>
    /// Removing the Condition child requires one to be set, and clears it to null through the same
    /// recorded setter.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child)
    {
        if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
        {
            DebugExtensions.MustBeSet(Condition);
            SetCondition(null, SetReason.PropertyChanged);
            return;
        }
        base.RemoveExpression(child);
    }

    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
    {
        if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            return ConditionCollectionMetadata;
        return base.GetExpressionCollectionId(child);
    }
    /// <summary>
    /// The condition must evaluate to a boolean; other expression properties use the base
    /// requirements.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
    {
        RequiredTypes types;
        if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
        {
            types = new RequiredTypes(OwnerESpace, TypeKind.BooleanType);
        }
        else
        {
            types = base.GetRequiredExpressionTypes(exprProperty);
        }
        return types;
    }
    /// <summary>
    /// Mandatory checks for Condition come from its descriptor; other expressions are checked by
    /// the base class.
    /// </summary>
    public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
    {
        if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
        {
            ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
        }
        else
            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
    }
    #endregion

    #region Initializers
        
        /// <summary>
        /// Convenience overload that forwards a CombineSources parent through its
        /// IParent&lt;Filter&gt; role.
        /// </summary>
        public Filter(DataSetOperations.CombineSources parent)
            : this((IParent<Filter>)parent)
        { }

        /// <summary>
        /// Used for newly created filters: it starts with empty metadata and runs OnAfterInit under
        /// the write lock.
        /// </summary>
        public Filter(IParent<Filter> parent) : base(parent.AsAbstractObject)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the loader and by merge through Kind. It does not run OnAfterInit; state arrives
        /// later from load or merge.
        /// </summary>
        private Filter(ObjectKey key)
            : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }
    #endregion

    #region Serialization

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214: Do not call overridable methods in constructors ", Justification = "Copied code from code generation templates")]
    public Filter(IUndoDeserializer reader)
        : base(reader)
    {
        this._metadata = Collections.EmptySequence<AbstractMetadata>();
        // Condition is read before metadata, matching the order Serialize writes them in.
        reader.Read(out this._condition);
        reader.Read(out this._metadata); // 398

        // A null metadata read is normalised to the shared empty sequence, so later code can
        // enumerate it without a null check.
        if (this._metadata == null)
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// Writes the base data, then Condition and Metadata, each only when the writer asks for that
    /// property.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
        base.Serialize(writer);

        if (writer.ShouldSerialize(ConditionPropertyMetadata))
            writer.Write(_condition);

        if (writer.ShouldSerialize(MetadataCollectionMetadata))
            writer.Write(Metadata);
    }

    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
        base.LoadPropertyAttributes(loader);

        // When the condition is not stored as an XML element, it is read as an attribute string
        // and applied through SetCondition during load or import.
        if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
        {
            ExecuteDuringLoadOrImport(() =>
            {
                SetCondition(loader.GetString(ConditionPropertyMetadata));
            });
        }
    }

    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
        base.SavePropertyAttributes(saver);

        // The attribute form is written only when the serializer does not save this expression as
        // an element and the property should be saved; otherwise SaveChildren writes it.
        if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
            saver.AddAttribute(ConditionPropertyMetadata, _condition);
    }

    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
        base.InnerLoadChildren(loader);

        // The element form of Condition is loaded as a child collection, mirroring the attribute
        // path in LoadPropertyAttributes.
        if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
            loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
        
        if (loader.ShouldLoad(MetadataCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.Metadata);
    }

    public override void SaveChildren(IXmlSerializer saver)
    {
        base.SaveChildren(saver);

        // Writes Condition as a child element under the same two conditions that
        // SavePropertyAttributes checks in negated form, so each path writes it at most once.
        if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
            saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);

        if (saver.ShouldSave(this, MetadataCollectionMetadata))
            saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
    }

    /// <summary>
    /// After a merge, a property update for Condition is raised only if the merge set it.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(ConditionPropertyMetadata))
            OnPropertyUpdate(ConditionPropertyMetadata);
    }
    #endregion

    #region Merge

    internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
    {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);

        Filter foreignFilter = (Filter)Match.ForeignObject;

        // When the match skips Condition, the property is added to skippedProperties. Otherwise
        // the foreign condition is copied in, with references mapped from foreign objects to local
        // ones.
        if (Match.SkipProperty(ConditionPropertyMetadata, foreignFilter?.Condition))
            skippedProperties.Add(ConditionPropertyMetadata);
        else
        {
            AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, foreignFilter.Condition,
                                              obj => MatchTree.ForeignToLocal(obj));

            if (foreignFilter.Condition != null)
            {
                // The copied condition takes over the foreign condition's match, whose local side
                // is then pointed at the new local expression.
                Condition.Match = foreignFilter.Condition.Match;
                Condition.Match.LocalObject = Condition;
            }
        }
    }

    #endregion Merge

    #region ApplyToTextResources
    internal override void ApplyToTextResources(VisitTextResource action)
    {
        base.ApplyToTextResources(action);

        // Condition text resources are visited only when a condition exists and the kind reports
        // translation resources for it; the Kind override disables these on the new runtime.
        if (this.Condition != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Condition", this.Condition))
            this.Condition.ApplyToTextResources(action);
    }

    #endregion

    #region AsScopeEntry

    /// <summary>
    /// Scope lookups reach this filter through a dedicated scope entry.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
        return new FilterScopeEntry(parent, context, this);
    }

    #endregion AsScopeEntry

    #region ScopeCaches

    /// <summary>
    /// Top-level scope entries are cached in a FilterScopeCache for this filter.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
        return new FilterScopeCache(this);
    }

    #endregion ScopeCaches

    #region Types

    private class FilterScopeCache : AbstractObjectScopeCache
    {
        private Filter Owner
        {
            get { return (Filter)owner; }
        }

        public FilterScopeCache(Filter owner)
            : base(owner)
        { }

        /// <summary>
        /// Adds only the entries that the base object cache provides.
        /// </summary>
        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }

    /// <summary>
    /// Scope entry whose owner is this filter; it relies entirely on the base entry's behaviour.
    /// </summary>
    private class FilterScopeEntry : AbstractObjectScopeEntry
    {
        private Filter Owner
        {
            get { return (Filter)OwnerObject; }
        }

        public FilterScopeEntry(ScopeEntry parent, AbstractObject context, Filter owner)
            : base(parent, context, owner)
        { }
    }
    #endregion

    #region Collection of Properties
    /// <summary>
    /// Lists Condition and a wrapper for the Metadata children; the list is built once and shared
    /// by all instances.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            if (specificProperties == null)
            {
                specificProperties = new List<IPropertyDescriptor>
                {
                    ConditionPropertyDescriptor,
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
            // The lazy build runs under a lock on the Filter type, so concurrent first readers
            // share one list. Inherited descriptors come first, then the specific ones, and the
            // combined list is then reordered by CustomizePropertiesOrder.
            lock (typeof(Filter))
            {
                if (inheritedProperties == null)
                    inheritedProperties = new List<IPropertyDescriptor>();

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

    #region Model Features

    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
    {
        base.InnerAddModelFeaturesUsages(addUsage);

        // The ElementsMetadata feature usage is reported once if any metadata child has a kind
        // whose model feature is unset or is some other feature. With no metadata children, no
        // usage is added.
        if (Metadata.Any((c) => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
        {
            addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
    }

    #endregion Model Features
}
}
