/*
 * Represents a process-flow node that executes a process. The node holds a reference to that
 * process, a previous-value record tied to the reference, a custom name text with a suffix flag,
 * and a collection of Argument children that it owns. Each setter follows the same pattern: it
 * returns early when nothing changed, takes the write lock, records an undoable change through
 * Operations.CreateChangeField using the static getter/setter delegates, assigns the field and
 * raises a property update. The static constructor builds the metadata and descriptors that
 * Properties, GetPropertyByName, validation, Serialize and LoadPropertyAttributes rely on.
 * Arguments start as an empty collection and are replaced by an owned collection on the first
 * AddChild or during load.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public static partial class ProcessNodes
    {
        public sealed partial class ExecuteProcess : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IExecuteProcessNode, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer, IParent<Argument>
        {
            /// <summary>
            /// While non-null, this value is registered as a named reference with OwnerESpace.
            /// SetPreviousProcessValue keeps that registration in step with the field, but the load
            /// and undo paths assign the field directly.
            /// </summary>
            private PreviousValue _previousProcessValue;
            private string _customName;
            private bool _customNameIsSuffix;
            /// <summary>
            /// Read by the Process getter. LoadPropertyAttributes and the undo constructor assign
            /// it directly, bypassing change tracking and update notifications.
            /// </summary>
            private IProcess _process;
            /// <summary>
            /// Starts as an empty collection and is swapped for an owned one by AddChild or
            /// InitializeCollectionDuringLoad. Code that needs the collection after an add must
            /// read Arguments again rather than keep an earlier reference.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            private string _name;
            /// <summary>
            /// These static delegates give Operations.CreateChangeField read and write access to
            /// the private fields. Each setter delegate assigns its field directly, without the
            /// setter methods' locking or notifications.
            /// </summary>
            private static readonly Func<ExecuteProcess, string> _nameGetter;
            private static readonly Func<ExecuteProcess, IProcess> _processGetter;
            private static readonly Func<ExecuteProcess, PreviousValue> _previousProcessValueGetter;
            private static readonly Func<ExecuteProcess, string> _customNameGetter;
            private static readonly Func<ExecuteProcess, bool> _customNameIsSuffixGetter;
            private static readonly Func<ExecuteProcess, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Action<ExecuteProcess, string> _nameSetter;
            private static readonly Action<ExecuteProcess, IProcess> _processSetter;
            private static readonly Action<ExecuteProcess, PreviousValue> _previousProcessValueSetter;
            private static readonly Action<ExecuteProcess, string> _customNameSetter;
            private static readonly Action<ExecuteProcess, bool> _customNameIsSuffixSetter;
            private static readonly Action<ExecuteProcess, ISSCollection<Argument>> _argumentsSetter;
            /// <summary>
            /// The metadata objects identify each property in OnPropertyUpdate, in
            /// writer.ShouldSerialize and in the loader's Get/Load calls.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata ProcessPropertyMetadata;
            public static readonly PropertyMetadata PreviousProcessValuePropertyMetadata;
            public static readonly PropertyMetadata CustomNamePropertyMetadata;
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            /// <summary>
            /// The descriptors expose the properties to generic property code through Properties
            /// and GetPropertyByName, and wrap the getter and setter lambdas built in the static
            /// constructor.
            /// </summary>
            public static readonly NamePropertyDescriptor<ExecuteProcess> NamePropertyDescriptor;
            public static readonly ReferedByNamePropertyDescriptor<ExecuteProcess, IProcess> ProcessPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<ExecuteProcess> PreviousProcessValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<ExecuteProcess> CustomNamePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<ExecuteProcess> CustomNameIsSuffixPropertyDescriptor;
            /// <summary>
            /// Per-instance cache for the Properties getter, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The early exit uses reference equality, so a different PreviousValue instance always
            /// counts as a change, even when it holds equal content. The reason parameter is not
            /// used in the body.
            /// </summary>
            private void SetPreviousProcessValue(PreviousValue value, SetReason reason)
            {
                if (!object.ReferenceEquals(_previousProcessValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousProcessValue != null)
                        {
                            // The old value must be unregistered before the field is overwritten,
                            // because afterwards no reference to it remains here to unregister.
                            OwnerESpace.UnregisterNamedReference(this, _previousProcessValue);
                        }
                        // The change is recorded while the field still holds the old value, before
                        // the assignment below.
                        Operations.CreateChangeField(this, _previousProcessValueGetter, _previousProcessValueSetter, PreviousProcessValuePropertyDescriptor.PropertyCSharpType);
                        _previousProcessValue = value;
                        if (_previousProcessValue != null)
                        {
                            // Registration happens only after the assignment, so the registry sees
                            // the same value the field holds.
                            OwnerESpace.RegisterNamedReference(this, _previousProcessValue);
                        }
                        // Listeners are notified only once the new value and its registration are
                        // both in place.
                        OnPropertyUpdate(PreviousProcessValuePropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the lock even if registration, change
                        // recording or notification throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The input is normalized first, and the comparison uses the normalized text. An input
            /// that normalizes to the stored value therefore records no change and raises no
            /// update.
            /// </summary>
            private void SetCustomName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_customName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                        _customName = value;
                        OnPropertyUpdate(CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same lock, record, assign and notify sequence as the other setters. Because the
            /// comparison is on a bool, repeating the current value is a no-op.
            /// </summary>
            private void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                if (_customNameIsSuffix != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                        _customNameIsSuffix = value;
                        OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #region Properties

            /// <summary>
            /// Type: base:String 
            /// </summary>
            public sealed override string Name
            {
                // The name is computed lazily. When _name is null, a load-time calculation is
                // tried first, and RefreshName runs only if that fails. Once _name is non-null it
                // is returned without recomputation.
                get
                {
                    if (_name == null && !TryCalculateNameWhileLoading())
                    {
                        RefreshName();
                    }
                    return _name;
                }
            }

            /// <summary>
            /// Convenience overload that reports the change as SetReason.PropertyChanged.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Type: base:IProcessObj 
            /// </summary>
            public IProcess Process
            {
                get
                {
                    return _process;
                }
                // Delegates to SetProcess, which carries the change-tracking logic for the
                // reference.
                set
                {
                    SetProcess(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Type: ServiceStudioTypes:PreviousValue 
            /// </summary>
            public PreviousValue PreviousProcessValue
            {
                get
                {
                    return _previousProcessValue;
                }
                // The private setter is reached from outside this class only through the
                // ProcessPropertyDescriptor lambda built in the static constructor.
                private set
                {
                    SetPreviousProcessValue(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Type: base:String 
            /// </summary>
            public string CustomName
            {
                get
                {
                    return _customName;
                }
                // All writes go through SetCustomName, so stored values are always the normalized
                // form.
                set
                {
                    SetCustomName(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Type: base:Boolean 
            /// </summary>
            public bool CustomNameIsSuffix
            {
                get
                {
                    return _customNameIsSuffix;
                }
                set
                {
                    SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
                }
            }


            /// <summary>
            /// Always true for this node type, whatever its state.
            /// </summary>
            public override bool IsMergeUnit
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Double dispatch: the overload of Visit chosen is the one for ExecuteProcess, not the
            /// base type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// List of all properties of the current object, including the properties that were inherited from its parent.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                // The base list is concatenated with this type's five descriptors and materialized
                // with ToArray. Later reads reuse the same array instead of re-running the
                // concatenation. For example, if the base list holds 7 descriptors, the cached
                // array holds 12.
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor,
                            ProcessPropertyDescriptor,
                            PreviousProcessValuePropertyDescriptor,
                            CustomNamePropertyDescriptor,
                            CustomNameIsSuffixPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Retrieves a property descriptor by name from this instance or its parents.
            /// </summary>
            /// <param name="name">The name of the property to look for.</param>
            /// <returns>The property descriptor of the property, or <c>null</c> if none was found.</returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // String == is an ordinal, case-sensitive comparison, so "name" does not match
                // "Name". Names not matched here fall through to the base lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if (name == ProcessPropertyDescriptor.Name)
                {
                    return ProcessPropertyDescriptor;
                }
                if (name == PreviousProcessValuePropertyDescriptor.Name)
                {
                    return PreviousProcessValuePropertyDescriptor;
                }
                if (name == CustomNamePropertyDescriptor.Name)
                {
                    return CustomNamePropertyDescriptor;
                }
                if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                {
                    return CustomNameIsSuffixPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// The base checks run first. A Process reference is then required, and
            /// ValidateMandatory reports any problem through addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ProcessPropertyDescriptor.ValidateMandatory(this, addMessage);
            }


            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Yields the collections that may hold descendants of the requested type. The
                // typeof checks are exact equality, so a subtype of Argument or of one of these
                // interfaces matches none of the branches. Each matching branch ends with yield
                // break, so at most one branch contributes.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    // Unlike the direct variant below, the IIntermediateObject case also includes
                    // the links collection.
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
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
                // Any unmatched type yields no collections and is only passed to this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same exact-type dispatch as the method above, but restricted to direct children.
                // That is why IIntermediateObject yields only the metadata and argument
                // collections here.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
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
            /// The private setter compares by reference and records the field change for undo
            /// before swapping collections. It raises no property update; AddChild raises the
            /// collection update itself.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get
                {
                    return _arguments;
                }
                private set
                {
                    // Assigning the same collection instance, which happens when Initialize
                    // returns the existing one, records nothing.
                    if (_arguments!=value)
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            #endregion
            

            #region Children


            /// <inheritdoc/>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Lists every child collection of this node, the Arguments collection included.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            /// <inheritdoc/>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
            
                // The Arguments collection accepts only the Argument kind, and only when that kind
                // also allows itself in this parent. Other indices are decided by the base class.
                if (collectionIndex == CollectionIndex.Arguments) // ChildCollectionMetadata.Index
                {
                    return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <inheritdoc/>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {

                // This may return the empty starting collection when no argument has been added or
                // loaded yet.
                if (collectionIndex == CollectionIndex.Arguments) // ChildCollectionMetadata.Index
                {
                    return _arguments;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <inheritdoc/>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // On entry, the debug checks expect the current collection to be read-only, which
                // is the empty starting collection. When the feature flag is on, they also accept
                // an index that may contain system objects.
                if (collectionIndex == CollectionIndex.Arguments) // ChildCollectionMetadata.Index
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    { 
                        DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // With no preloaded arguments, an owned collection is created with exactly the
                    // capacity the loader announced.
                    if (_arguments.IsEmpty())
                    {
                        _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Special case for system objects structures: arguments were already loaded by the parent. At this moment we must preserve those previous arguments (not from the current structure).
                        DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                        // The existing system-structure arguments are kept and placed ahead of the
                        // loaded ones. For example, with 2 preloaded arguments and capacity 3, the
                        // new collection is sized 5 and starts with those 2 before the loader adds
                        // 3 more.
                        var previousArguments = _arguments;
                        // Create a new collection and add its children
                        _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + previousArguments.Count);                    
                        _arguments.AddAll(previousArguments);
                    }
                }
                else
                {
                    // Any other index is handled by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <inheritdoc/>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                
                // Reads through the Arguments property, so the empty starting collection reports
                // true.
                if (collectionIndex == CollectionIndex.Arguments) // ChildCollectionMetadata.Index
                {
                    return this.Arguments.IsEmpty();
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region Child Handling

            /// <inheritdoc/>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                // Initialize replaces the empty starting collection with an owned one if needed,
                // and the property setter records that swap for undo. Both steps run inside
                // DoModelChangeAffectingScopeCaches, and AndCheckResult checks the Add outcome.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    Arguments.Add(child).AndCheckResult();
                });
                // Notifications are raised only after the scope-affecting change completes.
                // OnAfterChildAdded runs before the collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <inheritdoc/>
            void IParent<Argument>.RemoveChild(Argument child)
            {
                // Removal runs with isLazyLoading false, and AndCheckResult checks the Remove
                // outcome. The collection update is raised before OnAfterChildRemoved, the reverse
                // of AddChild's order, and oldIndex is passed as -1.
                int oldIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Arguments.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, oldIndex);
            }

            /// <inheritdoc/>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The child's original change metadata and its owner are forwarded unchanged, so
                // listeners can tell which argument property changed.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <inheritdoc/>
            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                // The child is not inspected, because every Argument belongs to the single
                // Arguments collection.
                return ArgumentsCollectionMetadata;
            }

            /// <inheritdoc/>
            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                // Returns the current collection, which may still be the empty starting one.
                return Arguments;
            }

            /// <inheritdoc/>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Maps the Argument kind to its collection. Any other kind is resolved by the base
                // class.
                if (kind == Argument.Kind.Instance)
                {
                    return ArgumentsCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            #endregion

            #endregion


            #region Constructors

            /// <summary>
            /// The delegates are assigned first. PreviousProcessValuePropertyDescriptor takes
            /// ProcessPropertyDescriptor as an argument, so the Process descriptor must be built
            /// before it.
            /// </summary>
            static ExecuteProcess()
            {
                _nameGetter = (obj) => obj._name;
                _nameSetter = (obj, val) => { obj._name = val; };
                _processGetter = (obj) => obj._process;
                _processSetter = (obj, val) => { obj._process = val; };
                _previousProcessValueGetter = (obj) => obj._previousProcessValue;
                _previousProcessValueSetter = (obj, val) => { obj._previousProcessValue = val; };
                _customNameGetter = (obj) => obj._customName;
                _customNameSetter = (obj, val) => { obj._customName = val; };
                _customNameIsSuffixGetter = (obj) => obj._customNameIsSuffix;
                _customNameIsSuffixSetter = (obj, val) => { obj._customNameIsSuffix = val; };

                NamePropertyMetadata = new PropertyMetadata("Name", "Name", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Among the five property metadata objects, only this one passes a non-null final
                // delegate, which returns the Process kind for any object.
                ProcessPropertyMetadata = new PropertyMetadata("Process", "Process", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, (AbstractObject obj) => Flows.Process.Kind.Instance);
                PreviousProcessValuePropertyMetadata = new PropertyMetadata("PreviousProcessValue", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _argumentsGetter = (obj) => obj._arguments;
                _argumentsSetter = (obj, val) => { obj._arguments = val; };
                // CollectionIndex.Arguments is the same index that the collection-handling
                // overrides compare against.
                ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, true, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
                NamePropertyDescriptor = new NamePropertyDescriptor<ExecuteProcess>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, true, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null), o => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
                // The descriptor gets the getter and setter of both Process and
                // PreviousProcessValue, so it can handle the reference and its previous-value
                // record as a pair.
                ProcessPropertyDescriptor = new ReferedByNamePropertyDescriptor<ExecuteProcess, IProcess>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Process", "Process", "ServiceStudio.Framework/Images/Process.ico", null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null), o => ProcessPropertyMetadata, (obj) => obj.Process, (obj, val) => obj.Process = val, (obj) => obj.PreviousProcessValue, (obj, val) => obj.PreviousProcessValue = val);
                PreviousProcessValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ExecuteProcess>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousProcessValue", "PreviousProcessValue", null, null, true, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null), o => PreviousProcessValuePropertyMetadata, (obj) => obj.PreviousProcessValue, ProcessPropertyDescriptor);
                CustomNamePropertyDescriptor = new StringPropertyDescriptor<ExecuteProcess>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "CustomName", "CustomName", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null), o => CustomNamePropertyMetadata, (obj) => obj.CustomName, (obj, val) => obj.CustomName = val);
                // The final lambda returns false here, whereas the other descriptors' final
                // lambdas return null.
                CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<ExecuteProcess>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false), o => CustomNameIsSuffixPropertyMetadata, (obj) => obj.CustomNameIsSuffix, (obj, val) => obj.CustomNameIsSuffix = val);
            }

            /// <summary>
            /// The parent-specific overloads cast the parent to IParent&lt;AbstractNode&gt; and
            /// forward to the shared constructor.
            /// </summary>
            public ExecuteProcess(AbstractEntity parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public ExecuteProcess(AbstractFlow parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public ExecuteProcess(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// _arguments is reset after the base constructor runs. SetName and OnAfterInit run
            /// under the write lock, and the finally block releases it even if initialization
            /// throws.
            /// </summary>
            public ExecuteProcess(IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                _arguments = Collections.EmptyCollection<Argument>();

                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor sets no name and does not call OnAfterInit. Name is then
            /// computed lazily by its getter on first read.
            /// </summary>
            private ExecuteProcess(ObjectKey key)
                : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
            }

            /// <summary>
            /// Same initialization as the public parent/name constructor, but the caller supplies
            /// the object key.
            /// </summary>
            [ModelAPIConstructor]
            internal ExecuteProcess(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                _arguments = Collections.EmptyCollection<Argument>();

                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Fields are read in the order Serialize writes them: name, process, previous value,
            /// custom name, suffix flag, arguments. They are assigned directly, so no change is
            /// recorded, no update is raised and no named reference is registered here.
            /// </summary>
            public ExecuteProcess(IUndoDeserializer reader)
                : base(reader)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                reader.Read(out _name);
                reader.Read(out _process);
                reader.Read(out _previousProcessValue);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                
                // A null argument collection from the reader is replaced by an empty one, so
                // Arguments is never null afterwards.
                if (_arguments == null)
                {
                    _arguments = Collections.EmptyCollection<Argument>();
                }

            }

            /// <summary>
            /// The base data is written first. The name is written only for undo snapshots;
            /// otherwise it is left to the lazy Name getter. Each other field is written only when
            /// ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ForUndo)
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(ProcessPropertyMetadata))
                {
                    // The cast to ISSSerializable selects the writer overload used for the process
                    // reference.
                    writer.Write((ISSSerializable)_process);
                }
                if (writer.ShouldSerialize(PreviousProcessValuePropertyMetadata))
                {
                    writer.Write(_previousProcessValue);
                }
                if (writer.ShouldSerialize(CustomNamePropertyMetadata))
                {
                    writer.Write(_customName);
                }
                if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
                {
                    writer.Write(_customNameIsSuffix);
                }

                
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    // Writes through the Arguments property, which is the same collection as
                    // _arguments.
                    writer.Write(Arguments);
                }
            }

            /// <summary>
            /// Fields are assigned directly from the loader, without setters or change tracking.
            /// The name is not loaded here and is computed on its first read.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _process = loader.LoadReference<IProcess>(this, ProcessPropertyMetadata);
                _previousProcessValue = loader.GetPreviousValue(PreviousProcessValuePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            }

            #endregion
        }
    }
}
