/*
 * Models a conditional start node that sits inside a referenced process. On top of the activity
 * actions it inherits, it owns an ordered sequence of ReferenceActivityOutput children. The nested
 * Kind supplies creation, import, icon and property metadata, and the two conversion classes pair
 * this kind with the ReferenceProcess and Reference kinds. The scope cache and scope entry classes
 * let name lookup see the outputs. The outputs field starts as the shared empty sequence in every
 * constructor. It is swapped for an owned sequence either by InitializeCollectionDuringLoad during
 * XML loading or by the first AddChild. Undo, merge, binary and XML serialization, and the
 * statically cached property lists all work on that same field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;

using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using IAction = ServiceStudio.Model.Interfaces.IAction;

namespace ServiceStudio.Model
{
    /// <summary>
    /// The signature interfaces are thin projections onto inherited members and the outputs. The
    /// parameter-provider interfaces present the outputs as input parameters but never let callers
    /// add one.
    /// </summary>
    public sealed class ReferenceConditionalStart : AbstractReferenceActivity, IConditionalStartNodeSignature, IInputParametersProvider, IParent<ReferenceActivityOutput>, IProcessNodeSignature
    {
        /// <summary>
        /// The constructors assign this again, so the initializer only matters until a constructor
        /// body runs.
        /// </summary>
        private ISSSequence<ReferenceActivityOutput> _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        /// <summary>
        /// This getter and setter pair is assigned once in the static constructor and passed to
        /// Operations.CreateChangeField, so the undo system can read and restore the raw field.
        /// </summary>
        private static readonly Func<ReferenceConditionalStart, ISSSequence<ReferenceActivityOutput>> _activityOutputParametersGetter;
        private static readonly Action<ReferenceConditionalStart, ISSSequence<ReferenceActivityOutput>> _activityOutputParametersSetter;
        /// <summary>
        /// This is the single descriptor of the outputs collection. It is the key used by the
        /// kind's Children list, by ChildCollections, by serialization, by merge notifications and
        /// by the scope cache.
        /// </summary>
        public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata;
        /// <summary>
        /// These three lists are static, so all instances share them. Each stays null until the
        /// first read of the matching property getter below.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// There is one instance of this kind, reached through
        /// AbstractReferenceActivityKind&lt;Kind&gt;.Instance, and the instance's own
        /// AbstractReferenceActivityKind property returns it.
        /// </summary>
        public new sealed class Kind : AbstractReferenceActivityKind<Kind>
        {
            private static readonly Icon _icon;
            /// <summary>
            /// The icon is loaded once, when the type is first used, and every read of Icon returns
            /// that same object.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessConditionalStart.ico");
            }
            public override string TagName { get { return "ReferenceConditionalStart"; } }
            public override string DisplayName { get { return "Conditional Start"; } }
            public override Icon Icon { get { return _icon; } }
            /// <summary>
            /// Both the loader path and the merge path build the node through the private key
            /// constructor, so neither runs OnAfterInit or takes the write lock.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceConditionalStart(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceConditionalStart(key);
            }
            public override int HelpId { get { return 17011; } }
            public override string DocName { get { return "ConditionalStartReference"; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ProcessNodes_ConditionalStart; } }

            /// <summary>
            /// Yields twelve descriptor and metadata pairs in a fixed order. Every descriptor is
            /// inherited; none belongs only to this node.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <summary>
            /// This node declares no runtime properties, so callers get an empty sequence rather
            /// than null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            /// <summary>
            /// Lists actions before outputs, while the instance's ChildCollections lists outputs
            /// first.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                }
            }

            /// <summary>
            /// The fallback dereferences args.Referer, so that argument must be non-null whenever
            /// the base lookup returns null.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                AbstractObject result = base.CreateReferenceOnImport(args);
                // When the base finds nothing, the reference is resolved as a top-level reference
                // or reference element through the referer.
                return (result != null) ? result : args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// The base data is set first. The cast to ITopLevelReferenceElement throws
            /// InvalidCastException if self does not implement that interface.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Declares a conversion from this node kind to the ReferenceProcess kind, while reporting
        /// this node's own kind as the perceived target.
        /// </summary>
        public sealed class FromReferenceConditionalStartToReferenceProcessConversion : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceConditionalStartToReferenceProcessConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<ReferenceProcess.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
        }

        /// <summary>
        /// Same pattern as the conversion above, but the target is the Reference kind.
        /// </summary>
        public sealed class FromReferenceConditionalStartToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceConditionalStartToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
        }

        /// <summary>
        /// Built by CreateTopLevelScopeEntriesCache. It extends the base entries with this node's
        /// outputs.
        /// </summary>
        private sealed class ReferenceConditionalStartScopeCache : AbstractReferenceActivityScopeCache
        {
            /// <summary>
            /// The cast cannot fail for caches built through this constructor, because it only
            /// accepts a ReferenceConditionalStart.
            /// </summary>
            private ReferenceConditionalStart Owner
            {
                get
                {
                    return (ReferenceConditionalStart)owner;
                }
            }

            public ReferenceConditionalStartScopeCache(ReferenceConditionalStart owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
                // Outputs are added to the scope only when the base cache does not exclude this
                // collection.
                if (!AvoidEntry(ReferenceConditionalStart.ActivityOutputParametersCollectionMetadata))
                {
                    // Every output is cast to IReferedInScope, so an output that does not
                    // implement that interface would make the cast throw while entries are being
                    // added.
                    Owner.ActivityOutputParameters.Apply(obj => Add((IReferedInScope)obj));
                }
            }

        }

        /// <summary>
        /// A new instance is made on each AsScopeEntry call. It carries the parent scope and
        /// context into the base entry.
        /// </summary>
        private sealed class ReferenceConditionalStartScopeEntry : AbstractReferenceActivityScopeEntry
        {
            private ReferenceConditionalStart Owner
            {
                get
                {
                    return (ReferenceConditionalStart)OwnerObject;
                }
            }

            public ReferenceConditionalStartScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceConditionalStart owner)
                : base(parent, context, owner)
            {
                // Empty body on purpose.
            }

        }

        /// <summary>
        /// These explicit members forward to the inherited Description and Label, so the signature
        /// view always matches the node.
        /// </summary>
        string IConditionalStartNodeSignature.Description { get { return Description; } }
        string IConditionalStartNodeSignature.Label { get { return Label; } }

        /// <summary>
        /// Renaming through the signature goes through SetName rather than a direct field write, so
        /// it follows the same path as any other rename.
        /// </summary>
        string IConditionalStartNodeSignature.Name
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
        /// Null when the node has no StartActivity action.
        /// </summary>
        IActionSignature IConditionalStartNodeSignature.StartActivityAction { get { return ActivityActions.OfType<ActivityElementActions.StartActivity>().FirstOrDefault(); } }
        /// <summary>
        /// OfType skips any output that does not implement IActivityOutputParameterSignature
        /// instead of throwing, so the signature may list fewer outputs than the collection holds.
        /// </summary>
        IEnumerable<IActivityOutputParameterSignature> IConditionalStartNodeSignature.OutputParameters { get { return ActivityOutputParameters.OfType<IActivityOutputParameterSignature>(); } }

        /// <summary>
        /// Change-tracking fields are read straight from the inherited properties, without any
        /// conversion.
        /// </summary>
        string IProcessNodeSignature.CreatedBy { get { return CreatedBy; } }
        string IProcessNodeSignature.LastMergedBy { get { return LastMergedBy; } }
        DateTime IProcessNodeSignature.LastMergedDate { get { return LastMergedDate; } }
        string IProcessNodeSignature.LastModifiedBy { get { return LastModifiedBy; } }
        DateTime IProcessNodeSignature.LastModifiedDate { get { return LastModifiedDate; } }

        /// <summary>
        /// Returns the same singleton that both conversion classes use as their source kind.
        /// </summary>
        public sealed override AbstractReferenceActivityKind AbstractReferenceActivityKind
        {
            get
            {
                return AbstractReferenceActivityKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Double dispatch: the visitor's overload for ReferenceConditionalStart is selected at
        /// compile time.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// The result of OnEnter is passed back to the recursive walk, which can use it to decide
        /// whether to descend into the children.
        /// </summary>
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// The exit hook runs after the enter hook for this node and does not return a result.
        /// </summary>
        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// For each queried type, the collections that may hold children of that type, including
        /// deeper descendants. Types not listed yield nothing and are checked against the eSpace
        /// element selector types.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The type parameter named Type hides System.Type inside this method. Each check uses
            // exact equality, so a subclass of a listed type does not match. For example,
            // AbstractVariable yields outputs and then actions, which is two collections, while
            // IReferedByName yields the same two in the opposite order.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractActivityElementAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractInputParameter))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(SyntheticInputParameter))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // This point is reached only for types that none of the checks matched. The iterator
            // then yields nothing and leaves the decision to the eSpace selector check.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Like the method above, but only collections whose direct children may be of the given
        /// type, so several types map to fewer collections here.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // For example, AbstractVariable yields only the outputs collection here, but both
            // collections in the method above. IIntermediateObject, IObjectWithChangeTracking,
            // IReferenceableElement, AbstractInputParameter and SyntheticInputParameter have no
            // branch here, so they fall through to the final check.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractActivityElementAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }


        /// <summary>
        /// Never null once a constructor finishes. Within this class, the private setter is only
        /// used by AddChild, where the undo-recorded swap to an owned sequence happens.
        /// </summary>
        public ISSSequence<ReferenceActivityOutput> ActivityOutputParameters
        {
            get
            {
                return _activityOutputParameters;
            }
            private set
            {
                if (!object.ReferenceEquals(_activityOutputParameters, value))
                {
                    // The change is recorded through the getter and setter pair so undo can
                    // restore the previous sequence; nothing is recorded when the same instance is
                    // assigned again.
                    Operations.CreateChangeField<ReferenceConditionalStart, ISSSequence<ReferenceActivityOutput>>(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
                    _activityOutputParameters = value;
                }
            }
        }

        #region Merge

        /// <see cref="AbstractMergeableObject.MergeSequencesOrder()"/>
        internal override void MergeSequencesOrder()
        {
            // The base collections are ordered first, then this node's outputs.
            base.MergeSequencesOrder();
            // The foreign side of the match is assumed to be the same node type; any other type
            // makes this cast throw.
            ReferenceConditionalStart m = (ReferenceConditionalStart)Match.ForeignObject;

            // Order merging runs only when the match does not skip this collection and a local
            // sequence exists; listeners are told of a move only when merging actually changed the
            // order.
            if (!Match.SkipProperty(CollectionIndex.ActivityOutputParameters))
            {
                if (ActivityOutputParameters != null)
                {
                    if (ActivityOutputParameters.MergeOrderWith(m.ActivityOutputParameters))
                    {
                        OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// The order here is outputs first, which is the reverse of the kind's Children list.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
            }
        }
        /// <summary>
        /// Any other collection index is passed to the base class to decide.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                // Only the ReferenceActivityOutput kind is accepted in the outputs collection, and
                // only where that kind allows itself in this object.
                return ReferenceEquals(childKind, AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance) && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        /// <summary>
        /// Returns the raw field, which can be the shared empty sequence. For this index the
        /// skipUnloadedObjects flag is not consulted.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                return _activityOutputParameters;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        /// <summary>
        /// For this index, the field must be replaced here before the loader adds children. If it
        /// were not, the adds would go into the shared empty sequence.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                // The collection must still be read-only at this point, unless the feature flag
                // allows collections that may hold system objects to be writable.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                // An empty collection is the shared empty sequence set by the constructors, so a
                // fresh sequence owned by this object and its metadata must replace it before
                // loading adds children.
                if (Collections.IsEmpty<ReferenceActivityOutput>(_activityOutputParameters))
                {
                    _activityOutputParameters = Collections.CreateSSSequence<ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity);
                }
                else
                {
                    // On load, a non-empty collection here can only hold system-structure outputs
                    // placed before loading; they are copied into a new sequence sized for both
                    // them and the loaded children, so they keep their positions ahead of the
                    // loaded ones. For example, 2 system outputs and a capacity of 5 give a
                    // sequence of capacity 7.
                    DebugExtensions.MustBeTrue(_activityOutputParameters.All(x => x.FromSystemStructure));
                    // Keeps the old sequence so that its system outputs can be copied in order
                    // into the new one.
                    ISSSequence<ReferenceActivityOutput> temp = _activityOutputParameters;
                    _activityOutputParameters = Collections.CreateSSSequence<ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity + temp.Count);
                    _activityOutputParameters.AddAll(temp);
                }
                // Returns early so that the base class never handles the outputs index.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        /// <summary>
        /// Goes through the property, so it gives the same answer for the shared empty sequence and
        /// for an owned sequence with no items.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                return Collections.IsEmpty<ReferenceActivityOutput>(ActivityOutputParameters);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }


        /// <summary>
        /// The getter and setter write the field directly, so using them does not go through the
        /// property setter and does not record another change.
        /// </summary>
        static ReferenceConditionalStart()
        {
            _activityOutputParametersGetter = obj => obj._activityOutputParameters;
            _activityOutputParametersSetter = (obj, val) => obj._activityOutputParameters = val;
            // The metadata must be built after the getter and setter because the static members
            // are set in this order and metadata users may rely on them.
            ActivityOutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityOutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceActivityOutput.Kind), true, false, false, true, false, true, false, false, false, false);
        }

        /// <summary>
        /// The cast selects the ModelAPI constructor overload, so this constructor takes the same
        /// initialization path, including OnAfterInit under the lock.
        /// </summary>
        public ReferenceConditionalStart(ReferenceProcess parent, string name, ObjectKey originalKey)
            : this((IParent<AbstractReferenceActivity>)parent, name, originalKey)
        { }

        [ModelAPIConstructor()]
        public ReferenceConditionalStart(IParent<AbstractReferenceActivity> parent, string name, ObjectKey originalKey)
            : base(parent, name, originalKey)
        {
            // Every constructor starts the collection as the shared empty sequence, so
            // ActivityOutputParameters is never null and writes must first go through
            // Collections.Initialize.
            this._activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
            // OnAfterInit runs under the write lock, and the finally block releases the lock even
            // if initialization throws.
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
        /// Used only by the Kind's loader and merge factories. It skips OnAfterInit, and children
        /// come later through loading or merging.
        /// </summary>
        private ReferenceConditionalStart(ObjectKey key)
            : base(key)
        {
            this._activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        }

        public ReferenceConditionalStart(IUndoDeserializer reader)
            : base(reader)
        {
            // The base constructor has already read its own data, so the outputs must be read
            // next. This mirrors Serialize, which writes the base data first and then the outputs.
            this._activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();

            ((IBinaryDeserializer)reader).Read(out this._activityOutputParameters);
            // A null from the reader is turned back into the empty sequence, so the collection is
            // never null after undo deserialization.
            if (this._activityOutputParameters == null) this._activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        }

        /// <summary>
        /// The write order, base data first and then the outputs, must match the reading order in
        /// the undo constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // The outputs are written only when the writer asks for this collection, and the undo
            // reader then must accept a missing value, which the null check handles.
            if (writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata))
            {
                writer.Write<ReferenceActivityOutput>(ActivityOutputParameters);
            }

        }

        /// <summary>
        /// The base children are loaded before the outputs, so XML loading follows the same
        /// base-then-outputs order as the other serializers.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ActivityOutputParameters);
            }
        }

        /// <summary>
        /// The base children are saved before the outputs, matching the loading order.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // ShouldSave gets this object as well as the metadata, so the decision to save can
            // depend on the instance.
            if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
            {
                // Both the sequence and its Count are passed, so the saver gets the number of
                // items alongside the items themselves.
                saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
            }

        }

        /// <summary>
        /// Adding a child triggers two notifications in order: OnAfterChildAdded runs first, then
        /// the collection update with ChildCreated.
        /// </summary>
        void IParent<ReferenceActivityOutput>.AddChild(ReferenceActivityOutput child, bool isLazyLoading)
        {
            // The add runs inside the scope-cache change wrapper so that cached name scopes see
            // the new output; isLazyLoading is passed through so loading can be treated
            // differently.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The collection starts as the shared empty sequence, which is read-only, so it is
                // replaced with an owned, writable sequence before the first add; later calls keep
                // the existing sequence.
                ActivityOutputParameters = Collections.Initialize(ActivityOutputParameters, this, ActivityOutputParametersCollectionMetadata);
                ActivityOutputParameters.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removing a child runs its steps in this order: find the index, remove inside the
        /// scope-cache wrapper with isLazyLoading false, raise the collection update, then call
        /// OnAfterChildRemoved with the saved index.
        /// </summary>
        void IParent<ReferenceActivityOutput>.RemoveChild(ReferenceActivityOutput child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the position the
            // child held, which no longer exists once it is removed.
            var indexInParent = this.ActivityOutputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ActivityOutputParameters.RemoveAt(indexInParent);
            });

            // The collection update is raised before OnAfterChildRemoved, the reverse of the add
            // path, where OnAfterChildAdded comes before the update.
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside one output is reported as a ChildUpdated change on the whole outputs
        /// collection. The original metadata, its owner and the change-tracking flag are passed on
        /// unchanged, and then OnAfterChildUpdated runs.
        /// </summary>
        void IParent<ReferenceActivityOutput>.OnChildUpdate(ReferenceActivityOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not inspected; every output maps to the same collection metadata.
        /// </summary>
        CollectionMetadata IParent<ReferenceActivityOutput>.GetChildCollectionMetadata(ReferenceActivityOutput child)
        {
            return ActivityOutputParametersCollectionMetadata;
        }

        /// <summary>
        /// Returns the live sequence, not a copy, so the caller sees later adds and removes.
        /// </summary>
        ISSCollection<ReferenceActivityOutput> IParent<ReferenceActivityOutput>.GetChildCollection(ReferenceActivityOutput child)
        {
            return ActivityOutputParameters;
        }

        /// <summary>
        /// Only the exact ReferenceActivityOutput kind instance is mapped to the outputs
        /// collection; any other kind is passed to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance)) return ActivityOutputParametersCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            get
            {
                // The node's outputs are exposed as input parameters to callers; this cast assumes
                // every ReferenceActivityOutput implements IInputParameter.
                return ActivityOutputParameters.Cast<IInputParameter>();
            }
        }

        /// <summary>
        /// The tag-name resolver passed in always returns null, so AllowImportOf decides without
        /// being able to resolve any tag name.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                // New parameters are offered only when this object is writable and its kind allows
                // importing a reference output into it.
                return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance, tagName => null);
            }
        }

        /// <summary>
        /// Names the kind that the parameter-provider view deals in, which is the same kind the
        /// outputs collection accepts.
        /// </summary>
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get { return AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance; }
        }

        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // This node's outputs come from the referenced element, so adding one through the
            // parameters provider always throws.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        protected sealed override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Expressions that refer to this node are rebound after its outputs are reordered,
            // since a binding made against the old order can no longer be relied on.
            if (reason == UpdateReason.ChildMoved && ReferenceEquals(collection, ActivityOutputParametersCollectionMetadata))
            {
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        /// <summary>
        /// Each call builds a fresh entry for the given parent and context; nothing is cached here.
        /// </summary>
        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceConditionalStartScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The base class calls this factory to get the cache that adds this node's outputs to
        /// scope.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceConditionalStartScopeCache(this);
        }




        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // This list is built lazily without a lock; it is also read inside the locked
                // PropertyCollection getter on first build.
                if (specificProperties == null)
                    // List of properties     
                    specificProperties = new List<IPropertyDescriptor>() {
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters, "ActivityOutputParameters")
                    };

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The shared property lists are built once under a type-wide lock, so concurrent
                // first reads cannot build them twice.
                lock (typeof(ReferenceConditionalStart))
                {
                    // The inherited list holds four descriptors: name, description, label and
                    // original name.
                    if (inheritedProperties == null)
                        // List of properties     
                        inheritedProperties = new List<IPropertyDescriptor>() {
                        AbstractReferenceActivity.NamePropertyDescriptor,
                        AbstractReferenceActivity.DescriptionPropertyDescriptor,
                        AbstractReferenceActivity.LabelPropertyDescriptor,
                        AbstractReferenceActivity.OriginalNamePropertyDescriptor 
                        };
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // The inherited descriptors are added first and the specific one last. For
                        // example, the list is Name, Description, Label, OriginalName,
                        // ActivityOutputParameters before its order is customized.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is customized once, when the combined list is first built;
                        // later reads return the cached order.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    // The same list instance is returned on every read, so a caller that changed
                    // it would change it for every ReferenceConditionalStart.
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Called from the PropertyCollection getter while the type-wide lock is held, and only
        /// when the combined list is first built. The base ordering runs before the move of
        /// OriginalName.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // Original name is shown right after the name in the property panel.
            properties.MoveAfter(AbstractReferenceActivity.OriginalNamePropertyDescriptor, AbstractReferenceActivity.NamePropertyDescriptor);
        }

    }
}
