/*
 * Models a callback that binds an ExecuteScriptAction node to a target script action and carries
 * the Arguments and Metadata children for that call. SetScriptAction keeps the target, its referer
 * links and a by-name PreviousValue consistent: when the target is lost the name is kept, and when
 * a target is set the name is cleared. The name is registered with the owning eSpace so that
 * Rebind, merge and import/merge refresh can later resolve it back to a real target. Every tracked
 * change first goes through Operations.CreateChangeField and then raises OnPropertyUpdate or
 * OnCollectionUpdate. Binary, undo, XML and merge paths fill the same four fields, and InnerVerify
 * checks the target's first input and output parameter types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed class ScriptActionCallback : AbstractObject, IIntermediateObjectWithCommands, IObjectWithPropertiesReferedByName,
        IParent<Argument>, IParent<AbstractMetadata>, IArgumentParametersConsumer<IInputParameter>, IInputParametersConsumer, IIntermediateObject
    {
        #region Fields

        /// <summary>
        /// Target being called back; the public setter routes through SetScriptAction, while
        /// loading, the undo constructor and CleanupReferences write the field directly.
        /// </summary>
        private IExecuteScriptActionTarget _scriptAction;
        /// <summary>
        /// Name-based record of a target that could not be bound; it is non-null only while
        /// _scriptAction is null, or until a refresh or rebind resolves it.
        /// </summary>
        private PreviousValue _previousScriptActionValue;
        /// <summary>
        /// Both child collections start as shared empty instances and are only replaced by real
        /// collections when the first child is added or a load initializes them.
        /// </summary>
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Lazily built caches shared by every instance of this class; they are filled on first
        /// access of Properties, SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Raw field accessors handed to Operations.CreateChangeField, so a change can be read and
        /// written straight on the backing field without the setter logic running again.
        /// </summary>
        private static readonly Func<ScriptActionCallback, IExecuteScriptActionTarget> _scriptActionGetter =
            (ScriptActionCallback obj) => obj._scriptAction;
        private static readonly Action<ScriptActionCallback, IExecuteScriptActionTarget> _scriptActionSetter =
            (ScriptActionCallback obj, IExecuteScriptActionTarget val) => obj._scriptAction = val;
        private static readonly Func<ScriptActionCallback, PreviousValue> _previousScriptActionValueGetter =
            (ScriptActionCallback obj) => obj._previousScriptActionValue;
        private static readonly Action<ScriptActionCallback, PreviousValue> _previousScriptActionValueSetter =
            (ScriptActionCallback obj, PreviousValue val) => obj._previousScriptActionValue = val;

        /// <summary>
        /// The arguments are positional PropertyMetadata settings; the final function gives the
        /// same user script action flow kind for any object passed to it.
        /// </summary>
        public static readonly PropertyMetadata ScriptActionPropertyMetadata = new PropertyMetadata("ScriptAction", null, false, string.Empty,
            true, true, true, true, false, false, false, false, false, false, false, false, false, false,
            (AbstractObject obj) => ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance);

        /// <summary>
        /// Metadata for the stored previous name; it has no kind function, and it is checked
        /// separately from the ScriptAction metadata in Serialize, save and merge.
        /// </summary>
        public static readonly PropertyMetadata PreviousScriptActionValuePropertyMetadata = new PropertyMetadata("PreviousScriptActionValue", "", false, string.Empty,
            true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        private static readonly Func<ScriptActionCallback, ISSCollection<Argument>> _argumentsGetter =
            (ScriptActionCallback obj) => obj._arguments;
        private static readonly Action<ScriptActionCallback, ISSCollection<Argument>> _argumentsSetter =
            (ScriptActionCallback obj, ISSCollection<Argument> val) => obj._arguments = val;
        private static readonly Func<ScriptActionCallback, ISSSequence<AbstractMetadata>> _metadataGetter =
            (ScriptActionCallback obj) => obj._metadata;
        private static readonly Action<ScriptActionCallback, ISSSequence<AbstractMetadata>> _metadataSetter =
            (ScriptActionCallback obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

        /// <summary>
        /// Arguments accept only Argument.Kind children, while the Metadata sequence is keyed by
        /// AbstractMetadataKind; AcceptsKindInCollection and GetChildCollectionMetadataForKind rely
        /// on these kinds.
        /// </summary>
        public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, null,
            false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind),
            false, false, false, false, false, false, false, false, false, false);

        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null,
            false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind),
            false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Descriptor for the ScriptAction reference; it receives both the target accessors and the
        /// previous-value accessors so it can validate, coerce and resolve the target from a stored
        /// name.
        /// </summary>
        public static readonly ExecuteScriptActionTargetPropertyDescriptor<ScriptActionCallback> ScriptActionPropertyDescriptor =
            new ExecuteScriptActionTargetPropertyDescriptor<ScriptActionCallback>(
                new PropertyDescriptorInfo(PropertyType.ExecuteScriptActionTarget, "ScriptAction", "Script Action", "ServiceStudio.Framework/Images/Action.ico", null,
                    false, false, false, true, true, false, false, (IObject obj) => null, null),
                (ScriptActionCallback o) => ScriptActionPropertyMetadata,
                (ScriptActionCallback obj) => obj.ScriptAction,
                (ScriptActionCallback obj, IExecuteScriptActionTarget val) => obj.ScriptAction = val,
                (ScriptActionCallback obj) => obj.PreviousScriptActionValue,
                (ScriptActionCallback obj, PreviousValue val) => obj.PreviousScriptActionValue = val);

        /// <summary>
        /// Descriptor for the stored previous name, tied to ScriptActionPropertyDescriptor as the
        /// property whose unresolved value it holds.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ScriptActionCallback> PreviousScriptActionValuePropertyDescriptor =
            new PreviousValuePropertyDescriptor<ScriptActionCallback>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousScriptActionValue", "PreviousScriptActionValue", null, null,
                    true, false, false, false, false, false, false, (IObject obj) => null, null),
                (ScriptActionCallback o) => PreviousScriptActionValuePropertyMetadata,
                (ScriptActionCallback obj) => obj.PreviousScriptActionValue,
                ScriptActionPropertyDescriptor);

        #endregion

        #region Accessors

        /// <summary>
        /// The class kind and the intermediate-object kind are the same singleton, so both views
        /// share tag name, grouping and allowed parents.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return ScriptActionCallback.Kind.Instance; }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get { return ScriptActionCallback.Kind.Instance; }
        }


        /// <summary>
        /// Central write path for the target; the reason decides whether clearing the target keeps
        /// the old target's name as a PreviousValue.
        /// </summary>
        private void SetScriptAction(IExecuteScriptActionTarget value, SetReason reason)
        {
            // This is a reference comparison; assigning the current value records no change, moves
            // no referers and raises no update.
            if(_scriptAction != value)
            {
                EnterWriteLock();
                try
                {
                    // Kept so the old target can drop this object as a referer and, on
                    // ReferenceReplaced, supply its name.
                    IExecuteScriptActionTarget previousValue = _scriptAction;

                    // The change is recorded before the field is overwritten, so the stored change
                    // can bring back the old value.
                    Operations.CreateChangeField(this, _scriptActionGetter, _scriptActionSetter, ScriptActionPropertyDescriptor.PropertyCSharpType);

                    _scriptAction = value;
                    // The new target gains this referer before the old one loses it, so the
                    // referer sets match _scriptAction once the block ends.
                    if(_scriptAction != null)
                        _scriptAction.AsAbstractObject.AddReferer(this);

                    if(previousValue != null)
                        previousValue.AsAbstractObject.RemoveReferer(this);

                    // A null value keeps the old name only when a reference replacement cleared it
                    // on a live object; for example, ReplaceReferences with a non-target newObject
                    // records the old target's name, while a user clearing the property through
                    // PropertyChanged leaves no name. A non-null value always drops any stored
                    // name.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName referedByNameObj = previousValue;
                            PreviousScriptActionValue = new PreviousValue(this, referedByNameObj);
                        }
                    }
                    else
                        PreviousScriptActionValue = null;

                    // Raised after both the target and the previous value are updated, so
                    // listeners never see a target and a stale name together.
                    OnPropertyUpdate(ScriptActionPropertyMetadata);
                }
                finally
                {
                    // The write lock is released even if change recording or referer updates
                    // throw.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Write path for the stored name; it keeps the eSpace's named-reference registry in step
        /// with the field.
        /// </summary>
        private void SetPreviousScriptActionValue(PreviousValue value, SetReason reason)
        {
            if(_previousScriptActionValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old name is unregistered first, so the registry never holds two names
                    // for this object at the same moment.
                    if(_previousScriptActionValue != null)
                        OwnerESpace.UnregisterNamedReference(
                            this, _previousScriptActionValue);

                    Operations.CreateChangeField(this, _previousScriptActionValueGetter, _previousScriptActionValueSetter, PreviousScriptActionValuePropertyDescriptor.PropertyCSharpType);

                    _previousScriptActionValue = value;
                    // Only a non-null name is registered; a null value simply ends the
                    // registration made for the old name.
                    if(_previousScriptActionValue != null)
                        OwnerESpace.RegisterNamedReference(
                            this, _previousScriptActionValue);

                    OnPropertyUpdate(PreviousScriptActionValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #region Properties

        /// <summary>
        /// Public writes use PropertyChanged, so clearing the target from outside drops the binding
        /// without keeping a previous name.
        /// </summary>
        public IExecuteScriptActionTarget ScriptAction
        {
            get
            {
                return _scriptAction;
            }
            set
            {
                SetScriptAction(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The setter is private because the stored name is managed only by SetScriptAction,
        /// Rebind, merge and refresh logic in this class.
        /// </summary>
        public PreviousValue PreviousScriptActionValue
        {
            get
            {
                return _previousScriptActionValue;
            }
            private set
            {
                SetPreviousScriptActionValue(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        /// <summary>
        /// Hidden from users and flagged as a meta object; it exists to hold the callback binding
        /// of its parent node.
        /// </summary>
        public override bool IsUserVisible
        {
            get { return false; }
        }

        public override bool IsMetaObject
        {
            get { return true; }
        }

        #region Parent

        /// <summary>
        /// Casts the generic parent; Kind.IsAllowedInKind only admits ExecuteScriptAction parents,
        /// so any other parent would fail this cast.
        /// </summary>
        public new ScriptNodes.ExecuteScriptAction Parent
        {
            get { return (ScriptNodes.ExecuteScriptAction)GetParent(); }
        }

        #endregion

        #endregion

        #region Visitors

        /// <summary>
        /// Double dispatch; each visitor call passes this object with its concrete type, so
        /// overloads for ScriptActionCallback are chosen.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<ScriptActionCallback>(Parent, this);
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

        #region Property Descriptors

        /// <summary>
        /// Built once from the base descriptors plus the two descriptors of this class, then shared
        /// across instances; later calls return the cached array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = CollectionsExtensions.Concat(base.Properties,
                        new PropertyDescriptor[] { ScriptActionPropertyDescriptor, PreviousScriptActionValuePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Matches names exactly against the two local descriptors before asking the base class;
        /// unknown names go to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ScriptActionPropertyDescriptor.Name)
                return ScriptActionPropertyDescriptor;
            if (name == PreviousScriptActionValuePropertyDescriptor.Name)
                return PreviousScriptActionValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds a message when the mandatory ScriptAction is not set, after the base class adds its
        /// own messages.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            ScriptActionPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Children

        /// <summary>
        /// Answers which child collections can contain objects of the given type at any depth;
        /// IIntermediateObject maps to both collections, the other listed types map only to
        /// Arguments.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            // Types with no match yield no collections; the type is only passed to the base check.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same mapping as the indirect query, because neither collection here holds objects that
        /// can contain further collections of these types.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter records a change field only when the collection instance itself is
        /// replaced, as happens when an empty collection is first initialized.
        /// </summary>
        public ISSCollection<Argument> Arguments
        {
            get
            {
                return _arguments;
            }
            private set
            {
                if (_arguments != value)
                {
                    Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                    _arguments = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// After the base merge, reorders the local Metadata sequence to match the matched foreign
        /// object, unless the merge skips that collection.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            ScriptActionCallback foreignSelf = (ScriptActionCallback)Match.ForeignObject;
            if (!Match.SkipProperty(MetadataCollectionMetadata.Index) && Metadata != null &&
                SSCollectionsExtensions.MergeOrderWith(Metadata, foreignSelf.Metadata))
            {
                // Raised only when MergeOrderWith reports that the order actually changed, and
                // reported as a moved child rather than as additions or deletions.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// TextResourcesCollectionMetadata comes from the base class; the order of these three
        /// collections is the order in which callers walk the children.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Argument slots accept exactly Argument.Kind, while Metadata accepts any
        /// AbstractMetadataKind; both still require the kind's own IsAllowedIn check to pass.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == ArgumentsCollectionMetadata.Index)
                return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
            if (collectionIndex == MetadataCollectionMetadata.Index)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The skipUnloadedObjects flag is ignored for the two local collections, which are
        /// returned as they are.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == ArgumentsCollectionMetadata.Index)
                return _arguments;
            if (collectionIndex == MetadataCollectionMetadata.Index)
                return _metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares a collection before its children are loaded; before that, the current
        /// collection must be read-only or allowed to hold system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == ArgumentsCollectionMetadata.Index)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_arguments.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                // An empty collection is just replaced by one sized for the loaded children.
                if (Collections.IsEmpty<Argument>(_arguments))
                {
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                    return;
                }

                // A non-empty collection must hold only system-structure children, which are
                // carried into a larger collection; for example, two system arguments and a load
                // capacity of 3 give a new collection of capacity 5 that starts with those two.
                DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                ISSCollection<Argument> systemArguments = _arguments;
                _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + systemArguments.Count);
                ((C5.IExtensible<Argument>)_arguments).AddAll(systemArguments);
            }
            else if (collectionIndex == MetadataCollectionMetadata.Index)
            {
                // Same procedure as for Arguments, applied to the ordered Metadata sequence.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }

                DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                ISSSequence<AbstractMetadata> systemMetadata = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// Emptiness is checked through the public properties, so the shared empty instance and an
        /// initialized but empty collection give the same answer.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == ArgumentsCollectionMetadata.Index)
                return Collections.IsEmpty<Argument>(Arguments);
            if (collectionIndex == MetadataCollectionMetadata.Index)
                return Collections.IsEmpty<AbstractMetadata>(Metadata);
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Collections.Initialize replaces the empty placeholder with a real collection when
        /// needed, and the add runs inside DoModelChangeAffectingScopeCaches so cached scopes see
        /// the change.
        /// </summary>
        void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Arguments = Collections.Initialize<Argument>(Arguments, this, ArgumentsCollectionMetadata, null);
                // AndCheckResult checks the Add result, so adding a child the collection rejects
                // is caught.
                DebugExtensions.AndCheckResult(((C5.ICollection<Argument>)Arguments).Add(child));
            });
            // Child hooks run first, then the collection update is raised with ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Arguments are an unordered collection, so no position is looked up and -1 is passed as
        /// the index to OnAfterChildRemoved.
        /// </summary>
        void IParent<Argument>.RemoveChild(Argument child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.AndCheckResult(((C5.ICollection<Argument>)Arguments).Remove(child));
            });
            // Unlike AddChild, the collection update is raised before the child hook here.
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change is passed up as a ChildUpdated update of this collection, carrying the
        /// original change metadata and owner.
        /// </summary>
        void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
        {
            return ArgumentsCollectionMetadata;
        }

        ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
        {
            return Arguments;
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The index is found before removal because Metadata is ordered and the removal hook needs
        /// the child's former position; AndCheckResult checks that the child was found.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        #endregion

        #region Copy and Paste

        /// <summary>
        /// Used by copy and paste to pick the target collection: Argument kinds go to Arguments,
        /// any metadata kind to Metadata, and everything else to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == Argument.Kind.Instance)
                return ArgumentsCollectionMetadata;
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new ScriptActionCallback
        /// </summary>
        public ScriptActionCallback(ScriptNodes.ExecuteScriptAction parent) : base(parent)
        {
            // All constructors start from the shared empty collections so collection reads never
            // see null.
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Create a new ScriptActionCallback
        /// </summary>
        private ScriptActionCallback(ObjectKey key) : base(key)
        {
            // Key-only constructor used by Kind when loading or merging; it sets no target or
            // name, which are filled in afterwards.
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Create a ScriptActionCallback from scratch
        /// </summary>
        /// <param name="reader">The deserializer to use</param>
        public ScriptActionCallback(IUndoDeserializer reader) : base(reader)
        {
            // Reads the fields in exactly the order Serialize writes them: target, previous name,
            // Arguments, Metadata.
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _scriptAction);
            reader.Read(out _previousScriptActionValue);
            reader.Read(out _arguments);
            // A null collection read back from the stream is replaced by the empty placeholder to
            // keep the non-null rule.
            if (_arguments == null)
                _arguments = Collections.EmptyCollection<Argument>();
            reader.Read(out _metadata);
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serializes a class
        /// </summary>
        /// <param name="writer">The serializer to use</param>
        public override void Serialize(IBinarySerializer writer)
        {
            // The field order here must stay the same as the read order in the IUndoDeserializer
            // constructor.
            base.Serialize(writer);
            if(writer.ShouldSerialize(ScriptActionPropertyMetadata))
                writer.Write(_scriptAction);
            if(writer.ShouldSerialize(PreviousScriptActionValuePropertyMetadata))
                writer.Write(_previousScriptActionValue);
            if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) writer.Write(Arguments);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }


        #region Load & Save

        /// <summary>
        /// Writes the fields directly, so loading records no change, adds no referer and registers
        /// no named reference.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _scriptAction = loader.LoadReference<IExecuteScriptActionTarget>(this, ScriptActionPropertyMetadata);
            _previousScriptActionValue = loader.GetPreviousValue(PreviousScriptActionValuePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The reference is saved together with the previous-value metadata, and a null target
            // is passed when nothing is bound.
            if (saver.ShouldSave(this, ScriptActionPropertyMetadata))
                saver.SaveReference(this, ScriptActionPropertyMetadata, PreviousScriptActionValuePropertyMetadata, _scriptAction == null ? null : _scriptAction.AsAbstractObject);
            // The previous name is written as an attribute only when no target is bound, so a
            // bound reference is never saved with a stale name.
            if (saver.ShouldSave(this, PreviousScriptActionValuePropertyMetadata) && _previousScriptActionValue != null && _scriptAction == null)
                saver.AddAttribute(PreviousScriptActionValuePropertyMetadata, _previousScriptActionValue);

        }

        /// <summary>
        /// Loads each child collection only when the loader asks for it, with Arguments first and
        /// then Metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(ArgumentsCollectionMetadata)) loader.LoadChildren(this, ArgumentsCollectionMetadata.Index);
            if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, MetadataCollectionMetadata.Index);

        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Arguments are written sorted by Key, so the saved order does not depend on the
            // collection's own order; Metadata keeps its sequence order.
            if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);

        }
        #endregion
        #endregion

        #region Renaming support

        /// <summary>
        /// When the current target is replaced, a newObject that is not an
        /// IExecuteScriptActionTarget becomes null, so SetScriptAction keeps the old target's name
        /// as a PreviousValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if(_scriptAction != null && previousObject == _scriptAction.AsAbstractObject)
            {
                var newValue = newObject as IExecuteScriptActionTarget;
                SetScriptAction(newValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the field directly, with no referer update, change record or previous name, and
        /// only while change tracking is off, as the assertion checks.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_scriptAction != null && previousObject == _scriptAction.AsAbstractObject)
                _scriptAction = null;
        }


        /// <summary>
        /// Adds the bound target to the base referred objects; an unbound previous name adds
        /// nothing.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject item in base.ReferedObjects)
                    yield return item;
                if (_scriptAction != null)
                    yield return _scriptAction.AsAbstractObject;
            }
        }

        #region IArgumentsConsumer implementation

        /// <summary>
        /// There is no state to keep across argument synchronization, so null is returned and the
        /// after hook ignores it.
        /// </summary>
        object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
        {
            return null;
        }

        void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
        {
        }

        /// <summary>
        /// Exposes the Arguments as consumer arguments through a cast; all of them must implement
        /// IArgument of IInputParameter.
        /// </summary>
        IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
        {
            get
            {
                return Arguments.Cast<IArgument<IInputParameter>>();
            }
        }

        /// <summary>
        /// The bound target supplies the parameters that the arguments are synchronized against;
        /// when it is null there is no provider.
        /// </summary>
        IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
        {
            get
            {
                return ScriptAction;
            }
        }

        PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
        {
            get
            {
                return ScriptActionPropertyDescriptor;
            }
        }

        PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
        {
            get
            {
                return PreviousScriptActionValue;
            }
        }

        /// <summary>
        /// New arguments are created with this object as their parent.
        /// </summary>
        IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
        {
            return new Argument(this);
        }
        #endregion

        IInputParametersProvider IInputParametersConsumer.ParametersProvider
        {
            get { return ScriptAction; }
        }

        /// <summary>
        /// Tries to bind an unresolved name to a renamed object. Example: with stored name "Check"
        /// and a renamed action now called "check", it binds only if the object is a script action
        /// target, its name used in this reference matches the stored one, and both validity checks
        /// pass. A name that doesn't match leaves the result true with nothing changed.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool result = true;
            string refName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string renamedName = renamedObj.AsAbstractObject.Name;

            //Check if the name serializes for a previous value name
            if (PreviousScriptActionValue != null &&
                renamedName.EqualsIgnoreCase(PreviousScriptActionValue.PreviousName))
            {
                var newObject = renamedObj as IExecuteScriptActionTarget;

                if (newObject == null)
                {
                    result = false;
                }
                else if (refName.EqualsIgnoreCase(PreviousScriptActionValue.PreviousNameUsedInReference) &&
                ScriptActionPropertyDescriptor.IsValid(this, renamedObj) &&
                    IsValidValueForPropertyRebind(ScriptActionPropertyDescriptor, renamedObj))
                {
                    // Setting a non-null target already clears the stored name inside
                    // SetScriptAction, so the next line finds it null and does nothing.
                    ScriptAction = newObject;
                    PreviousScriptActionValue = null;
                }
                else
                {
                    result = false;
                }

            }
            return result;
        }

        /// <summary>
        /// Yields at most one name, the stored previous name, while the target is unresolved.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousScriptActionValue != null)
                    yield return PreviousScriptActionValue.PreviousName;

            }
        }

        /// <summary>
        /// After a merge, raises an update only for the properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ScriptActionPropertyMetadata))
                OnPropertyUpdate(ScriptActionPropertyMetadata);
            if (wasSet(PreviousScriptActionValuePropertyMetadata))
                OnPropertyUpdate(PreviousScriptActionValuePropertyMetadata);
        }

        /// <summary>
        /// Merges the stored name first and the target second, so the target step can override the
        /// name that was just merged.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            ScriptActionCallback foreignSelf = (ScriptActionCallback)Match.ForeignObject;
            if (Match.SkipProperty(PreviousScriptActionValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousScriptActionValuePropertyMetadata);
            }
            else
            {
                // Merge reason is used so the foreign name is taken as it is, with registry
                // updates handled by SetPreviousScriptActionValue.
                SetPreviousScriptActionValue(foreignSelf.PreviousScriptActionValue, SetReason.Merge);
            }

            if (Match.SkipProperty(ScriptActionPropertyMetadata))
            {
                skippedProperties.Add(ScriptActionPropertyMetadata);
            }
            else
            {
                // The foreign target is mapped to its local counterpart through the match tree; a
                // foreign null stays null.
                IExecuteScriptActionTarget foreignScriptAction = foreignSelf.ScriptAction;
                IExecuteScriptActionTarget localScriptAction = foreignScriptAction == null ? null :
                    (IExecuteScriptActionTarget)MatchTree.ForeignToLocal(foreignScriptAction.AsAbstractObject);

                // A local match that is a zombie is treated as unmatched.
                if (localScriptAction != null && localScriptAction.AsAbstractObject.IsZombie)
                {
                    localScriptAction = null;
                }

                // A foreign target with no usable local match is kept by name, so a later refresh
                // or rebind can still resolve it.
                if (localScriptAction == null && foreignScriptAction != null)
                {
                    IReferedByName referedByNameObj = foreignScriptAction;
                    PreviousScriptActionValue = new PreviousValue(this,
                    referedByNameObj);
                }
                // With Merge reason a null target leaves the name just stored in place, while a
                // non-null target clears it.
                SetScriptAction(localScriptAction, SetReason.Merge);
            }
        }


        #endregion

        #region Scope

        /// <summary>
        /// Scope entries and the top-level scope cache use the private classes below, which add
        /// nothing beyond the base behavior.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ScriptActionCallbackScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ScriptActionCallbackScopeCache(this);
        }
        #endregion

        #region Refresh State
        /// <summary>
        /// After the base refresh, synchronizes arguments when the target changed, and after import
        /// or merge tries to turn a stored name back into a target.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // Arguments are reconciled with the new target's input parameters whenever the refresh
            // reports that ScriptAction was set.
            if (wasSet(ScriptActionPropertyMetadata))
                ArgumentUtils.SynchronizeArguments<IInputParameter>(this);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Zombies and objects with no stored name are skipped.
                if (PreviousScriptActionValue != null && !IsZombie)
                {
                    if (ScriptAction != null)
                    {
                        //if the imported/merged action adds no ambiguity we can use it
                        if (ScriptActionPropertyDescriptor.IsValid(this, ScriptAction))
                        {
                            PreviousScriptActionValue = null;
                        }
                        else
                        {
                            //the imported action is ambiguous, let's try to use a previous value
                            ScriptAction = ScriptActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousScriptActionValue);
                            // When lookup fails the name is registered again, so a later Rebind
                            // can still resolve it; when it succeeds the name is dropped.
                            if(ScriptAction == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousScriptActionValue);
                            else
                                PreviousScriptActionValue = null;
                        }
                    }
                    else
                    {
                        //there was no action in the referenced object, let's try to use a previous value
                        ScriptAction = ScriptActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousScriptActionValue);
                        // With no target at all, the same lookup-or-register rule applies to the
                        // stored name.
                        if (ScriptAction == null)
                            OwnerESpace.RegisterNamedReference(this, PreviousScriptActionValue);
                        else
                            PreviousScriptActionValue = null;
                    }
                }
            }

            // Runs on import or merge after the resolution above, letting the descriptor coerce
            // the target while keeping the previous value.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                //Set script action Coercion if there is no PreviousValue
                ScriptActionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

         #region Properties

        /// <summary>
        /// Lists the ScriptAction descriptor and wrappers for the two child collections; it is
        /// built once and shared.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if(specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                                             {
                                                 ScriptActionPropertyDescriptor,
                                                 new ChildrenWrapperPropertyDescriptor(ArgumentsCollectionMetadata.Index, "Arguments"),
                                                 new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.Index, "Metadata"),
                                             };

                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built under a lock on the type. Because inheritedProperties is only ever set to an empty
        /// list here, the combined list holds the specific descriptors reordered by
        /// CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock(typeof(ScriptActionCallback))
                {
                    //if the list of inherited properties is empty the list of propereties wasn't initialized
                    //and we need to initialize it before initializing the list of declared properties
                    //this avoids duplicate proeprty names
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if(propertyCollection == null)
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

        /// <summary>
        /// Besides the base usages, reports the ElementsMetadata feature when any metadata child's
        /// kind is not tied to that feature, including kinds that have no feature at all.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            //When handling the new metadata kind aren't realted to a model feature
            //and cannot be ignored by the above module feature level check
            //they must be manually checked and used here.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);

        }

        #endregion

        #region IIntermediateObject implementation

        /// <summary>
        /// This object always contributes properties, whatever the forceShowHiddenProperties flag
        /// says.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        #endregion

        #region Verify

        /// <summary>
        /// Checks the bound target's signature: its first input must fit the element type required
        /// by the parent call, and its first output must be Boolean; an unbound target adds no
        /// messages here.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (ScriptAction != null)
            {
                // A target with no inputs is reported once, and the type check is skipped.
                if (ScriptAction.InputParameters.IsEmpty())
                {
                    addMessage(new VerifyMessage(this, ScriptActionPropertyDescriptor, VerifyMessageId.CallbackMissingInput, ScriptAction.AsAbstractObject.DisplayName));
                }
                else
                {
                    var requiredInputParameterType = GetRequiredTypeForFirstInputParameter();
                    // A null requirement means the element type could not be found, so the input
                    // type check is skipped.
                    if ((requiredInputParameterType != null) && (!requiredInputParameterType.Matches(new ExpressionTypeReference(ScriptAction.InputParameters.First().VariableType))))
                    {
                        addMessage(new VerifyMessage(this, ScriptActionPropertyDescriptor, VerifyMessageId.CallbackWrongInputType,
                            new string[] { ScriptAction.AsAbstractObject.DisplayName, requiredInputParameterType.GetDisplayName() }));
                    }
                }

                // Outputs are checked on their own, so one target can get both an input and an
                // output message.
                if (ScriptAction.OutputParameters.IsEmpty())
                {
                    addMessage(new VerifyMessage(this, ScriptActionPropertyDescriptor, VerifyMessageId.CallbackMissingOutput, ScriptAction.AsAbstractObject.DisplayName));
                }
                else
                {
                    // The callback's first output must match the eSpace's Boolean type.
                    var requiredOutputType = new RequiredTypes(BasicTypes.GetBooleanType(OwnerESpace));
                    if (!requiredOutputType.Matches(new ExpressionTypeReference(ScriptAction.OutputParameters.First().VariableType)))
                    {
                        addMessage(new VerifyMessage(this, ScriptActionPropertyDescriptor, VerifyMessageId.CallbackWrongOutputType, ScriptAction.AsAbstractObject.DisplayName));
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first input parameter of the parent's target, which must be a generic record
        /// list, and specializes it from the parent's arguments through ScopeUtils. The element
        /// type of the result is what the callback's first input must accept; null is returned when
        /// it is unknown.
        /// </summary>
        public RequiredTypes GetRequiredTypeForFirstInputParameter()
        {
            GenericTypes.RecordListGenericType requiredInputParameterGenericType = (GenericTypes.RecordListGenericType)Parent.ScriptAction.InputParameters.First().VariableType;
            IRecordListType specialization = (IRecordListType)ScopeUtils.GetOutputTypeBasedOnArgumentTypes(null, Parent, requiredInputParameterGenericType);

            //if the record list type doesnt give us a type of record, we abort this validation
            if (specialization.ElementType == null)
            {
                return null;
            }

            AbstractType requiredBaseType = specialization.ElementType;

            return new RequiredTypes(requiredBaseType);
        }

        #endregion

        #region Kind

        /// <summary>
        /// Singleton kind that creates instances, names the XML tag and allows only
        /// ExecuteScriptAction parents.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<ScriptActionCallback.Kind>, IIntermediateObjectKind
        {
            /// <summary>
            /// The icon is loaded once per process and shared by every request for it.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

            #region Accessors

            public override string TagName
            {
                get { return "ScriptActionCallback"; }
            }

            public override string DisplayName
            {
                get { return "ScriptActionCallback"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            #endregion

            #region AbstractObject overrides

            /// <summary>
            /// Loader and merge both use the key-only constructor, leaving fields to be filled by
            /// loading or merging.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ScriptActionCallback(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ScriptActionCallback(key);
            }

            #endregion

            #region AbstractObjectKind overrides

            /// <summary>
            /// The base rules must pass and the parent kind must be exactly the ExecuteScriptAction
            /// node kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractNodeKind<ScriptNodes.ExecuteScriptAction.Kind>.Instance;
            }

            public override LocalKeyValue SignatureElementIndex
            {
                get { return ElementType.ScriptActionCallback; }
            }

            /// <summary>
            /// ScriptAction is both the default property and the navigation property for this kind.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get { return ScriptActionCallback.ScriptActionPropertyDescriptor; }
            }

            public sealed override PropertyDescriptor NavigationProperty
            {
                get { return ScriptActionCallback.ScriptActionPropertyDescriptor; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.UserActionCallback; }
            }

            /// <summary>
            /// Only the ScriptAction property is listed at kind level; the previous name is not
            /// exposed here.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)ScriptActionPropertyDescriptor, ScriptActionPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind has no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists only the two collections of this class, without the inherited text resources
            /// collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Groups the properties under the parent target's CallbackPredicateName, and returns
            /// null when no object is given; since GroupIsPartOfName is true, that group becomes
            /// part of the displayed name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                if (obj == null)
                    return null;
                return ((ScriptActionCallback)obj).Parent.ScriptAction.CallbackPredicateName;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get { return true; }
            }

            #endregion

        }
        #endregion

        #region Kind dependent Scope Cache

        /// <summary>
        /// Adds no entries of its own; only the base entries are in scope.
        /// </summary>
        private class ScriptActionCallbackScopeCache : AbstractObjectScopeCache
        {
            #region Accessor methods

            new private ScriptActionCallback Owner
            {
                get { return (ScriptActionCallback)owner; }
            }
            #endregion

            #region Constructors

            public ScriptActionCallbackScopeCache(ScriptActionCallback owner) : base(owner) { }
            #endregion

            #region AbstractObjectScopeCache overrides

            protected override void AddEntries()
            {
                base.AddEntries();
            }
            #endregion
        }
        #endregion

        #region Specific Scope Entry

        /// <summary>
        /// Wraps the owner in a scope entry with base behavior; the Owner property only narrows the
        /// type.
        /// </summary>
        private class ScriptActionCallbackScopeEntry : AbstractObjectScopeEntry
        {
            #region Accessor methods

            new private ScriptActionCallback Owner
            {
                get { return (ScriptActionCallback)OwnerObject; }
            }
            #endregion

            #region constructors
            public ScriptActionCallbackScopeEntry(ScopeEntry parent, AbstractObject context, ScriptActionCallback owner)
                : base(parent, context, owner)
            {
            }
            #endregion
        }
        #endregion
    }
}
