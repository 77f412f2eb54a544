/*
 * Models an event of a referenced web block as a read-only tree element that holds an original key
 * and an ordered sequence of reference generic input parameters. It connects both to the
 * framework's shared machinery for undo, merge, XML and binary serialization, verification and
 * name scoping. The nested Kind creates instances for the loader and merge, declares four
 * properties and one child collection, and allows the event only under the two referenced web
 * block kinds. Changes go through SetOriginalKey and the explicit IParent add and remove methods,
 * which handle undo records, write locking, scope-cache updates and change notifications in a
 * fixed order. The scope cache exposes the parameters to name lookup, and reordering them makes
 * every referring parsed expression rebind.
 */
using static global::ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.ObjectKeys;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebBlockCustomEvent : AbstractCustomEvent, ICustomEvent, IBlockEventSignature, IParent<ReferenceGenericInputParameter>, IAction, IInputOrReferenceParametersProvider<IInputParameter>, ISignatureVisibleReferenceElement
    {
        /// <summary>
        /// Per-instance cache of the array built by Properties; it stays null until that getter
        /// first runs and is never cleared afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by all instances and built on the first read of SpecificPropertyCollection; it
        /// holds the original key descriptor and the input parameter wrapper.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared by all instances; PropertyCollection fills this and the combined list below while
        /// it holds the type lock.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined list of the inherited descriptors followed by the specific ones, reordered once
        /// by CustomizePropertiesOrder and then reused.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Backing field for OriginalKey. Critical-attribute load, the undo constructor and the raw
        /// setter delegate write it directly, so those paths record no undo step and raise no
        /// notification.
        /// </summary>
        private ObjectKey _originalKey;
        /// <summary>
        /// Starts as the shared empty sequence. It is replaced by a sequence owned by this event
        /// when the collection is loaded or the first child is added.
        /// </summary>
        private ISSSequence<ReferenceGenericInputParameter> _inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>();
        /// <summary>
        /// The raw getter and setter delegates let Operations.CreateChangeField read the current
        /// field value and later restore it on undo without going through the public setters.
        /// </summary>
        private static readonly Func<ReferenceWebBlockCustomEvent, ObjectKey> _originalKeyGetter;
        private static readonly Func<ReferenceWebBlockCustomEvent, ISSSequence<ReferenceGenericInputParameter>> _inputParametersGetter;
        private static readonly Action<ReferenceWebBlockCustomEvent, ObjectKey> _originalKeySetter;
        private static readonly Action<ReferenceWebBlockCustomEvent, ISSSequence<ReferenceGenericInputParameter>> _inputParametersSetter;
        /// <summary>
        /// Metadata objects and the descriptor are built once in the static constructor. The Kind,
        /// serialization, merge and notifications all refer to these same instances, and equality
        /// checks such as collection == InputParametersCollectionMetadata rely on that.
        /// </summary>
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly CollectionMetadata InputParametersCollectionMetadata;
        public static readonly PropertyDescriptor<ReferenceWebBlockCustomEvent, ObjectKey> OriginalKeyPropertyDescriptor;
        /// <summary>
        /// Type descriptor that the loader and merge use to create instances and to learn the tag,
        /// display name, properties and child collection of this element.
        /// </summary>
        public sealed class Kind : AbstractCustomEventKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceWebBlockCustomEvent"; }
            }

            public override string DisplayName
            {
                get { return "Event"; }
            }

            /// <summary>
            /// Both factory methods use the key-only constructor, so a new instance has no original
            /// key and an empty parameter sequence until load or merge fills them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceWebBlockCustomEvent(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceWebBlockCustomEvent(key);
            }

            /// <summary>
            /// For example, a parent of any other kind makes this return false even when the base
            /// rules pass, because both sides of the &amp;&amp; must hold.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Only valid under either of the two referenced web block kinds, in addition to
                // the base rules.
                return BaseIsAllowedInKind(parentKind)
                    && (parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance || parentKind == AbstractReferenceWebBlockKind<ServiceStudio.Model.NewRuntime.ReferenceWebBlock.Kind>.Instance);
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.WebBlockEvents; }
            }

            /// <summary>
            /// Yields four pairs in this order: name, description and mandatory flag from the base
            /// event, then the original key. PropertyCollection lists the same three inherited
            /// descriptors.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCustomEvent.NamePropertyDescriptor, AbstractCustomEvent.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCustomEvent.DescriptionPropertyDescriptor, AbstractCustomEvent.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCustomEvent.IsMandatoryPropertyDescriptor, AbstractCustomEvent.IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebBlockCustomEvent.OriginalKeyPropertyDescriptor, ReferenceWebBlockCustomEvent.OriginalKeyPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind declares no runtime properties, so an empty sequence is returned instead
            /// of null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// The only declared child collection is the input parameters, the same single entry
            /// that ChildCollections returns on an instance.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceWebBlockCustomEvent.InputParametersCollectionMetadata;
                }
            }
        }

        #region IBlockEventSignature interface

        /// <summary>
        /// These explicit members forward to the class's own values. The parameter list is filtered
        /// with OfType, so an element that does not implement IInputParameterSignature is left out
        /// instead of causing an exception.
        /// </summary>
        string IBlockEventSignature.Description => Description;
        bool IBlockEventSignature.IsMandatory => IsMandatory;
        string IBlockEventSignature.Name => Name;
        IEnumerable<IInputParameterSignature> IBlockEventSignature.InputParameters => InputParameters.OfType<IInputParameterSignature>();

        #endregion
        /// <summary>
        /// Returns the singleton Kind, so every instance reports the same kind object.
        /// </summary>
        public sealed override AbstractCustomEventKind AbstractCustomEventKind
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return Kind.Instance; }
        }

        #region Properties/Collections

        /// <summary>
        /// Assigning an equal key does nothing and records no undo step. The old value is recorded
        /// before the field changes, so undo can restore it. All of this happens under the write
        /// lock.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    // The update is raised while the write lock is still held and after the field
                    // already holds the new key.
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
            [System.Diagnostics.DebuggerNonUserCode]
            get { return _originalKey; }
            // The public setter always passes PropertyChanged; merge calls SetOriginalKey directly
            // with Merge instead.
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// Events of a referenced block are always read-only; they mirror the referenced block's
        /// signature.
        /// </summary>
        public override bool IsReadOnly
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {

                return true;
            }
        }

        #region Parent

        /// <summary>
        /// Hides the base Parent with a typed view. A null parent stays null, but a parent that
        /// does not implement IParent&lt;ReferenceWebBlockCustomEvent&gt; makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new IParent<ReferenceWebBlockCustomEvent> Parent { get { return (IParent<ReferenceWebBlockCustomEvent>)GetParent(); } }

        #endregion

        #region Visitor Related Methods

        public sealed override void Execute(ParentDependentAction action)
        {
            // Double dispatch: the action receives the typed parent together with this event, so
            // it can pick an overload for this pair of types.
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
        {
            // Each visitor hook calls the overload for this exact type, so visitors can treat
            // these events apart from other custom events.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Static general properties

        /// <summary>
        /// Because the array is cached per instance, it is built with the descriptors the base
        /// reported at the first call.
        /// </summary>
        public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Built once and then reused; the original key descriptor is added after the
                // inherited ones.
                if (properties == null)
                    properties = base.Properties.Concat(OriginalKeyPropertyDescriptor).ToArray();
                return properties;
            }
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Names are compared with ordinal string equality, so only the exact spelling of the
            // original key name matches; any other name goes to the base lookup.
            if (name == OriginalKeyPropertyDescriptor.Name)
                return OriginalKeyPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base validation runs first, so its messages come before the one for a missing
            // original key.
            base.ValidateProperties(addMessage);
            // The original key is mandatory; a missing value produces a verification message.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region Collections related methods

        #region GetCollectionsThatMayHaveChildrenOfType
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Every interface or base type that a reference generic input parameter can be looked
            // up by maps to the single input parameters collection. Any other type falls through
            // to the selector check below.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // This line is reached only for a type not listed above; the method then yields
            // nothing. Because the method is an iterator, neither the type tests nor this check
            // run until the caller enumerates the result.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region GetCollectionsThatMayHaveChildrenOfTypeDirectly
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        public ISSSequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter> InputParameters
        {
            // The getter never wraps or copies the field, so callers get the sequence instance
            // currently held.
            [System.Diagnostics.DebuggerNonUserCode]
            get { return _inputParameters; }
            // Reference equality is used on purpose: only swapping in a different sequence
            // instance is recorded for undo, not changes to its contents.
            private set
            {
                if ((object)_inputParameters != (object)value)
                {
                    Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The cast assumes the merge matched this event with another
            // ReferenceWebBlockCustomEvent; any other foreign type makes it throw
            // InvalidCastException.
            ReferenceWebBlockCustomEvent foreign = (ReferenceWebBlockCustomEvent)Match.ForeignObject;
            // When the merge match says to skip the input parameter collection, the local order is
            // kept as is.
            if (!Match.SkipProperty(CollectionIndex.InputParameters))
            {
                // A null sequence here skips the order merge. A collection update is raised only
                // when MergeOrderWith reports that the order actually changed.
                if (this.InputParameters != null && this.InputParameters.MergeOrderWith(foreign.InputParameters))
                {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
        }




        /// <summary>
        /// Does not call the base, so the instance reports only the input parameter collection as a
        /// child collection.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return InputParametersCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Any other collection index is left to the base class to decide.
            if (collectionIndex == CollectionIndex.InputParameters)
            {
                // The child must be exactly the reference generic input parameter kind and must
                // also accept this event as its parent.
                return childKind == ReferenceGenericInputParameter.Kind.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the field itself, which is the shared empty sequence until load or the first
            // added child replaces it.
            if (collectionIndex == CollectionIndex.InputParameters)
            {
                return _inputParameters;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Only the input parameter index is handled here; every other index falls through to
            // the base below.
            if (collectionIndex == CollectionIndex.InputParameters)
            {
                // Load-time rule: the incoming collection must still be read-only, or, when the
                // feature flag allows writable collections with system objects, this collection
                // index must be one that may contain them. A failed check surfaces as a MustBeTrue
                // failure.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _inputParameters.IsReadOnly.MustBeTrue();
                else
                    (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

 				// On load the collection may already hold system-defined parameters; when empty it
 				// is simply replaced by a sequence sized to the capacity, otherwise those entries
 				// are kept and placed first.
 				if (_inputParameters.IsEmpty<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>())
 				{
 					// The capacity passed in is the number of children about to be loaded, so the
 					// sequence is created at that size.
 					_inputParameters = this.CreateSSSequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>(InputParametersCollectionMetadata, capacity);
 				}
 				else
 				{
 					(_inputParameters.All(x => x.FromSystemStructure)).MustBeTrue();
 					// Entries already present must all come from the system structure. The new
 					// sequence is sized for both, for example 2 existing plus a capacity of 3
 					// gives 5, so the loaded children fit without regrowth.
 					var tmpCollection = _inputParameters;
 					_inputParameters = this.CreateSSSequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>(InputParametersCollectionMetadata, capacity + tmpCollection.Count);
 					_inputParameters.AddAll(tmpCollection);
 				}
                // Returning here keeps the base class from initializing a collection it does not
                // own.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // An empty sequence, including the shared empty one, counts as empty.
            if (collectionIndex == CollectionIndex.InputParameters)
            {
                return InputParameters.IsEmpty<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<ReferenceGenericInputParameter>.AddChild(ReferenceGenericInputParameter child, bool isLazyLoading)
        {
            // The collection swap and the add run inside the scope-cache wrapper so cached name
            // lookups see the new parameter. The change notifications are raised only after the
            // wrapper finishes.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // The field may still hold the shared empty sequence set by the constructors, so
                // it is replaced by a real owned sequence before the first add.
                InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                // Add runs on the sequence just returned by Initialize, so the child goes into the
                // event's own sequence and not into the shared empty one.
                InputParameters.Add(child).AndCheckResult();
            });

            // On add, OnAfterChildAdded runs before the collection update. RemoveChild does the
            // reverse and raises the collection update before OnAfterChildRemoved.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        void IParent<ReferenceGenericInputParameter>.RemoveChild(ReferenceGenericInputParameter child)
        {
            // The index is captured before removal because OnAfterChildRemoved needs the child's
            // former position, which is gone once RemoveAt runs.
            var indexInParent = InputParameters.IndexOf(child).AndCheckResult();
            // Removal always passes false as the lazy-loading flag, while AddChild forwards the
            // caller's value.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                InputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceGenericInputParameter>.OnChildUpdate(ReferenceGenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A child's change is passed upward as an update of this collection. It carries the
            // original metadata and owner, so listeners above can tell which property of which
            // object changed. ignoreChangeTracking is passed through unchanged.
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceGenericInputParameter>.GetChildCollectionMetadata(ReferenceGenericInputParameter child)
        {
            // Every child maps to the single input parameter collection, so the child argument is
            // not inspected.
            return InputParametersCollectionMetadata;
        }

        ISSCollection<ReferenceGenericInputParameter> IParent<ReferenceGenericInputParameter>.GetChildCollection(ReferenceGenericInputParameter child)
        {
            // Returns the current sequence, the same instance as InputParameters.
            return InputParameters;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Only the reference generic input parameter kind maps to a collection here; any other
            // kind is resolved by the base.
            if (kind == ReferenceGenericInputParameter.Kind.Instance)
                return InputParametersCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Constructor

        static ReferenceWebBlockCustomEvent()
        {
            // Assignment order matters: OriginalKeyPropertyMetadata is set before the descriptor,
            // and the descriptor reads the metadata through a lambda, so it always gets the
            // assigned instance.
            _originalKeyGetter = obj => obj._originalKey;
            _originalKeySetter = (obj, val) => obj._originalKey = val;
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            _inputParametersGetter = obj => obj._inputParameters;
            _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
            // Unlike the raw field delegates above, the descriptor's getter and setter go through
            // the public OriginalKey property. A write made through the descriptor is therefore
            // undo-recorded and raises a property update.
            Func<ReferenceWebBlockCustomEvent, ObjectKey> originalKeyPropertyGetter = obj => obj.OriginalKey;
            Action<ReferenceWebBlockCustomEvent, ObjectKey> originalKeyPropertySetter = (obj, val) => obj.OriginalKey = val;
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceWebBlockCustomEvent, ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                originalKeyPropertyGetter,
                originalKeyPropertySetter);
        }

        /// <summary>
        /// Typed overloads for the two referenced block kinds. Each casts to IParent and chains to
        /// the general constructor, so the cast throws InvalidCastException if the block does not
        /// implement IParent&lt;ReferenceWebBlockCustomEvent&gt;.
        /// </summary>
        public ReferenceWebBlockCustomEvent(ReferenceWebBlock parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceWebBlockCustomEvent>)parent, name, originalKey)
          {}

        public ReferenceWebBlockCustomEvent(ServiceStudio.Model.NewRuntime.ReferenceWebBlock parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceWebBlockCustomEvent>)parent, name, originalKey)
          {}

        /// <summary>
        /// The base call dereferences parent, so a null parent throws NullReferenceException before
        /// this body runs. Inside, the key goes through the OriginalKey setter, so it follows the
        /// same undo and notification path as later edits.
        /// </summary>
        public ReferenceWebBlockCustomEvent(ServiceStudio.Model.Interfaces.IParent<ReferenceWebBlockCustomEvent> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
        {
            _inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>();
            EnterWriteLock();
            try
            {
                // Setting the key and OnAfterInit both run under one write lock, so the key is in
                // place before initialization completes.
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Loader and merge instances start with the shared empty sequence. A real sequence is
        /// created lazily on load or on the first added child.
        /// </summary>
        private ReferenceWebBlockCustomEvent(ObjectKey key)
            : base(key)
        {
            _inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>();
        }

        /// <summary>
        /// The read order must match the undo serialization order: base data, then original key,
        /// then parameters. A null parameter list is normalized to the empty sequence so the getter
        /// never returns null.
        /// </summary>
        public ReferenceWebBlockCustomEvent(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        {
            // Assigned before any read, so the field already holds a sequence while the reader
            // runs.
            _inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>();
            reader.Read(out _originalKey);
            reader.Read(out _inputParameters);
            if (_inputParameters == null) _inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>();
        }

        #endregion

        #region Serializer
        /// <summary>
        /// Each field is written only when the writer asks for it; the undo-reading constructor
        /// reads the same fields in this same order.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Written after the base data and in the order the undo constructor reads it: original
            // key, then input parameters.
            if  (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(this._originalKey);
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                writer.Write(this.InputParameters);
        }

        #region Serializer load

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            // Base critical attributes are loaded first, then the key is read straight into the
            // field, bypassing SetOriginalKey.
            base.LoadCriticalPropertyAttributes(loader);
            // The original key is read with the critical attributes, so it is available before the
            // rest of the object loads.
            this._originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        #endregion

        #region Serializer save

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Counterpart of LoadCriticalPropertyAttributes: the key saved here as an attribute
            // under its metadata is read back there with the same metadata.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, this._originalKey, true);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Input parameters load after the base class's children. SaveChildren below writes
            // them in the same base-first order.
            if (loader.ShouldLoad(InputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.InputParameters);}

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // The current count is passed together with the sequence, so the saver gets the item
            // count up front.
            if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                saver.SaveChildren<ReferenceGenericInputParameter>(this, InputParametersCollectionMetadata,
                (InputParameters),
                InputParameters.Count);}
        #endregion
        #endregion

        #region IActionInterface

        #region IArgumentParametersProvider<IInputParameter> Members

        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            // Cast, unlike the OfType filter in the signature view, throws during enumeration if
            // an element does not implement IInputParameter.
            get { return InputParameters.Cast<IInputParameter>(); }
        }

        #endregion

        #region IInputParametersProvider implementation

        /// <summary>
        /// Because IsReadOnly is always true, this property always returns false here.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                if (!IsReadOnly)
                {
                    return this.AbstractObjectKind.AllowImportOf(this, global::ServiceStudio.Model.Variables.AbstractGenericInputParameterKind<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter.Kind>.Instance, tagName => null);
                }
                return false;
            }
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            // The same kind instance is checked in MayAddNewParameter, so both members describe
            // one parameter kind.
            get { return global::ServiceStudio.Model.Variables.AbstractGenericInputParameterKind<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// Always throws: parameters of a referenced block event cannot be added here.
        /// </summary>
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        #endregion IInputParametersProvider

        #endregion

        #region AbstractElement overriden methods

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Reordering the input parameters changes their positions, so every parsed expression
            // that refers to this event is unbound and must rebind.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                // Apply runs Rebind(null) on each referring expression, so every one of them has
                // to bind again.
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Base merged properties raise their events first, then the original key does if it
            // was set.
            base.CallEventsForMergedProperties(wasSet);
            // Property events are raised only for properties the merge actually set.
            if(wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // As in MergeSequencesOrder, the cast requires the foreign match to be a
            // ReferenceWebBlockCustomEvent.
            ReferenceWebBlockCustomEvent foreign = (ReferenceWebBlockCustomEvent)Match.ForeignObject;
            // A skipped property is recorded so the caller can tell it was not taken from the
            // foreign object. Otherwise the foreign key is applied with Merge as the reason, so it
            // goes through the same change tracking as an edit.
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
                SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new scope entry on each call, bound to the given parent scope and context
            // object.
            return new ReferenceWebBlockCustomEventScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Uses the nested cache below, which adds the input parameters to the base event's
            // entries.
            return new ReferenceWebBlockCustomEventScopeCache(this);
        }

        /// <summary>
        /// Scope cache for one event. It adds the base entries first, then each input parameter in
        /// sequence order, so name lookup in the event's scope can find the parameters.
        /// </summary>
        private class ReferenceWebBlockCustomEventScopeCache : AbstractCustomEventScopeCache
        {
            private new ReferenceWebBlockCustomEvent Owner
            {
                get { return (ReferenceWebBlockCustomEvent)owner; }
            }

            public ReferenceWebBlockCustomEventScopeCache(ReferenceWebBlockCustomEvent owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
                // Input parameters become scope entries unless the cache excludes that collection.
                if (!AvoidEntry(InputParametersCollectionMetadata))
                    Owner.InputParameters.Apply(obj => Add(obj));
            }
        }

        /// <summary>
        /// Scope entry for one event. It adds no behaviour of its own beyond a typed Owner over the
        /// base entry's owner object.
        /// </summary>
        private class ReferenceWebBlockCustomEventScopeEntry : AbstractCustomEventScopeEntry
        {
            private new ReferenceWebBlockCustomEvent Owner
            {
                get { return (ReferenceWebBlockCustomEvent)OwnerObject; }
            }

            public ReferenceWebBlockCustomEventScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebBlockCustomEvent owner) : base(parent, context, owner) { }
        }
        #endregion

        #region Specific PropertyCollection
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built without a lock here. PropertyCollection reads it while it holds the type
                // lock, which covers the first build on that path.
                if (specificProperties == null)
                {
                    // The wrapper descriptor lets the input parameter collection appear among the
                    // properties, next to the original key.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ReferenceWebBlockCustomEvent.OriginalKeyPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                        };
                }
                return specificProperties;
            }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type because the cached lists are shared by all instances. This way
                // concurrent first calls build the list only once.
                lock (typeof(ReferenceWebBlockCustomEvent))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            AbstractCustomEvent.NamePropertyDescriptor,
                            AbstractCustomEvent.DescriptionPropertyDescriptor,
                            AbstractCustomEvent.IsMandatoryPropertyDescriptor,
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // Inherited descriptors come first, then the specific ones; the final
                        // order is left to CustomizePropertiesOrder.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            // Base invalidation runs first; the handler filter then compares by reference, so
            // handlers bound to other events stay cached.
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            // Only handlers bound to this exact event get their verification cache invalidated
            // when the interface hash changes.
            this.ReferersOfType<CustomEventHandler>().Where(e => e.Event == this).Apply(o => o.InvalidateSelfVerifyCache());
        }

        protected override CollectionMetadata InputCollectionMetadata
        {
            // The base class gets the input collection through this property, which returns the
            // same single metadata instance.
            get { return InputParametersCollectionMetadata; }
        }

        IEnumerable<AbstractInputParameter> IAction.InputParameters
        {
            // Returns the same sequence typed as AbstractInputParameter through IEnumerable
            // covariance.
            get { return InputParameters; }
        }

        protected override Icon InnerGetIcon()
        {
            // Client-side events use a separate icon.
            return IsInsideClientSide ? "ServiceStudio.Framework/Images/WebBlockEventClient.ico".ToIcon() : "ServiceStudio.Framework/Images/WebBlockEvent.ico".ToIcon();
        }
    }
}
