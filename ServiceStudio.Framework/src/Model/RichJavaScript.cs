/*
 * Models a node that holds one optional JavaScript expression (Value, labelled "On Render
 * JavaScript") and an ordered sequence of metadata children, and that sits under one of four web
 * block parent kinds. Each edit records the old field through Operations.CreateChangeField before
 * it assigns the new one, then raises property or collection update events. The same two parts
 * move through binary undo serialization, XML save and load (Value goes either as an attribute or
 * as a child element, as the serializer chooses), and merge, which copies the foreign expression
 * and metadata order. A nested scope cache exposes the web block's parameters and the builtin
 * functions to expressions, and the nested Kind supplies the tag, icon, allowed parents and
 * factory methods.
 */
namespace ServiceStudio.Model;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using C5;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;

/// <summary>
/// External JavaScript Code
/// </summary>
public sealed partial class RichJavaScript : AbstractObject, IIntermediateObject, IParent<AbstractMetadata> {
    /// <summary>
    /// Backing field for Value; null means no expression, which ChildCollectionIsEmpty reports as
    /// an empty Value collection.
    /// </summary>
    private AbstractExpression? _value;
    /// <summary>
    /// Every constructor starts this as an empty sequence, and the undo constructor falls back to
    /// one, so code below can read it without a null check; load and AddChild replace the sequence
    /// rather than only mutating it.
    /// </summary>
    private ISSSequence<AbstractMetadata> _metadata;
    /// <summary>
    /// Per-instance cache filled on the first read of Properties.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    /// <summary>
    /// Shared combined list built once inside PropertyCollection while holding the lock on the
    /// type.
    /// </summary>
    private static List<IPropertyDescriptor> propertyCollection;

