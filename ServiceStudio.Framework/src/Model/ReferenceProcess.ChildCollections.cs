/*
 * Manages the four child collections of a ReferenceProcess: ordered sequences of input and output
 * parameters, and unordered collections of process actions and reference activities. Type and kind
 * lookups route a child type to the collection or collections that may hold it, and kind checks
 * decide what each collection accepts. During load, InitializeCollectionDuringLoad swaps each
 * field for a sized collection and keeps any system-structure objects already there. The IParent
 * implementations add and remove children inside model changes that affect scope caches, then
 * raise collection updates. Collection fields are replaced through private setters that record the
 * old value for undo, and merge aligns the order of the two parameter sequences with the matched
 * foreign process.
 */
using static global::ServiceStudio.Model.Variables;
#pragma warning disable
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Serialization;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Processes;
    using BridaNia.Model;
    using SkiaSharp;
    using BridaNia.RuntimeCommon;
    using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
    using IParameter = ServiceStudio.Model.Interfaces.IParameter;
    
    public sealed partial class ReferenceProcess :
        AbstractObject,
        IProcessSignature, IParent<AbstractProcessAction>, IParent<AbstractReferenceActivity>, IParent<ReferenceProcessInput>, IParent<ReferenceProcessOutput>
    {
        /// <summary>
        /// Lists the child collections that can directly hold an element of the given type. A type
        /// that appears in several collections, such as AbstractVariable, yields each of them.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Type is the method's generic parameter and hides System.Type here. Each test is an
            // exact equality of types, not an assignability check. So a concrete class such as
            // ReferenceProcessInput matches no branch and falls through to the final check, even
            // though a collection for it exists.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return ProcessActionsCollectionMetadata;
                // Each matched branch ends with yield break, so a type yields only the collections
                // of its own branch and never reaches the final check.
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractProcessAction))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            // Variables can be inputs or outputs, so both parameter collections are yielded,
            // inputs first, and a caller iterating the result sees them in that order.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // IInputParameter here is the Model.Interfaces type named by the using alias at the
            // top of the namespace. It maps only to the input sequence, while IParameter below
            // maps to both parameter collections.
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Input-parameter providers map to the action and activity collections, not to the
            // parameter collections.
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            // Only activities are listed for change tracking; parameters and actions are not.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ProcessActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // Writable names cover parameters and activities but not actions, so a lookup by this
            // type skips the action collection.
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // IReferedByName is the one type that yields all four collections. For example, a
            // caller asking for it gets inputs, outputs, actions and activities, in that order.
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            // Top-level reference elements map only to activities; no parameter collection is
            // listed for this type.
            if (typeof(Type) == typeof(ITopLevelReferenceElement))
            {
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // The abstract parameter classes each map to the single collection of their own
            // direction.
            if (typeof(Type) == typeof(AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // A type that matches no child collection falls through to this check and yields
            // nothing.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    
        /// <summary>
        /// The setter records the old value through the operations layer before it assigns, so the
        /// change can be undone. Assigning the same instance records nothing.
        /// </summary>
        public ISSSequence<ReferenceProcessInput> InputParameters
        {
            // Returns the backing field directly. The getter creates nothing; creating the
            // collection is left to Collections.Initialize in AddChild.
            get
            {
                return _inputParameters;
            }
            private set
            {
                // The identity comparison means a different sequence instance is recorded and
                // assigned even if it holds the same elements; only the very same instance is
                // skipped.
                if (ReferenceEquals(_inputParameters, value))
                {
                    return;
                }
                // This must run before the assignment, or the old value is lost when the change is
                // undone.
                Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                _inputParameters = value;
            }
        }
    
        /// <summary>
        /// Same undo-recording pattern as InputParameters, with this field's own getter and setter
        /// delegates handed to the operations layer.
        /// </summary>
        public ISSSequence<ReferenceProcessOutput> OutputParameters
        {
            get
            {
                return _outputParameters;
            }
            private set
            {
                if (ReferenceEquals(_outputParameters, value))
                {
                    return;
                }
                Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                _outputParameters = value;
            }
        }
    
        /// <summary>
        /// Actions are held in an unordered ISSCollection, so unlike the parameter sequences they
        /// are removed by value and take no part in order merging.
        /// </summary>
        public ISSCollection<AbstractProcessAction> ProcessActions
        {
            get
            {
                return _processActions;
            }
            private set
            {
                if (ReferenceEquals(_processActions, value))
                {
                    return;
                }
                Operations.CreateChangeField(this, _processActionsGetter, _processActionsSetter);
                _processActions = value;
            }
        }
        
        /// <summary>
        /// Same pattern again for activities, which are also held in an unordered collection.
        /// </summary>
        public ISSCollection<AbstractReferenceActivity> ReferenceActivities
        {
            get
            {
                return _referenceActivities;
            }
            private set
            {
                if (ReferenceEquals(_referenceActivities, value))
                {
                    return;
                }
                Operations.CreateChangeField(this, _referenceActivitiesGetter, _referenceActivitiesSetter);
                _referenceActivities = value;
            }
        }

        #region Merge

        /// <summary>
        /// Makes the order of the input and output parameter sequences follow the foreign object of
        /// the current match. Only these two sequences are ordered, so actions and activities have
        /// no order to merge.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            // The base merges its own sequences first, before the two parameter sequences of this
            // class are aligned.
            base.MergeSequencesOrder();

            // The cast assumes the match always pairs this element with another ReferenceProcess.
            ReferenceProcess refProcess = (ReferenceProcess)Match.ForeignObject;

            // A property the match marks as skipped keeps its current order.
            if (!Match.SkipProperty(CollectionIndex.ReferenceProcessInputOutputParameter))
            {
                // A collection that was never created has no order to merge.
                if (!(this.InputParameters is null))
                {
                    // MergeOrderWith is called on the local sequence with the foreign sequence as
                    // its argument, and its returned flag drives the notification below.
                    var changed = this.InputParameters.MergeOrderWith(refProcess.InputParameters);
                    // Listeners are told only when the merge actually moved something, so an
                    // unchanged order raises no ChildMoved update.
                    if (changed)
                    {
                        OnCollectionUpdate(ReferenceProcess.InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            // Outputs are checked against their own skip flag. Skipping the input property still
            // lets the output order merge run, and the reverse holds too.
            if (!Match.SkipProperty(CollectionIndex.ReferenceProcessOutputOutputParameter))
            {
                if (!(this.OutputParameters is null))
                {
                    var changed = this.OutputParameters.MergeOrderWith(refProcess.OutputParameters);
                    if (changed)
                    {
                        OnCollectionUpdate(ReferenceProcess.OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Yields the four collections in a fixed order and includes none from the base class. Code
        /// walking children sees inputs, outputs, actions, then activities.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            }
        }

        /// <summary>
        /// A child kind is accepted only when it matches the collection's element kind and the kind
        /// itself also allows this parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            
            // Each case pairs a collection index with its element kind. Through IsAllowedIn, the
            // kind must also agree that this process is a valid parent.
            switch (collectionIndex) {
                
                
                // Parameters need the exact singleton kind, while actions and activities accept
                // any subclass of their abstract kind.
                case CollectionIndex.ReferenceProcessInputOutputParameter:
                    // ReferenceEquals against the singleton means only that exact kind object
                    // passes. Any other kind object, even a derived one, is rejected.
                    return ReferenceEquals(childKind, ReferenceProcessInput.Kind.Instance) && childKind.IsAllowedIn(this);
                

                
                case CollectionIndex.ReferenceProcessOutputOutputParameter:
                    return ReferenceEquals(childKind, ReferenceProcessOutput.Kind.Instance) && childKind.IsAllowedIn(this);
                

                
                case CollectionIndex.ReferenceProcessProcessAction:
                    return (childKind is AbstractProcessActionKind) && childKind.IsAllowedIn(this);
                

                
                case CollectionIndex.ReferenceProcessReferenceActivity:
                    return (childKind is AbstractReferenceActivityKind) && childKind.IsAllowedIn(this);
                

                // Indexes that do not belong to this class are answered by the base.
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        
        /// <summary>
        /// Returns the backing fields directly, so a collection that has not been loaded comes back
        /// as-is and the flag is not used here.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Same four-way switch as AcceptsKindInCollection, but it reads the fields rather than
            // the properties. Any other index goes to the base together with the flag.
            switch (collectionIndex) {
                
                
                case CollectionIndex.ReferenceProcessInputOutputParameter:
                    return _inputParameters;
                

                
                case CollectionIndex.ReferenceProcessOutputOutputParameter:
                    return _outputParameters;
                

                
                case CollectionIndex.ReferenceProcessProcessAction:
                    return _processActions;
                

                
                case CollectionIndex.ReferenceProcessReferenceActivity:
                    return _referenceActivities;
                

                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Runs while a collection is being loaded, before its children arrive, and swaps the field
        /// for a new collection sized to hold them. The feature flag picks which read-only check
        /// applies: when set, a collection whose index may contain system objects passes even if it
        /// is writable.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Each of the four cases runs the same steps. It asserts the read-only rule, then
            // either replaces an empty collection or rebuilds a non-empty one around its system
            // objects.
            switch (collectionIndex) {
                    
                case CollectionIndex.ReferenceProcessInputOutputParameter:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // MustBeTrue asserts the condition. With the flag off, the collection must
                        // be read-only at this point whatever the index.
                        _inputParameters.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // An empty collection has nothing to keep, so it is replaced outright with one
                    // sized to the reported capacity.
                    if (_inputParameters.IsEmpty())
                    {
                        // The field is assigned directly rather than through the private setter,
                        // so loading records no change for undo.
                        _inputParameters = Collections.CreateSSSequence<ReferenceProcessInput>(this, InputParametersCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty collection at this point must hold only objects from the
                        // system structure; anything else means the collection was filled twice.
                        _inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                        // The old collection is held so its system objects can be copied into the
                        // replacement after the field is reassigned.
                        var previous = _inputParameters;
                        // The new sequence is sized for the incoming children plus the system
                        // objects already present. For example, 5 incoming and 2 existing gives a
                        // capacity of 7.
                        _inputParameters = Collections.CreateSSSequence<ReferenceProcessInput>(this, InputParametersCollectionMetadata, capacity + previous.Count);
                        // The system objects are carried over first, so they come before the
                        // loaded children in the sequence.
                        _inputParameters.AddAll(previous);
                    }
                    
                    break;
                
                // Output parameters follow the same steps as inputs, using a sequence of
                // ReferenceProcessOutput.
                case CollectionIndex.ReferenceProcessOutputOutputParameter:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _outputParameters.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_outputParameters.IsEmpty())
                    {
                        _outputParameters = Collections.CreateSSSequence<ReferenceProcessOutput>(this, OutputParametersCollectionMetadata, capacity);
                    }
                    else
                    {
                        // The same rule as for input parameters: only system-structure objects may
                        // be here before loading.
                        _outputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                        var previous = _outputParameters;
                        _outputParameters = Collections.CreateSSSequence<ReferenceProcessOutput>(this, OutputParametersCollectionMetadata, capacity + previous.Count);
                        _outputParameters.AddAll(previous);
                    }
                    
                    break;
                
                case CollectionIndex.ReferenceProcessProcessAction:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _processActions.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_processActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_processActions.IsEmpty())
                    {
                        // Actions get an unordered collection from CreateSSCollection instead of a
                        // sequence; the empty case is otherwise the same.
                        _processActions = Collections.CreateSSCollection<AbstractProcessAction>(this, ProcessActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Process actions use an unordered collection rather than a sequence, but
                        // the carry-over of system objects follows the same rule.
                        _processActions.All(x => x.FromSystemStructure).MustBeTrue();
                        var previous = _processActions;
                        // The capacity rule matches the sequences: the reported capacity plus the
                        // existing count. For example, 3 incoming with 1 existing gives 4.
                        _processActions = Collections.CreateSSCollection<AbstractProcessAction>(this, ProcessActionsCollectionMetadata, capacity + previous.Count);
                        _processActions.AddAll(previous);
                    }
                    
                    break;
                
                // Activities follow the action case exactly, with their own field and metadata.
                case CollectionIndex.ReferenceProcessReferenceActivity:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _referenceActivities.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_referenceActivities.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_referenceActivities.IsEmpty())
                    {
                        _referenceActivities = Collections.CreateSSCollection<AbstractReferenceActivity>(this, ReferenceActivitiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Activities follow the same carry-over rule as process actions.
                        _referenceActivities.All(x => x.FromSystemStructure).MustBeTrue();
                        var previous = _referenceActivities;
                        _referenceActivities = Collections.CreateSSCollection<AbstractReferenceActivity>(this, ReferenceActivitiesCollectionMetadata, capacity + previous.Count);
                        _referenceActivities.AddAll(previous);
                    }
                    
                    break;
                
                default:
                    // Other indexes are initialized by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Unlike TryGetChildCollection, this goes through the public properties. Each case reports
        /// whether that collection has no elements.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {

                
                case CollectionIndex.ReferenceProcessInputOutputParameter:
                    return InputParameters.IsEmpty();
                

                
                case CollectionIndex.ReferenceProcessOutputOutputParameter:
                    return OutputParameters.IsEmpty();
                

                
                case CollectionIndex.ReferenceProcessProcessAction:
                    return ProcessActions.IsEmpty();
                

                
                case CollectionIndex.ReferenceProcessReferenceActivity:
                    return ReferenceActivities.IsEmpty();
                

                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }

        }

        void IParent<ReferenceProcessInput>.AddChild(ReferenceProcessInput child, bool isLazyLoading)
        {
            // The collection is created on first use inside the scope-cache change, so the cache
            // sees both the new collection and the added child.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // The assignment goes through the private setter. When Collections.Initialize
                // hands back the instance already held, the setter's identity check returns early
                // and nothing is recorded for undo. Only a newly created collection is recorded.
                InputParameters = Collections.Initialize(InputParameters, this, ReferenceProcess.InputParametersCollectionMetadata);
                // A failed add is surfaced through the result check rather than ignored.
                InputParameters.Add(child).AndCheckResult();
            });
            // The after-added hook runs before listeners hear ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceProcess.InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <summary>
        /// Removal is by position. For example, a child at index 2 of 4 is removed with
        /// RemoveAt(2), and 2 is the value the after-removed hook receives.
        /// </summary>
        void IParent<ReferenceProcessInput>.RemoveChild(ReferenceProcessInput child)
        {
            // The index is taken before removal because it is passed to the after-removed hook. A
            // child that is not present fails the check.
            int indexInParent = this.InputParameters.IndexOf(child).AndCheckResult();
            // The removal is wrapped in the same kind of scope-cache change that AddChild uses.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removal always passes false for lazy loading, since it is never part of a load.
                this.InputParameters.RemoveAt(indexInParent);
            });
            // Unlike add, the collection update is raised before the after-removed hook here.
            OnCollectionUpdate(ReferenceProcess.InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        /// <summary>
        /// The original change metadata and its owner are passed through, so listeners above see
        /// which property actually changed.
        /// </summary>
        void IParent<ReferenceProcessInput>.OnChildUpdate(ReferenceProcessInput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // An update to a child is raised as ChildUpdated on the child's collection, and the
            // change-tracking flag is passed on unchanged.
            OnCollectionUpdate(ReferenceProcess.InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // The after-updated hook runs only after the collection update has been raised.
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// The child argument is not consulted, because every input parameter belongs to the same
        /// collection.
        /// </summary>
        CollectionMetadata IParent<ReferenceProcessInput>.GetChildCollectionMetadata(ReferenceProcessInput child)
        {
            return InputParametersCollectionMetadata;
        }
        
        /// <summary>
        /// Returns whatever sequence the property currently holds.
        /// </summary>
        ISSCollection<ReferenceProcessInput> IParent<ReferenceProcessInput>.GetChildCollection(ReferenceProcessInput child)
        {
            return InputParameters;
        }
        
        /// <summary>
        /// Output add mirrors input add. The collection is initialized if needed and the child
        /// added inside the scope-cache change, then the hook runs and ChildCreated is raised.
        /// </summary>
        void IParent<ReferenceProcessOutput>.AddChild(ReferenceProcessOutput child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                OutputParameters = Collections.Initialize(OutputParameters, this, ReferenceProcess.OutputParametersCollectionMetadata);
                OutputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceProcess.OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <summary>
        /// Output removal mirrors input removal: by position, with the index looked up and checked
        /// before the change.
        /// </summary>
        void IParent<ReferenceProcessOutput>.RemoveChild(ReferenceProcessOutput child)
        {
            int indexInParent = this.OutputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.OutputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ReferenceProcess.OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        /// <summary>
        /// Same forwarding as for inputs, on the output collection.
        /// </summary>
        void IParent<ReferenceProcessOutput>.OnChildUpdate(ReferenceProcessOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceProcess.OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        CollectionMetadata IParent<ReferenceProcessOutput>.GetChildCollectionMetadata(ReferenceProcessOutput child)
        {
            return OutputParametersCollectionMetadata;
        }
        
        ISSCollection<ReferenceProcessOutput> IParent<ReferenceProcessOutput>.GetChildCollection(ReferenceProcessOutput child)
        {
            return OutputParameters;
        }
        
        /// <summary>
        /// Action add follows the same steps, and the private setter's identity check applies here
        /// too.
        /// </summary>
        void IParent<AbstractProcessAction>.AddChild(AbstractProcessAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ProcessActions = Collections.Initialize(ProcessActions, this, ReferenceProcess.ProcessActionsCollectionMetadata);
                ProcessActions.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceProcess.ProcessActionsCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        void IParent<AbstractProcessAction>.RemoveChild(AbstractProcessAction child)
        {
            // Actions live in an unordered collection, so no position exists and -1 is passed to
            // the after-removed hook.
            int indexInParent = -1;
            // Unordered removal is by value rather than by index, so no lookup happens before the
            // change.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // A child that is not present fails the result check.
                this.ProcessActions.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ReferenceProcess.ProcessActionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        void IParent<AbstractProcessAction>.OnChildUpdate(AbstractProcessAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceProcess.ProcessActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// As with the parameter collections, the child is not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractProcessAction>.GetChildCollectionMetadata(AbstractProcessAction child)
        {
            return ProcessActionsCollectionMetadata;
        }
        
        ISSCollection<AbstractProcessAction> IParent<AbstractProcessAction>.GetChildCollection(AbstractProcessAction child)
        {
            return ProcessActions;
        }
        
        /// <summary>
        /// Activity add follows the same steps as action add.
        /// </summary>
        void IParent<AbstractReferenceActivity>.AddChild(AbstractReferenceActivity child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ReferenceActivities = Collections.Initialize(ReferenceActivities, this, ReferenceProcess.ReferenceActivitiesCollectionMetadata);
                ReferenceActivities.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceProcess.ReferenceActivitiesCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        void IParent<AbstractReferenceActivity>.RemoveChild(AbstractReferenceActivity child)
        {
            // Activities are unordered too, so -1 stands in for the position.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.ReferenceActivities.Remove(child).AndCheckResult();
            });
            // For both unordered collections, ChildDeleted is raised before the hook, as with the
            // sequences.
            OnCollectionUpdate(ReferenceProcess.ReferenceActivitiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        void IParent<AbstractReferenceActivity>.OnChildUpdate(AbstractReferenceActivity child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceProcess.ReferenceActivitiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        CollectionMetadata IParent<AbstractReferenceActivity>.GetChildCollectionMetadata(AbstractReferenceActivity child)
        {
            return ReferenceActivitiesCollectionMetadata;
        }
        
        ISSCollection<AbstractReferenceActivity> IParent<AbstractReferenceActivity>.GetChildCollection(AbstractReferenceActivity child)
        {
            return ReferenceActivities;
        }
        
        /// <summary>
        /// Maps a child kind to its collection. The exact-instance checks come first, then the
        /// subclass checks. Any other kind is left to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // For example, ReferenceProcessInput.Kind.Instance maps to the input collection. A
            // kind derived from AbstractProcessActionKind fails both identity checks and then
            // matches the subclass check for actions.
            if (ReferenceEquals(kind, ReferenceProcessInput.Kind.Instance))
            {
                return ReferenceProcess.InputParametersCollectionMetadata;
            }
                
            if (ReferenceEquals(kind, ReferenceProcessOutput.Kind.Instance))
            {
                return ReferenceProcess.OutputParametersCollectionMetadata;
            }
                
            if (kind is AbstractProcessActionKind)
            {
                return ReferenceProcess.ProcessActionsCollectionMetadata;
            }
                
            if (kind is AbstractReferenceActivityKind)
            {
                return ReferenceProcess.ReferenceActivitiesCollectionMetadata;
            }
                
            // Kinds that none of the four checks match go to the base class.
            return base.GetChildCollectionMetadataForKind(kind);
        }
    }
}
