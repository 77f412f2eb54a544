/*
 * Manages one child collection of an activity element action, its synthetic input parameters, kept
 * in a sequence that starts as a shared empty placeholder and is swapped for a writable one when
 * the first child is added or when a load supplies items. Edits go through undo-recorded field
 * changes and scope-cache-affecting model changes, and each edit is reported through
 * OnCollectionUpdate so listeners and referring expressions can react. Queries keyed by collection
 * index or child kind are answered here for this collection and passed to the base class for any
 * other. The collection also takes part in merge ordering, binary undo serialization, XML load and
 * save, and the type-wide property descriptor lists.
 */
#pragma warning disable RS0016

#pragma warning disable IDE0059

using System;
using System.Collections.Generic;
using System.Linq;
using C5;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using Key = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;
using ProcessNodes = global::ServiceStudio.Model.ProcessNodes; using Nodes = ServiceStudio.Model.Nodes; using Variables = global::ServiceStudio.Model.Variables; using Flows = global::ServiceStudio.Model.Flows; using TestFlows = global::ServiceStudio.Model.TestFlows; 
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public abstract partial class AbstractActivityElementAction : AbstractElementActionSignature, IActionSignature, BridaNia.Model.IFlowSignature, IInputParametersProvider, IParent<Variables.SyntheticInputParameter>
    {
        /// <summary>
        /// Each constructor assigns the empty placeholder again; only the undo constructor then
        /// replaces it with the value read from the reader.
        /// </summary>
        private ISSSequence<Variables.SyntheticInputParameter> _syntheticInputParameters = Collections.EmptySequence<Variables.SyntheticInputParameter>();
        /// <summary>
        /// Used with the setter below by the undo field change to read and restore the sequence
        /// field directly, outside the recording property setter.
        /// </summary>
        private static readonly Func<AbstractActivityElementAction, ISSSequence<Variables.SyntheticInputParameter>> _syntheticInputParametersGetter;
        private static readonly Action<AbstractActivityElementAction, ISSSequence<Variables.SyntheticInputParameter>> _syntheticInputParametersSetter;
        /// <summary>
        /// A single metadata object for the type; notifications pass it, and it is compared by
        /// reference in InnerOnAfterCollectionUpdate.
        /// </summary>
        public static readonly CollectionMetadata SyntheticInputParametersCollectionMetadata;
        /// <summary>
        /// These static caches are shared by all instances of this class and of every derived
        /// class.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        #region Generated Code
        /// <summary>
        /// Extends the base scope cache so synthetic inputs join the owner's scope after the base
        /// entries.
        /// </summary>
        protected class AbstractActivityElementActionScopeCache : AbstractElementActionSignature.AbstractElementActionSignatureScopeCache
        {
            /// <summary>
            /// Casts the base owner field, so the cache is only valid for an
            /// AbstractActivityElementAction owner.
            /// </summary>
            AbstractActivityElementAction Owner { get { return (AbstractActivityElementAction)owner; } }
            public AbstractActivityElementActionScopeCache(AbstractActivityElementAction owner) : base(owner) { }
            protected override void AddEntries()
            {
                base.AddEntries();
                // Synthetic inputs become scope entries unless this collection is excluded from
                // the scope.
                if(AvoidEntry(AbstractActivityElementAction.SyntheticInputParametersCollectionMetadata) == false)
                    Owner.SyntheticInputParameters.Apply(obj => Add(obj));
            }
        }

        protected class AbstractActivityElementActionScopeEntry : AbstractElementActionSignature.AbstractElementActionSignatureScopeEntry
        {
            /// <summary>
            /// Typed view of the owner object passed to the base entry; it adds no entries of its
            /// own.
            /// </summary>
            AbstractActivityElementAction Owner { get { return (AbstractActivityElementAction)OwnerObject; } }
            public  AbstractActivityElementActionScopeEntry( ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractActivityElementAction owner) : base( parent, context, owner) { }
        }

        /// <summary>
        /// Reads may return the shared empty placeholder until a child is added or a load replaces
        /// it.
        /// </summary>
        public ISSSequence<Variables.SyntheticInputParameter> SyntheticInputParameters
        {
            get { return _syntheticInputParameters; }
            // Private so replacing the sequence always goes through the undo-recording field
            // change.
            private set
            { // ensure that if this is used as an output, we'll record the change properly in the undo stack
                // Reference comparison: assigning the same sequence records no undo step.
                if(_syntheticInputParameters != value)
                {
                    // Runs before the assignment, while the getter still returns the old sequence.
                    Operations.CreateChangeField(this, _syntheticInputParametersGetter, _syntheticInputParametersSetter);
                    _syntheticInputParameters = value;
                }
            }
        }

        /// <summary>
        /// Merges the base collections first, then aligns this collection's order with the matched
        /// foreign object.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The cast runs even when the collection is skipped, so the foreign object must also
            // be an AbstractActivityElementAction.
            var _foreignObject = (AbstractActivityElementAction)Match.ForeignObject;

            // The order is merged only when the merge does not skip this collection and a local
            // sequence exists; listeners hear of it only if the order changed.
            if(Match.SkipProperty(CollectionIndex.SyntheticInputParameters) == false)
                if (SyntheticInputParameters != null)
                    if(SyntheticInputParameters.MergeOrderWith(_foreignObject.SyntheticInputParameters))
                        OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildMoved);
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Accepts only synthetic input parameters, and only where that kind is allowed under
            // this action.
            if(collectionIndex == CollectionIndex.SyntheticInputParameters)
                return childKind == Variables.AbstractInputParameterKind<Variables.SyntheticInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);

            // Any other collection index is decided by the base class.
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, which may be the empty placeholder; skipUnloadedObjects plays
        /// no part for this collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if(collectionIndex == CollectionIndex.SyntheticInputParameters)
                return _syntheticInputParameters;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the collection before the loader adds items, so capacity is the number of items
        /// about to be loaded.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if(collectionIndex == CollectionIndex.SyntheticInputParameters)
            {
                // Before loading, the placeholder sequence must be read-only, or, when the feature
                // allows, the collection may hold system objects.
                if(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)
                    _syntheticInputParameters.IsReadOnly.MustBeTrue();
                else
                    (_syntheticInputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                // An empty placeholder is replaced by a sequence sized to the loaded count.
                if (_syntheticInputParameters.IsEmpty())
                {
                    // For example, loading three items into the empty placeholder creates a
                    // sequence with capacity 3.
                    _syntheticInputParameters = Collections.CreateSSSequence<Variables.SyntheticInputParameter>(this, SyntheticInputParametersCollectionMetadata, capacity);
                }
                else
                {
                    // Items already present must come from system structures; they are kept ahead
                    // of the loaded items, so capacity is the loaded count plus the existing
                    // count.
                    _syntheticInputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                    var existingCollection = _syntheticInputParameters;
                    // For example, two existing system items and capacity 3 give a sequence of
                    // capacity 5, with the two existing items added first.
                    _syntheticInputParameters = Collections.CreateSSSequence<Variables.SyntheticInputParameter>(this, SyntheticInputParametersCollectionMetadata, capacity + existingCollection.Count);
                    _syntheticInputParameters.AddAll(existingCollection);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// Reads through the property, so the empty placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if(collectionIndex == CollectionIndex.SyntheticInputParameters)
                return SyntheticInputParameters.IsEmpty();

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Called when a synthetic input is attached to this action; isLazyLoading is passed on to
        /// the scope-cache change.
        /// </summary>
        void IParent<Variables.SyntheticInputParameter>.AddChild(Variables.SyntheticInputParameter child, bool isLazyLoading)
        {
            // Replacing the collection and adding the child run in one scope-cache-affecting
            // change; Collections.Initialize swaps the shared empty sequence for a writable one.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                SyntheticInputParameters = Collections.Initialize(SyntheticInputParameters, this, AbstractActivityElementAction.SyntheticInputParametersCollectionMetadata);
                // AndCheckResult checks the result of Add.
                SyntheticInputParameters.Add(child).AndCheckResult();
            });
            // Runs after the model change has finished and before listeners hear of the creation.
            OnAfterChildAdded(child);

            OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Detaches a child that must already be in the sequence; IndexOf with AndCheckResult
        /// checks the lookup result.
        /// </summary>
        void IParent<Variables.SyntheticInputParameter>.RemoveChild(Variables.SyntheticInputParameter child)
        {
            // The index is captured before removal so OnAfterChildRemoved can receive the child's
            // old position.
            int indexInParent = SyntheticInputParameters.IndexOf(child).AndCheckResult();
            // Removal always passes false for lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                SyntheticInputParameters.RemoveAt(indexInParent);
            });
            
            // Here the collection notification comes before OnAfterChildRemoved, the reverse of
            // the order used when adding.
            OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside one child is reported as a ChildUpdated on the whole collection, keeping
        /// the original metadata and owner of the change.
        /// </summary>
        void IParent<Variables.SyntheticInputParameter>.OnChildUpdate(Variables.SyntheticInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SyntheticInputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every synthetic input belongs to the same collection, so the child argument is not
        /// consulted.
        /// </summary>
        CollectionMetadata IParent<Variables.SyntheticInputParameter>.GetChildCollectionMetadata(Variables.SyntheticInputParameter child)
        {
            return SyntheticInputParametersCollectionMetadata;
        }

		/// <summary>
		/// Returns the current sequence, which may still be the empty placeholder.
		/// </summary>
		ISSCollection<Variables.SyntheticInputParameter> IParent<Variables.SyntheticInputParameter>.GetChildCollection(Variables.SyntheticInputParameter child)
        {
            return SyntheticInputParameters;
        }

        /// <summary>
        /// Runs once for the type, before any instance or static member is used.
        /// </summary>
        static AbstractActivityElementAction()
        {
            _syntheticInputParametersGetter = obj => obj._syntheticInputParameters;
            _syntheticInputParametersSetter = (obj, val) => obj._syntheticInputParameters = val;
            // Metadata is built once per type; the getter and setter above let undo swap the
            // sequence field directly.
            SyntheticInputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.SyntheticInputParameters, "SyntheticInputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.SyntheticInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
        }

        /// <summary>
        /// Maps the synthetic input kind to this collection; other kinds are resolved by the base
        /// class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if(kind == Variables.AbstractInputParameterKind<Variables.SyntheticInputParameter.Kind>.Instance)
                return SyntheticInputParametersCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// The typed constructors below all funnel into the IParent constructor through a cast to
        /// IParent&lt;AbstractActivityElementAction&gt;.
        /// </summary>
        protected AbstractActivityElementAction(ProcessNodes.HumanActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
        protected AbstractActivityElementAction(ProcessNodes.WaitActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
        protected AbstractActivityElementAction(ProcessNodes.ConditionalStart parent) : this((IParent<AbstractActivityElementAction>)parent) { }
        protected AbstractActivityElementAction(AbstractReferenceActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
        /// <summary>
        /// The base constructor receives the parent as an AbstractObject.
        /// </summary>
        protected AbstractActivityElementAction(IParent<AbstractActivityElementAction> parent) : base(parent.AsAbstractObject)
        {
            _syntheticInputParameters = Collections.EmptySequence<Variables.SyntheticInputParameter>();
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
        /// Starts with the shared empty sequence; a real one is created on the first added child.
        /// </summary>
        protected AbstractActivityElementAction(ObjectKey key) : base(key)
        {
            _syntheticInputParameters = Collections.EmptySequence<Variables.SyntheticInputParameter>();
        }

        /// <summary>
        /// Rebuilds an instance from undo data; the base reads its part first, so reads here follow
        /// the order that Serialize writes.
        /// </summary>
        protected AbstractActivityElementAction(IUndoDeserializer reader) : base(reader)
        {
            _syntheticInputParameters = Collections.EmptySequence<Variables.SyntheticInputParameter>();
            // A missing sequence in the undo data falls back to the empty sequence, so the field
            // is never left null.
            reader.Read<ISSSequence<Variables.SyntheticInputParameter>>(out _syntheticInputParameters);
			if(_syntheticInputParameters == null)
				_syntheticInputParameters = Collections.EmptySequence<Variables.SyntheticInputParameter>();
        }

        /// <summary>
        /// Base data is written first, matching the read order of the undo constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Writes the sequence only when the serializer wants this collection; the undo reader
            // must then match.
            if(writer.ShouldSerialize(SyntheticInputParametersCollectionMetadata))
                writer.Write<Variables.SyntheticInputParameter>(SyntheticInputParameters);
        }

        /// <summary>
        /// Loads base children before this collection, the same order SaveChildren uses when
        /// writing.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(SyntheticInputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.SyntheticInputParameters);
        }
        /// <summary>
        /// Saves base children first, then this collection with its current count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Writes nothing for this collection when the saver declines it for this object.
            if(saver.ShouldSave(this, SyntheticInputParametersCollectionMetadata))
                saver.SaveChildren<Variables.SyntheticInputParameter>(this, SyntheticInputParametersCollectionMetadata, SyntheticInputParameters, SyntheticInputParameters.Count);
        }

        /// <summary>
        /// Base handling runs first for every update; only a ChildMoved on this collection triggers
        /// the rebind below.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Expressions bind arguments by position, so reordering synthetic inputs forces every
            // referring expression to rebind.
            if(reason == UpdateReason.ChildMoved && collection == SyntheticInputParametersCollectionMetadata)
                this.ReferersOfType<Expressions.ParsedExpression>().Apply(expr => expr.Rebind(null));
        }

        /// <summary>
        /// Adds one descriptor that wraps the synthetic input children as a single property.
        /// </summary>
        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once per instance and then reused.
                if (specificProperties == null)
                {
                    // The list lives in a static field, so one list serves every instance.
                    specificProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                    {
                        new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.SyntheticInputParameters, "SyntheticInputParameters")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Combines inherited and specific descriptors into one list shared by the type.
        /// </summary>
        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The type-wide lock serializes building the property list; the list is created
                // once and reused afterwards.
                lock (typeof(AbstractActivityElementAction))
                {
                    // Created empty here; whatever it holds when propertyCollection is first built
                    // is copied ahead of the specific properties.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        // Inherited descriptors go first and specific ones after, before the order
                        // is customized.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is customized once, after inherited and specific properties
                        // are combined.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion
    }
}
#pragma warning restore RS0016

#pragma warning restore IDE0059