    /// <summary>
    /// Does nothing when the same reference is passed. Inside the write lock it records the change
    /// with the getter/setter pair before assigning, so the recorded operation can restore the old
    /// expression. The property update event is raised unless SkipPropertyUpdate returns true for
    /// the new value.
    /// </summary>
    private void SetValue(AbstractExpression? value, SetReason reason) {
        if (_value != value) {
            EnterWriteLock();
            try {
                Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                _value = value;
                if (!SkipPropertyUpdate(value)) {
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
            }
            finally {
                ExitWriteLock();
            }
        }
    }
    /// <summary>
    /// Both the class view and the IIntermediateObject view return the same Kind singleton.
    /// </summary>
    public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Kind>.Instance;
    IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => AbstractObjectKind<Kind>.Instance;

    /// <summary>
    /// Hidden in normal views, but shown in merge trees and merged as one unit.
    /// </summary>
    public override bool IsUserVisible => false;
    public override bool IsUserVisibleInMerge => true;

    public override bool IsMergeUnit => true;

    /// <summary>
    /// Hands the action both the parent and this object.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) {
        action.Execute(Parent, this);
    }

    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) {
        visitor.Visit(this);
    }

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
        return visitor.OnEnter(this);
    }
    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
        visitor.OnExit(this);
    }

    /// <summary>
    /// Every public constructor receives an IParent&lt;RichJavaScript&gt;, so this cast matches how
    /// instances are created.
    /// </summary>
    public new IParent<RichJavaScript> Parent => (IParent<RichJavaScript>) GetParent();

    /// <summary>
    /// Computed once per instance as the base properties followed by the Value descriptor, then
    /// reused from the cached array.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties {
        get {
            if(properties == null) {
                properties = base.Properties.Concat(
                    ValuePropertyDescriptor
                ).ToArray();
            }
            return properties;
        }
    }
    /// <summary>
    /// Only the Value name is resolved here; every other name is looked up by the base class.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(string name) {
        if(name == ValuePropertyDescriptor.Name) {
            return ValuePropertyDescriptor;
        } else {
            return base.GetPropertyByName(name);
        }
    }
    /// <summary>
    /// Base checks run first, then the Value expression is validated through its descriptor, and
    /// both report through the same addMessage callback.
    /// </summary>
    protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);

        ValuePropertyDescriptor.Validate(this, addMessage);
    }

    /// <summary>
    /// Returns all collections that could have children of the specified type directly
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        // Only a request for IIntermediateObject yields the metadata collection; any other type is
        // passed to CheckIfTypeIsInTypesForESpaceElementSelector and the sequence yields nothing.
        if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return MetadataCollectionMetadata;
        }
        else {
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
    /// <summary>
    /// Returns all collections that could have children of the specified type directly
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        // Behaves the same as the method above, because metadata is the only child collection this
        // class owns directly.
        if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return MetadataCollectionMetadata;
        }
        else {
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
    /// <summary>
    /// The setter records the change before swapping the sequence, so AddChild can undo a
    /// replacement made by Collections.Initialize.
    /// </summary>
    public ISSSequence<AbstractMetadata> Metadata {
        get { return _metadata; }
        private set {
            if(_metadata != value) {
                Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                _metadata = value;
            }
        }
    }
    /// <summary>
    /// Getter/setter pair handed to CreateChangeField so the recorded change can read and restore
    /// the field.
    /// </summary>
    private static readonly Func<RichJavaScript, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    private static readonly Action<RichJavaScript, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => {
        obj._metadata = val;
    };
    /// <summary>
    /// Metadata children live under CollectionIndex.EvaluationOrder, the index every collection
    /// switch in this class tests for metadata.
    /// </summary>
    public static readonly CollectionMetadata MetadataCollectionMetadata = new(BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
    /// <summary>
    /// After the base merge, local metadata is reordered to follow the foreign object unless the
    /// match skips EvaluationOrder. ChildMoved is raised only when MergeOrderWith reports that the
    /// order changed. Match and its ForeignObject are taken as non-null here.
    /// </summary>
    internal override void MergeSequencesOrder() {
        base.MergeSequencesOrder();
        RichJavaScript foreignObject = (RichJavaScript) Match!.ForeignObject!;
        if(!Match.SkipProperty(CollectionIndex.EvaluationOrder )) { if (Metadata is not null && Metadata.MergeOrderWith(foreignObject.Metadata)) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
        } }
    }
    /// <summary>
    /// Lists text resources, metadata and the Value expression as the child collections, in that
    /// order.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
            yield return TextResourcesCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return ValueCollectionMetadata;
        }
    }
    /// <summary>
    /// Metadata kinds are accepted only in EvaluationOrder and expression kinds only in the Value
    /// index; in both cases the kind must also pass IsAllowedIn(this).
    /// </summary>
    public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder) {
            return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
        } else if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
            return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        } else {
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
    }
    /// <summary>
    /// The single Value expression is returned wrapped as a sequence so callers can treat it like
    /// any other collection.
    /// </summary>
    protected override ISSCollection? TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder) {
            return _metadata;
        } else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
            return Value.ToSSSequence();
        } else {
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
    }
    /// <summary>
    /// Asserts the read-only state of the current sequence; which assertion applies depends on the
    /// feature flag. An empty sequence is replaced by a new one sized to capacity. Otherwise every
    /// existing child must come from the system structure and is copied into a larger sequence: for
    /// example, 2 existing children and capacity 5 give a new sequence of capacity 7.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
        if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder) {
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                _metadata.IsReadOnly.MustBeTrue();
            } else {
                (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }
            if (_metadata.IsEmpty()) {
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
            } else {
                _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                ISSSequence<AbstractMetadata> oldChildren = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldChildren.Count);
                _metadata.AddAll(oldChildren);
            }
        } else {
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
    }

    /// <summary>
    /// The Value index counts as empty exactly when Value is null.
    /// </summary>
    public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder) {
            return Metadata.IsEmpty();
        } else if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
            return Value is null;
        } else {
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
    }

    #region Collection: Metadata
    /// <summary>
    /// Collections.Initialize runs inside the scope-cache-affecting change so an empty sequence is
    /// replaced by one owned by this object before the add. The Add result is checked. The
    /// after-added hook and the ChildCreated event run after the change block.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
            Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
            _ = Metadata.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
    }
    /// <summary>
    /// The index is read before removal because OnAfterChildRemoved needs the child's former
    /// position, and the checked IndexOf makes a missing child fail early. Here the update event
    /// comes before the hook, the reverse of AddChild.
    /// </summary>
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
        int indexInParent = Metadata.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
            Metadata.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);
        OnAfterChildRemoved(child, indexInParent);
    }
    /// <summary>
    /// Passes a child's change upward as ChildUpdated on the metadata collection, along with the
    /// original change details and the tracking flag.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }
    /// <summary>
    /// Every metadata child belongs to the same single collection.
    /// </summary>
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
        return MetadataCollectionMetadata;
    }
    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
        return Metadata;
    }
    /// <summary>
    /// Any metadata kind maps to the metadata collection; other kinds are resolved by the base
    /// class.
    /// </summary>
    public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
        if (kind is AbstractMetadataKind) {
            return MetadataCollectionMetadata;
        }
        else {
            return base.GetChildCollectionMetadataForKind(kind);
        }
    }
    #endregion

    #region Property: Value
    /// <summary>
    /// Property "Value" whose second name, "OnRenderJavascript", is also the name given to
    /// ValueCollectionMetadata.
    /// </summary>
    public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "OnRenderJavascript", false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

    /// <summary>
    /// Getter/setter pair used by SetValue when recording a change to the expression.
    /// </summary>
    private static readonly Func<RichJavaScript, AbstractExpression?> _valueGetter = obj => obj._value;
    private static readonly Action<RichJavaScript, AbstractExpression?> _valueSetter = (obj, val) => {
        obj._value = val;
    };
    /// <summary>
    /// Expression-typed descriptor shown as "On Render JavaScript" in the "Design-time" group. It
    /// reads obj.Value and is stored under CollectionIndex.Value.
    /// </summary>
    public static readonly ExpressionPropertyDescriptor<RichJavaScript> ValuePropertyDescriptor = new(new PropertyDescriptorInfo(PropertyType.Expression, "Value", "On Render JavaScript", null, "Design-time", false, false, false, false, false, true, false, (o) => null, null), o => ValuePropertyMetadata, obj => obj.Value, null, null, BridaNia.Model.Implementation.CollectionIndex.Value, ValuePropertyMetadata, false);
    public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Value, "OnRenderJavascript", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, true, false, false, false, false, false, false, true, false);
    /// <summary>
    /// Read-only to callers; it changes only through SetValue(string),
    /// AddExpression/RemoveExpression, or merge.
    /// </summary>
    public AbstractExpression? Value { get { return _value; } }
    /// <summary>
    /// Hands the text to AbstractExpression.SetExpression with the Value descriptor; the attribute
    /// load path uses this.
    /// </summary>
    public void SetValue(string value) {
        AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
    }
    /// <summary>
    /// Returns all property/collection pairs that correspond to expressions
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> Expressions {
        get {
            yield return ValueCollectionMetadata;
        }
    }

    /// <summary>
    /// returns the expression identified by the given collection info
    /// </summary>
    public sealed override AbstractExpression? GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
        if (expressionIndex == ValuePropertyDescriptor.CollectionIndex) {
            return Value;
        } else {
            return base.GetExpression(expressionIndex);
        }
    }

    /// <summary>
    /// For the Value descriptor it asserts that no expression is set yet, stores the child through
    /// SetValue (which records the change and raises the update), then runs the after-added hook.
    /// Any other expression goes to the base class.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child) {
        if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
            Value.MustNotBeSet();
            SetValue(child, SetReason.PropertyChanged);
            OnAfterChildAdded(child);
        }
        else {
            base.AddExpression(child);
        }
    }
    /// <summary>
    /// Asserts that an expression is present, then clears it to null through the same recorded
    /// path.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child) {
        if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
            Value.MustBeSet();
            SetValue(null, SetReason.PropertyChanged);
        }
        else {
            base.RemoveExpression(child);
        }
    }
    protected sealed override CollectionMetadata? GetExpressionCollectionId(AbstractExpression child) {
        if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
            return ValueCollectionMetadata;
        } else {
            return base.GetExpressionCollectionId(child);
        }
    }
    /// <summary>
    /// Value accepts an expression of any type.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
        RequiredTypes retVal;
        if(exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
            retVal = RequiredTypes.Any;
        } else {
            retVal = base.GetRequiredExpressionTypes(exprProperty);
        }
        return retVal;
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Each of the four typed constructors casts its parent and chains to the general constructor;
    /// these are the same four parent kinds that Kind.IsAllowedInKind permits.
    /// </summary>
    public RichJavaScript(Nodes.WebBlock parent) : this((IParent<RichJavaScript>) parent) {
    }

    public RichJavaScript(NRNodes.WebBlock parent) : this((IParent<RichJavaScript>) parent) {
    }

    public RichJavaScript(ReferenceWebBlock parent) : this((IParent<RichJavaScript>) parent) {
    }

    public RichJavaScript(NewRuntime.ReferenceWebBlock parent) : this((IParent<RichJavaScript>) parent) {
    }

    /// <summary>
    /// Starts with an empty metadata sequence, then runs OnAfterInit while holding the write lock.
    /// </summary>
    public RichJavaScript(IParent<RichJavaScript> parent) : base(parent.AsAbstractObject)
    {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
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
    /// Used by Kind for both load and merge; content arrives afterwards from the loader or from
    /// merge.
    /// </summary>
    private RichJavaScript(ObjectKey key) : base(key) {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// Reads Value and then metadata, the same order Serialize writes them, and replaces a null
    /// metadata sequence with an empty one.
    /// </summary>
    public RichJavaScript(IUndoDeserializer reader) : base(reader) {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        reader.Read(out _value);
        reader.Read(out _metadata);
        _metadata ??= Collections.EmptySequence<AbstractMetadata>();
    }

    #endregion

    #region Save & Load
    /// <summary>
    /// Each part is written only when the writer asks for that property or collection.
    /// </summary>
    public override void Serialize(IBinarySerializer writer) {
        base.Serialize(writer);
        if(writer.ShouldSerialize(ValuePropertyMetadata)) {
            writer.Write(_value);
        }
        if(writer.ShouldSerialize(MetadataCollectionMetadata)) {
            writer.Write(Metadata);
        }
    }

    /// <summary>
    /// When the loader keeps Value as an attribute, the text is read and applied through SetValue,
    /// deferred with ExecuteDuringLoadOrImport. The element form is handled in InnerLoadChildren.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
        base.LoadPropertyAttributes(loader);
        if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
            ExecuteDuringLoadOrImport(() => {
                SetValue(loader.GetString(ValuePropertyMetadata));
            });
        }
    }

    /// <summary>
    /// Mirrors the load: Value becomes an attribute only when it is not saved as an element and the
    /// saver wants it.
    /// </summary>
    public override void SavePropertyAttributes(IXmlSerializer saver) {
        base.SavePropertyAttributes(saver);
        if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
            saver.AddAttribute(ValuePropertyMetadata, _value);
        }
    }

    /// <summary>
    /// In element mode the Value expression loads as a child under its collection index. Metadata
    /// loads under EvaluationOrder when the loader asks for it.
    /// </summary>
    protected override void InnerLoadChildren(IXmlDeserializer loader) {
        base.InnerLoadChildren(loader);
        if(loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
            loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
        }
        if(loader.ShouldLoad(MetadataCollectionMetadata)) {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder);
        }
    }

    /// <summary>
    /// Value is written as a child element only in element mode and when the saver wants it;
    /// metadata is written together with its count.
    /// </summary>
    public override void SaveChildren(IXmlSerializer saver) {
        base.SaveChildren(saver);
        if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
            saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value!);
        }
        if(saver.ShouldSave(this, MetadataCollectionMetadata)) {
            saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
    }

    /// <summary>
    /// After a merge, the Value update event is raised only if the merge set that property.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(ValuePropertyMetadata)) {
            OnPropertyUpdate(ValuePropertyMetadata);
        }
    }

    /// <summary>
    /// If the match says to skip Value, it is added to skippedProperties for the caller. Otherwise
    /// the foreign expression is copied through MapForeignToLocal so its references point at local
    /// objects. When that expression is non-null, the new local copy takes over the foreign Match,
    /// and the Match is pointed back at the local copy.
    /// </summary>
    internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);
        RichJavaScript foreignObject = (RichJavaScript) Match!.ForeignObject!;
        if(Match.SkipProperty(ValuePropertyMetadata, foreignObject?.Value)) {
            skippedProperties.Add(ValuePropertyMetadata);
        } else {
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignObject.Value, MapForeignToLocal);
            if(foreignObject.Value != null) {
                Value!.Match = foreignObject.Value.Match;
                Value!.Match.LocalObject = Value;
            }
        }
    }

    /// <summary>
    /// Translates a foreign object to its local counterpart through the match tree.
    /// </summary>
    private AbstractObject MapForeignToLocal(AbstractObject obj) {
        return MatchTree.ForeignToLocal(obj);
    }

    #endregion

    #region Scope Entries Navigation
    /// <summary>
    /// Wraps this object as a scope entry under the given parent and context.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry? parent, AbstractObject? context) {
        return new RichJavaScriptScopeEntry(parent!, context!, this);
    }

    /// <summary>
    /// Supplies the scope cache that gives Value expressions their names.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache() {
        return new RichJavaScriptScopeCache(this);
    }

    private class RichJavaScriptScopeCache : AbstractObjectScopeCache {

        private RichJavaScript Owner => (RichJavaScript)owner;

        public RichJavaScriptScopeCache(RichJavaScript owner)
            : base(owner) {
        }

        protected override void AddEntries() {
            base.AddEntries();
        }

        /// <summary>
        /// Returns null for every context and property, so this cache reports no parent cache.
        /// </summary>
        public override ScopeCache? GetParent(AbstractObject context, PropertyDescriptor property) {
            return null;
        }

        /// <summary>
        /// First adds the parent web block's parameters that implement IReferedInScope. Then it
        /// adds every builtin function by name, using the new-runtime or traditional lookup kind
        /// according to the web block's ESpace and the ESpace's duplicate-entry setting.
        /// </summary>
        protected override void AddExtraEntries() {
            // Add Web Block parameters variables
            IWebBlock? webBlock = Owner.Parent as IWebBlock;
            if (webBlock is not null) {
                webBlock.Parameters.OfType<IReferedInScope>().Apply(i => Add(i));
            }

            // Add builtin functions
            BuiltinFunctions.Functions.Apply(f => {
                Add(
                    f.Name,
                    ((ICommandTarget) webBlock!).OwnerESpace.IsNewRuntime ? ScopeLookupKind.NewRuntime : ScopeLookupKind.Traditional,
                    f.Constructor,
                    owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
            });
        }
    }

    private class RichJavaScriptScopeEntry : AbstractObjectScopeEntry {

        private RichJavaScript Owner => (RichJavaScript)OwnerObject;

        public RichJavaScriptScopeEntry(ScopeEntry? parent, AbstractObject? context, RichJavaScript owner)
            : base(parent, context, owner) {
        }
    }
    #endregion

    /// <summary>
    /// When a refresh set Value, preview generations are raised for this object and for its
    /// referrers.
    /// </summary>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData?> additionalDataGetter) {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        if(wasSet(ValuePropertyMetadata)) {
            IncreasePreviewGeneration(ContentObjectChangeType.Self);
            IncreaseReferersPreviewGeneration();
        }
    }


    /// <summary>
    /// Shared across instances: the Value descriptor plus a wrapper for the metadata children named
    /// "Metadata".
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection {
        get {
            if(specificProperties == null) {
                specificProperties = new List<IPropertyDescriptor>{
                ValuePropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.EvaluationOrder, "Metadata")
                };
            }
            return specificProperties;
        }
    }

    /// <summary>
    /// Built once while holding the lock on the type. The inherited list starts empty, so the
    /// result is the specific properties in the order applied by CustomizePropertiesOrder.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection {
        get {
            lock (typeof(RichJavaScript)) {
                if (inheritedProperties == null) {
                    inheritedProperties = [];
                }
                if (propertyCollection == null) {
                    propertyCollection = [.. inheritedProperties, .. SpecificPropertyCollection];
                    CustomizePropertiesOrder(propertyCollection);
                }
                return propertyCollection;
            }
        }
    }

    /// <summary>
    /// Reports an ElementsMetadata usage when any metadata child's kind has no feature or a feature
    /// other than ElementsMetadata. For example, a child whose kind has no feature triggers the
    /// usage, while a sequence whose kinds all carry ElementsMetadata does not.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor?> addUsage) {
        base.InnerAddModelFeaturesUsages(addUsage);
        if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata)) {
            addUsage(ModelFeatures.ElementsMetadata, null);
        }
    }

    /// <summary>
    /// Always contributes its properties, whatever the hidden-properties flag.
    /// </summary>
    bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) =>
        true;

    private void IncreasePreviewGeneration(ContentObjectChangeType changeType) {
    }

    public override bool ExcludeFromSignature => false;

    /// <summary>
    /// Validation is skipped when the parent is a top-level reference element.
    /// </summary>
    public override bool SkipValidation => Parent is ITopLevelReferenceElement;

    #region Nested class: Kind

    /// <summary>
    /// Describes this node type: XML tag, icon, allowed parents, properties, child collections and
    /// how instances are created during load and merge.
    /// </summary>
    public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind {

        /// <summary>
        /// Icon resolved once and shared by every use of the kind.
        /// </summary>
        private static readonly global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/JavaScript.png");

        public override string TagName => "RichJavaScript";

        public override string DisplayName => "RichJavaScript";

        public override global::ServiceStudio.Model.Icon Icon => _icon;

        public override bool ExcludeFromAutoDoc => true;

        /// <summary>
        /// Both load and merge create instances through the private key constructor.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
            return new RichJavaScript(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
            return new RichJavaScript(key);
        }

        /// <summary>
        /// The base check must pass, and the parent kind must be one of the four web block or
        /// reference web block kind singletons.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
            return BaseIsAllowedInKind(parentKind) &&
                (parentKind == Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance ||
                    parentKind == NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>.Instance ||
                    parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance ||
                    parentKind == AbstractReferenceWebBlockKind<NewRuntime.ReferenceWebBlock.Kind>.Instance);
        }

        public override bool IsShownInESpaceDiffTree => true;

        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.InteractionFlow;

        /// <summary>
        /// The Value expression is described here as a property, while Children lists only the
        /// metadata collection.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
            get {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    ValuePropertyDescriptor,
                    ValuePropertyMetadata);
            }
        }

        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => [];

        public override IEnumerable<CollectionMetadata> Children {
            get {
                yield return MetadataCollectionMetadata;
            }
        }

        #region IIntermediateObjectKind Members

        /// <summary>
        /// Fixed group name, the same group the Value descriptor uses.
        /// </summary>
        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) {
            return "Design-time";
        }

        bool IIntermediateObjectKind.GroupIsPartOfName => false;

        #endregion
    }
    #endregion 
}
