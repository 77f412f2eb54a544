/*
 * Models a process-level action that owns a collection of synthetic input parameters on top of its
 * inherited signature members. That collection goes through several paths: undo deserialization
 * and binary serialization, XML load via InitializeCollectionDuringLoad and LoadChildren, XML
 * save, merge reordering, and the IParent add, remove and update hooks, which raise
 * collection-update notifications. SynchronizeProcessActions ensures a LaunchProcess child exists
 * under a parent. It then reorders every process action's synthetic parameters to follow the
 * parent's parameter order. Through IInputParametersProvider the action exposes its input
 * parameters followed by the synthetic ones, but it never adds new ones. Property descriptor lists
 * are cached in static fields shared by all instances.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessActions;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Merge;


namespace ServiceStudio.Model;


public abstract class AbstractProcessAction: AbstractElementActionSignature, BridaNia.Model.Logic.IActionSignature, BridaNia.Model.IFlowSignature, IInputParametersProvider, IParent<SyntheticInputParameter>
{
        /// <summary>
        /// Each concrete subclass supplies its kind. The sealed AbstractElementActionSignatureKind
        /// override further down returns this value, so subclasses cannot report a different
        /// signature kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractProcessActionKind AbstractProcessActionKind { get; }
    /// <summary>
    /// These caches are static on the base type, so every subclass instance shares them. They are
    /// filled lazily by the property collection getters and never rebuilt.
    /// </summary>
    private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
    private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
    private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
    #region Collection Synthetic Input Parameters
    /// <summary>
    /// This single instance identifies the synthetic parameter collection in serialization, load
    /// and save, merge, update notifications and scope caches. InnerOnAfterCollectionUpdate
    /// compares incoming metadata against it with ==.
    /// </summary>
    public static readonly CollectionMetadata SyntheticInputParametersCollectionMetadata =
        new(CollectionIndex.SyntheticInputParameters,
            "SyntheticInputParameter",
            false,
            false,
            true,
            false,
            true,
            true,
            false,
            null,
            "All",
            false,
            typeof(SyntheticInputParameter.Kind),
            false);

    /// <summary>
    /// Starts as an empty sequence rather than null. Readers such as ChildCollectionIsEmpty and the
    /// scope cache can therefore use it before any child is added or loaded.
    /// </summary>
    private ISSSequence<SyntheticInputParameter> _syntheticInputParameters = Collections.EmptySequence<SyntheticInputParameter>();


    public ISSSequence<SyntheticInputParameter> SyntheticInputParameters
    {
        get
        {
            return _syntheticInputParameters;
        }
        private set
        {
            // Assigning the same reference is ignored, so no undo entry is recorded for a change
            // that changes nothing.
            if (ReferenceEquals(_syntheticInputParameters, value))
            {
                return;
            }

            // The undo change is registered before the field is overwritten and is handed the
            // static getter and setter for this field. It can therefore reach the value held
            // before the assignment.
            Undo.Operations.CreateChangeField(
                this,
                _syntheticInputParametersGetter,
                _syntheticInputParametersSetter);

            _syntheticInputParameters = value;

        }
    }

    /// <summary>
    /// Static lambdas capture nothing, so one getter and one setter delegate serve every instance
    /// for undo registration.
    /// </summary>
    private static readonly Func<AbstractProcessAction, ISSSequence<SyntheticInputParameter>>
        _syntheticInputParametersGetter = static obj => obj._syntheticInputParameters;

    private static readonly Action<AbstractProcessAction, ISSSequence<SyntheticInputParameter>>
        _syntheticInputParametersSetter = static (obj, val) => obj._syntheticInputParameters = val;
    #endregion

    #region Constructor
    protected AbstractProcessAction(IParent<AbstractProcessAction> parent) : base(parent.AsAbstractObject)
    {
        _syntheticInputParameters = Collections.EmptySequence<SyntheticInputParameter>();
        EnterWriteLock();
        try
        {
        }
        finally
        {
            ExitWriteLock();
        }
    }

    // Used by the property manager and deserializer
    protected AbstractProcessAction(BridaNia.ObjectKeys.ObjectKey key)
        : base(key)
    {
        _syntheticInputParameters = Collections.EmptySequence<SyntheticInputParameter>();
    }

    /// <summary>
    /// Typed overloads for the two parent kinds: each casts its parent to
    /// IParent&lt;AbstractProcessAction&gt; and delegates to the parent-based constructor.
    /// </summary>
    protected AbstractProcessAction(Flows.Process parent)
        : this((IParent<AbstractProcessAction>) parent)
    {
    }

    protected AbstractProcessAction(ReferenceProcess parent)
        : this((IParent<AbstractProcessAction>) parent)
    {
    }


    protected AbstractProcessAction(Undo.IUndoDeserializer reader)
        : base(reader)
    {
        _syntheticInputParameters = Collections.EmptySequence<SyntheticInputParameter>();

        // If the reader yields null, the field is reset to an empty sequence below, so the
        // property never returns null after an undo restore.
        reader.Read(out _syntheticInputParameters);
        if (_syntheticInputParameters == null)
        {
            _syntheticInputParameters = Collections.EmptySequence<SyntheticInputParameter>();
        }
    }
    #endregion

    #region Serialization
    public override void Serialize(IBinarySerializer writer)
    {
        // Base members are written first. The synthetic collection is written only when the writer
        // reports that this metadata should be serialized.
        base.Serialize(writer);

        if (writer.ShouldSerialize(SyntheticInputParametersCollectionMetadata))
        {
            writer.Write(SyntheticInputParameters);
        }
    }
    #endregion

    #region Load / Save
    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
        base.InnerLoadChildren(loader);

        // Loading of the synthetic children is skipped when the loader declines this metadata.
        // Otherwise the loader adds each child through this object as its parent.
        if (loader.ShouldLoad(SyntheticInputParametersCollectionMetadata))
        {
            loader.LoadChildren(this, CollectionIndex.SyntheticInputParameters);
        }
    }

    public override void SaveChildren(IXmlSerializer saver)
    {
        base.SaveChildren(saver);

        if (saver.ShouldSave(this, SyntheticInputParametersCollectionMetadata))
        {
            saver.SaveChildren(this, SyntheticInputParametersCollectionMetadata, SyntheticInputParameters, SyntheticInputParameters.Count);
        }
    }
    #endregion

    #region Post Processing
    internal override void MergeSequencesOrder()
    {
        base.MergeSequencesOrder();
        // Match.ForeignObject is cast to this type, so a merge match is expected to pair two
        // process actions.
        AbstractProcessAction mergedObject = (AbstractProcessAction)Match.ForeignObject;

        // The reorder is skipped when the merge excludes this collection. If MergeOrderWith
        // reports a change, a ChildMoved update is raised, which reaches the rebind in
        // InnerOnAfterCollectionUpdate.
        if (!Match.SkipProperty(CollectionIndex.SyntheticInputParameters) && SyntheticInputParameters != null)
        {
            if (SyntheticInputParameters.MergeOrderWith(mergedObject.SyntheticInputParameters))
            {
                OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
    }
    #endregion
    #region Update State
    protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
    {
        base.InnerOnAfterCollectionUpdate(collection, reason);

        // When synthetic parameters are reordered, every ParsedExpression that refers to this
        // action is rebound with null. The method then returns without further handling.
        if (reason == UpdateReason.ChildMoved && collection == SyntheticInputParametersCollectionMetadata)
        {
            this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            return;
        }
    }
    #endregion

    #region API
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        if (collectionIndex == CollectionIndex.SyntheticInputParameters)
        {
            // Only the exact singleton kind for synthetic input parameters is accepted here, and
            // only if that kind also allows this action as its parent.
            return ReferenceEquals(childKind, AbstractInputParameterKind<SyntheticInputParameter.Kind>.Instance) &&
                   childKind.IsAllowedIn(this);
        }

        return base.AcceptsKindInCollection(collectionIndex, childKind);
    }

    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        if (collectionIndex == CollectionIndex.SyntheticInputParameters)
        {
            return _syntheticInputParameters;
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        if (collectionIndex == CollectionIndex.SyntheticInputParameters)
        {
            // Whether the current collection must be read-only depends on a feature flag. Without
            // the flag it must be read-only. With the flag it must be read-only or the index must
            // allow system objects.
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
                // For the time being, synthetic parameters are created internally, therefore, it is always readonly
                _syntheticInputParameters.IsReadOnly.MustBeTrue();
            }
            else
            {
                (_syntheticInputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }
            // Case one: nothing exists yet, so a fresh sequence sized to the loaded count replaces
            // the empty placeholder.
            if (_syntheticInputParameters.IsEmpty())
            {
                _syntheticInputParameters = Collections.CreateSSSequence<SyntheticInputParameter>(this, SyntheticInputParametersCollectionMetadata, capacity);
                return;
            }

            // synthetic parameters created by system structure, so they must be from server
            _syntheticInputParameters.All(x => x.FromSystemStructure).MustBeTrue();

            // Case two: existing system-structure parameters are kept ahead of the loaded ones.
            // For example, 2 existing plus capacity 3 gives a new sequence of capacity 5, with the
            // 2 existing entries first.
            ISSSequence<SyntheticInputParameter> oldChildCollection = _syntheticInputParameters;
            _syntheticInputParameters = Collections.CreateSSSequence<SyntheticInputParameter>(this, SyntheticInputParametersCollectionMetadata, capacity + oldChildCollection.Count);
            _syntheticInputParameters.AddAll(oldChildCollection);
            return;
        }
        // forward base implementation
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        if (collectionIndex == CollectionIndex.SyntheticInputParameters)
        {
            return SyntheticInputParameters.IsEmpty();
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
    }

    void IParent<SyntheticInputParameter>.AddChild(SyntheticInputParameter child, bool isLazyLoading)
    {
        // The collection change runs inside DoModelChangeAffectingScopeCaches.
        // Collections.Initialize swaps in a real sequence when needed, and the assignment goes
        // through the undo-tracking setter. AndCheckResult asserts that the add succeeded.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            SyntheticInputParameters = Collections.Initialize(SyntheticInputParameters, this, SyntheticInputParametersCollectionMetadata);
            SyntheticInputParameters.Add(child).AndCheckResult();
        });

        // Notifications run only after the collection already holds the child.
        OnAfterChildAdded(child);
        OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildCreated);

    }

    void IParent<SyntheticInputParameter>.RemoveChild(SyntheticInputParameter child)
    {
        // The index is taken before removal because OnAfterChildRemoved needs the child's former
        // position. AndCheckResult asserts that the child was found.
        int indexInParent = SyntheticInputParameters.IndexOf(child).AndCheckResult();

        OwnerESpace.DoModelChangeAffectingScopeCaches(
            action: () => SyntheticInputParameters.RemoveAt(indexInParent));

        // The collection update is raised before OnAfterChildRemoved, after the element has
        // already been removed.
        OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildDeleted);

        OnAfterChildRemoved(child, indexInParent);
    }

    void IParent<SyntheticInputParameter>.OnChildUpdate(SyntheticInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        // A change inside one synthetic parameter is reported as a ChildUpdated change of the
        // whole collection. The original metadata and owner are passed along for change tracking.
        OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<SyntheticInputParameter>.GetChildCollectionMetadata(SyntheticInputParameter child)
    {
        return SyntheticInputParametersCollectionMetadata;
    }

    ISSCollection<SyntheticInputParameter> IParent<SyntheticInputParameter>.GetChildCollection(SyntheticInputParameter child)
    {
        return SyntheticInputParameters;
    }

    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        // Maps the synthetic parameter kind singleton to its collection. Every other kind is
        // resolved by the base class.
        if (ReferenceEquals(kind, AbstractInputParameterKind<SyntheticInputParameter.Kind>.Instance))
        {
            return SyntheticInputParametersCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
    }
    #endregion
    #region Property Collection

    protected override List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            // Built on first read with a single wrapper descriptor for the synthetic collection,
            // and reused afterward.
            specificProperties ??= [new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.SyntheticInputParameters, "SyntheticInputParameters")];
            return specificProperties;
        }
    }
    protected override List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
    {
        get
        {
            // Locking on the type object serializes the first build across threads.
            // inheritedProperties is only ever set to an empty list here, so the result holds just
            // the specific descriptors, ordered by CustomizePropertiesOrder.
            lock (typeof(AbstractProcessAction))
            {
                inheritedProperties ??= [];

                if (propertyCollection == null)
                {
                    propertyCollection = [];
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                    CustomizePropertiesOrder(propertyCollection);
                }
                return propertyCollection;
            }
        }
    }
    #endregion

    #region Utility
    public static ActionType GetProcessAction<ActionType>(IParent<AbstractProcessAction> parent)
        where ActionType : AbstractProcessAction
    {
        // Returns the first direct child of the requested subtype, or null when the parent has
        // none.
        return parent.AsAbstractObject.GetDirectChildrenOfType<AbstractProcessAction>()
            .OfType<ActionType>()
            .FirstOrDefault();
    }

    private static void CreateProcessActionIfNeeded<ActionType>(IParent<AbstractProcessAction> parent, Func<ActionType> constructor)
        where ActionType : AbstractProcessAction
    {
        if (GetProcessAction<ActionType>(parent) == null)
        {
            // The created object is discarded here. The constructor delegate runs only when no
            // action of that type is present.
            constructor();
        }
    }

    private static void DeleteProcessActionIfNeeded<ActionType>(IParent<AbstractProcessAction> parent)
        where ActionType : AbstractProcessAction
    {
        // Only the first matching action is deleted. Nothing happens when there is none.
        ActionType action = GetProcessAction<ActionType>(parent);

        if (action != null)
        {
            action.Delete();
        }
    }

    /// <summary>
    /// Ensures a LaunchProcess exists, then reorders each child action's synthetic parameters to
    /// match the parent's Parameters. For example, parent parameters A, B yield the synthetic
    /// entries whose ConcreteInputParameter is A, then B. Single throws if any parent parameter has
    /// zero or several synthetic matches. The cast throws if the parent is not an
    /// IInputParametersProvider.
    /// </summary>
    public static void SynchronizeProcessActions(IParent<AbstractProcessAction> parent)
    {
        // <<<< Create/Delete >>>>> //
        CreateProcessActionIfNeeded(parent, () => new ProcessActions.LaunchProcess(parent));

        // <<<< Synchronize >>>>> //
        foreach (AbstractProcessAction processAction in parent.AsAbstractObject.GetDirectChildrenOfType<AbstractProcessAction>())
        {
            processAction.SyntheticInputParameters.SetOrderTo(
                    ((IInputParametersProvider)parent).Parameters.Select(input =>
                        processAction.SyntheticInputParameters.Single(syntheticInput => ReferenceEquals(syntheticInput.ConcreteInputParameter, input))
                    )
                );
        }
    }
    #endregion

    #region Implementation of IActionSignature
    /// <summary>
    /// OfType drops any parameter that does not implement the signature interface, instead of
    /// failing.
    /// </summary>
    IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters =>
        InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();

    IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters =>
        OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>();

    string BridaNia.Model.IFlowSignature.Name
    {
        get
        {
            return Name;
        }
        set
        {
            // The name is read-only through IFlowSignature; setting it always throws.
            throw new InvalidOperationException("Property Name is not writable");
        }
    }
    #endregion

    #region Implementation of IInputParametersProvider
    /// <summary>
    /// Regular input parameters come first, followed by the synthetic ones in their sequence order.
    /// </summary>
    IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters =>
        InputParameters.Cast<IInputParameter>().Concat(SyntheticInputParameters.Cast<IInputParameter>());

    /// <summary>
    /// This provider never accepts new parameters: adding is disabled, no parameter kind is given,
    /// and AddNewParameter returns null.
    /// </summary>
    bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter => false;

    AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => null;

    IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
    {
        return null;
    }
    #endregion

    #region Implementation of IElementActionSignature
    /// <returns>The name of the Action used in a reference to it -> BPNamespace\ActionName</returns>
    public override string GetNameUsedInReference(AbstractObject referer)
    {
        AbstractObject referredObject = this;
        // For example, a parent named Orders and an action named Launch give Orders\Launch.
        return String.Concat(Parent.AsAbstractObject.Name, "\\", referredObject.Name);
    }

    public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, ServiceStudio.Model.Nodes.AbstractExecuteActionKind kindToMatch)
    {
        // Visible wherever the base allows it, except inside test flows.
        return base.IsVisibleOnActionFlow(actionFlow, kindToMatch) && (actionFlow is not TestFlows.AbstractTestFlow);
    }

    public sealed override AbstractElementActionSignatureKind AbstractElementActionSignatureKind => this.AbstractProcessActionKind;

    /// <summary>
    /// Throws an invalid cast exception if the element's parent does not implement
    /// IParent&lt;AbstractProcessAction&gt;.
    /// </summary>
    public Interfaces.IParent<AbstractProcessAction> Parent => (Interfaces.IParent<AbstractProcessAction>)GetParent();

    public sealed override void Execute(ParentDependentAction action)
    {
        // Hands the action both the parent and this element, so parent-dependent logic runs with
        // the owning process.
        action.Execute(Parent, this);
    }
    #endregion
    #region Scopes
    /// <summary>
    /// Adds each synthetic parameter as a scope entry after the base entries, unless the cache is
    /// told to avoid that collection.
    /// </summary>
    protected class AbstractProcessActionScopeCache: AbstractElementActionSignature.AbstractElementActionSignatureScopeCache
    {
        private AbstractProcessAction Owner => (AbstractProcessAction)owner;

        public AbstractProcessActionScopeCache(AbstractProcessAction owner)
        : base(owner) {}

        protected override void AddEntries()
        {
            base.AddEntries();

            if (!AvoidEntry(SyntheticInputParametersCollectionMetadata))
            {
                Owner.SyntheticInputParameters.Apply(obj => Add(obj));
            }
        }
    }

    /// <summary>
    /// Scope entry for a process action; it adds no behavior beyond the base entry but exposes the
    /// owner typed as a process action.
    /// </summary>
    protected class AbstractProcessActionScopeEntry : AbstractElementActionSignatureScopeEntry
    {
        private AbstractProcessAction Owner => (AbstractProcessAction)OwnerObject;

        public AbstractProcessActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractProcessAction owner)
            : base(parent, context, owner)
        {
        }
    }
    #endregion
}
