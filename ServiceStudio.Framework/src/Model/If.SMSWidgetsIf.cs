/*
 * Models an If widget: a top-level widget that holds a Boolean Condition expression, a DesignMode
 * enumeration value and an ordered sequence of IfBranch children. A static constructor builds the
 * shared metadata, the raw field getter and setter pairs, and the property descriptors that every
 * other member relies on. Setters wrap each field change in the write lock, record the old value
 * through Operations.CreateChangeField for undo, and then raise a property or collection update.
 * Branches starts as a shared empty sequence and is replaced when a branch is added or a load
 * initializes the collection. Construction, undo deserialization, binary serialization and
 * attribute loading each fill the same three fields, and serialization writes them in the order
 * the deserializing constructor reads them.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class If : SMSWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IIfWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>
        {
            /// <summary>
            /// Null when no condition is set. ChildCollectionIsEmpty reports the Condition slot as
            /// empty in that case.
            /// </summary>
            private AbstractExpression _condition;
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            /// <summary>
            /// Starts as the shared empty sequence. AddChild and InitializeCollectionDuringLoad
            /// replace it with a sequence created for this widget.
            /// </summary>
            private ISSSequence<IfBranch> _branches = Collections.EmptySequence<IfBranch>();
            /// <summary>
            /// Raw field accessors, assigned in the static constructor. They read and write the
            /// backing fields directly, with no lock, undo record or update event, and they are
            /// what CreateChangeField receives.
            /// </summary>
            private static readonly Func<If, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter;
            private static readonly Func<If, ISSSequence<IfBranch>> _branchesGetter;
            private static readonly Func<If, AbstractExpression> _conditionGetter;
            private static readonly Action<If, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter;
            private static readonly Action<If, ISSSequence<IfBranch>> _branchesSetter;
            private static readonly Action<If, AbstractExpression> _conditionSetter;
            /// <summary>
            /// These metadata and descriptor objects are shared by all If instances. They identify
            /// the Condition, DesignMode and Branches slots in lookups, serialization and
            /// notifications.
            /// </summary>
            public static readonly PropertyMetadata ConditionPropertyMetadata;
            public static readonly PropertyMetadata DesignModePropertyMetadata;
            public static readonly CollectionMetadata ConditionCollectionMetadata;
            public static readonly CollectionMetadata BranchesCollectionMetadata;
            public static readonly ExpressionPropertyDescriptor<If> ConditionPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<If, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor;
            /// <summary>
            /// Lazily built list of property descriptors, cached per instance by the Properties
            /// getter.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Returns the singleton kind for If, which the base class also exposes as its widget
            /// kind.
            /// </summary>
            public sealed override SMSWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<SMSWidgets.If.Kind>.Instance; } }

            #region Property Condition

            /// <summary>
            /// Used by the expression add and remove overrides. Nothing happens when the new
            /// reference equals the current one, so no undo record or event is produced.
            /// CreateChangeField is called before the field is assigned, while the getter still
            /// reads the old expression. The property update is raised only when SkipPropertyUpdate
            /// does not exclude the new value.
            /// </summary>
            private void SetCondition(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_condition != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                        _condition = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(ConditionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region Property DesignMode


            /// <summary>
            /// Follows the same steps as SetCondition, except that the DesignMode update event is
            /// raised on every actual change. Assigning the current value does nothing.
            /// </summary>
            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
            {
                if (_designMode != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
            {
                get { return _designMode; }
                // Public writes always go through SetDesignMode, so each change is recorded for
                // undo and raises an update. LoadPropertyAttributes writes the field directly
                // instead.
                set { SetDesignMode(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region Visitors
            /// <summary>
            /// Double dispatch: each override calls the visitor overload for If, so visitors need
            /// no type tests.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            #endregion

            #region Properties

            /// <summary>
            /// The first call concatenates the base descriptors with Condition and DesignMode and
            /// materializes them with ToArray. Later calls return that same array, so
            /// base.Properties is read only once per instance.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(
                            ConditionPropertyDescriptor,
                            DesignModePropertyDescriptor
                        ).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Matches by exact, case-sensitive descriptor name. Any other name is resolved by the
            /// base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == ConditionPropertyDescriptor.Name)
                    return ConditionPropertyDescriptor;
                if (name == DesignModePropertyDescriptor.Name)
                    return DesignModePropertyDescriptor;
                else
                    return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Condition is validated by its own descriptor after the base validation. This
            /// override adds no validation step for DesignMode.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ConditionPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region Child Properties

            /// <summary>
            /// Lists the child collections that may hold objects of the requested type. Every
            /// listed type yields Branches, and IIntermediateObject also yields the inherited
            /// Metadata collection first. For example, asking for IIfWidget yields only Branches. A
            /// type that is not listed is passed to CheckIfTypeIsInTypesForESpaceElementSelector,
            /// and this method then yields nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return  BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return BranchesCollectionMetadata; yield break; }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The direct variant lists fewer types. Interfaces such as ICompositeWidget or
            /// IIfWidget yield nothing here, and IIntermediateObject yields only the Metadata
            /// collection, not Branches.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return BranchesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return BranchesCollectionMetadata; yield break; }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region Child Collections and Indices and Sequences

            /// <summary>
            /// The private setter records an undo field change only when the reference actually
            /// changes. It takes no lock and raises no event, so its callers raise collection
            /// updates themselves.
            /// </summary>
            public ISSSequence<SMSWidgets.IfBranch> Branches
            {
                get { return _branches; }
                private set
                {
                    if (_branches != value)
                    {
                        Operations.CreateChangeField(this, _branchesGetter, _branchesSetter);
                        _branches = value;
                    }
                }
            }

            /// <summary>
            /// Merges branch order with the matching object from the other side of a merge.
            /// ForeignObject is cast to If, so the match must pair two If widgets. ChildMoved is
            /// raised only when the Branches index is not skipped and MergeOrderWith reports that
            /// the order changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                If foreignObject = (SMSWidgets.If)Match.ForeignObject;

                if (!Match.SkipProperty(If.BranchesCollectionMetadata.CollectionIndex))
                    if (Branches != null && Branches.MergeOrderWith(foreignObject.Branches))
                        OnCollectionUpdate(If.BranchesCollectionMetadata, UpdateReason.ChildMoved);
            }
            #endregion

            #region Children

            /// <summary>
            /// Child collections are enumerated in this fixed order: text resources, branches,
            /// metadata, then the condition expression slot.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return BranchesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return ConditionCollectionMetadata;
                }
            }

            /// <summary>
            /// Branches accepts exactly the IfBranch kind, and only when that kind allows this
            /// widget as its container. The Condition slot accepts any expression kind under the
            /// same IsAllowedIn check.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == BranchesCollectionMetadata.CollectionIndex) return (childKind == (ServiceStudio.Model.AbstractSMSWidgetKind<SMSWidgets.IfBranch.Kind>.Instance) && childKind.IsAllowedIn(this));
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// The Condition slot holds at most one expression, so it is wrapped into a sequence
            /// for callers that expect a collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == BranchesCollectionMetadata.CollectionIndex) return _branches;
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return this.Condition.ToSSSequence();
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares Branches before a load adds children, with capacity as the expected count.
            /// The debug checks expect the current sequence to be read-only, or, when the feature
            /// flag is on, allow a collection index that may contain system objects. Any entries
            /// already present must all come from the system structure and are carried over first.
            /// For example, with 2 such branches and capacity 3, the new sequence is created with
            /// capacity 5 and holds those 2 branches before loading continues.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BranchesCollectionMetadata.CollectionIndex)
                {
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_branches.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    else
                        DebugExtensions.MustBeTrue(_branches.IsReadOnly);

                    // An empty sequence is simply replaced by a new one sized to capacity.
                    if (_branches.IsEmpty())
                        _branches = Collections.CreateSSSequence<SMSWidgets.IfBranch>(this, If.BranchesCollectionMetadata, capacity);
                    else
                    {
                        DebugExtensions.MustBeTrue(_branches.All(x => x.FromSystemStructure));
                        ISSSequence<SMSWidgets.IfBranch> list = _branches;
                        _branches = Collections.CreateSSSequence<SMSWidgets.IfBranch>(this, If.BranchesCollectionMetadata, capacity + list.Count);
                        _branches.AddAll(list);
                    }
                    // Returns early so the base class does not also handle the Branches index.
                    return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Condition counts as empty when it is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BranchesCollectionMetadata.CollectionIndex) return this.Branches.IsEmpty();
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex) return this.Condition == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            #endregion

            #region IParent<IfBranch>
            /// <summary>
            /// The result of Branches.Initialize is assigned back through the private setter, which
            /// records an undo change only if Initialize returned a different sequence. The add
            /// runs inside DoModelChangeAffectingScopeCaches with the caller's lazy-loading flag,
            /// and AndCheckResult checks what Add returned.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>.AddChild(SMSWidgets.IfBranch child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Branches = this.Branches.Initialize(this, If.BranchesCollectionMetadata);
                    this.Branches.Add(child).AndCheckResult();
                });
                // These notifications run after the scope-cache block, so listeners see the branch
                // already in Branches.
                OnAfterChildAdded(child);
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>.RemoveChild(SMSWidgets.IfBranch child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the branch's
                // former position. Unlike AddChild, this method raises the collection update
                // before the after-removal hook.
                int indexInParent = Branches.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => { Branches.RemoveAt(indexInParent); });
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a branch is reported upward as an update of the Branches collection,
            /// passing along the original metadata, its owner and the change-tracking flag.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>.OnChildUpdate(SMSWidgets.IfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every branch lives in Branches, so the child argument plays no part in choosing the
            /// collection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>.GetChildCollectionMetadata(SMSWidgets.IfBranch child) { return BranchesCollectionMetadata; }
            ISSCollection<SMSWidgets.IfBranch> ServiceStudio.Model.Interfaces.IParent<SMSWidgets.IfBranch>.GetChildCollection(SMSWidgets.IfBranch child) { return Branches; }

            /// <summary>
            /// Maps the IfBranch kind to Branches. Any other kind is resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == ServiceStudio.Model.AbstractSMSWidgetKind<SMSWidgets.IfBranch.Kind>.Instance) return BranchesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Expressions
            /// <summary>
            /// Read-only accessor. Changes go through SetCondition or the expression add and remove
            /// overrides.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Condition { get { return _condition; } }
            /// <summary>
            /// Sets the condition from expression text by calling AbstractExpression.SetExpression
            /// with the Condition descriptor.
            /// </summary>
            public void SetCondition(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value); }
            /// <summary>
            /// Condition is the only expression slot that this class adds.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return ConditionCollectionMetadata;
                }
            }
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex) return Condition;
                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// Adding a condition expression asserts that none is set yet, stores it through
            /// SetCondition, and then runs the child-added hook. Expressions for other descriptors
            /// go to the base class.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) { DebugExtensions.MustNotBeSet(Condition); SetCondition(child, SetReason.PropertyChanged); OnAfterChildAdded(child); return; }
                base.AddExpression(child);
            }
            /// <summary>
            /// Removal asserts that a condition is present and clears it to null through
            /// SetCondition, which records the change for undo and raises the update.
            /// </summary>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) { DebugExtensions.MustBeSet(Condition); SetCondition(null, SetReason.PropertyChanged); return; }
                base.RemoveExpression(child);
            }
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) return ConditionCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }
            /// <summary>
            /// The condition must evaluate to a Boolean in this widget's eSpace.
            /// </summary>
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Boolean);
                return base.GetRequiredExpressionTypes(exprProperty);
            }
            /// <summary>
            /// Mandatory checks for Condition are delegated to its descriptor and stop there.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) { ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage); return; }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
            #endregion

            /// <summary>
            /// Returned by the default-value callback of the DesignMode descriptor built in the
            /// static constructor.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue { get { return (BridaNia.Model.Implementation.Enumerations.DesignMode.Normal); } }

            #region Initialization, Constructors and Copy Constructors

            #region Stored Values and Values from Type
            /// <summary>
            /// Builds all shared metadata once per type. The field getter and setter pairs touch
            /// the backing fields directly for undo records. The local delegates below go through
            /// the public Condition and DesignMode members, so descriptor writes to DesignMode pass
            /// through SetDesignMode. The Condition metadata is flagged as an expression, and the
            /// DesignMode metadata as an enumeration.
            /// </summary>
            static If()
            {
                _designModeGetter = (obj => obj._designMode);
                _designModeSetter = ((obj, val) => obj._designMode = val); ;
                ConditionPropertyMetadata = new PropertyMetadata("Condition",
                                                                 "Condition",
                                                                 false, // isAttribute
                                                                 string.Empty, // lineBreakSuffix
                                                                 true, // isExpression
                                                                 false, // isBinarydata
                                                                 false, // isDatetime
                                                                 false, // isAutomaticSetter
                                                                 false, // isEnumeration
                                                                 false, // isForeignKey
                                                                 false, // isTextIdentifier
                                                                 false, // isQualifiedName
                                                                 false, // isResource
                                                                 false, // isSQLExpression
                                                                 false, // isWidgetProperty
                                                                 false, // isPath
                                                                 false, // isInteger
                                                                 false, // isEncryptedPassword
                                                                 null // modelFeature
                );
                DesignModePropertyMetadata = new PropertyMetadata("DesignMode",
                                                                  "",
                                                                  false, // isAttribute
                                                                  string.Empty, // lineBreakSuffix
                                                                  false, // isExpression
                                                                  false, // isBinarydata
                                                                  false, // isDatetime
                                                                  false, // isAutomaticSetter
                                                                  true, // isEnumeration
                                                                  false, // isForeignKey
                                                                  false, // isTextIdentifier
                                                                  false, // isQualifiedName
                                                                  false, // isResource
                                                                  false, // isSQLExpression
                                                                  false, // isWidgetProperty
                                                                  false, // isPath
                                                                  false, // isInteger
                                                                  true, // isEncryptedPassword
                                                                  null // modelFeature
                );
                _branchesGetter = (obj => obj._branches);
                _branchesSetter = ((obj, val) => obj._branches = val); ;
                _conditionGetter = (obj => obj._condition);
                _conditionSetter = ((obj, val) => obj._condition = val); ;
                ConditionCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                BranchesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Branches, "Branches", false, false, true, false, false, false, false, null, "All", false, typeof(SMSWidgets.IfBranch.Kind), false, false, false, false, false, false, false, false, false, false);

                // Reader for the Condition descriptor, going through the public property rather
                // than the field.
                Func<If, ServiceStudio.Expressions.AbstractExpression>  conditionDelegate        = (If obj) => (obj.Condition);
                Func<If, BridaNia.Model.Implementation.Enumerations.DesignMode>  designModeGetter = (If obj) => (obj.DesignMode);
                Action<If, BridaNia.Model.Implementation.Enumerations.DesignMode> designModeSetter = (If obj, BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj.DesignMode = val;

                // The default-value callback for Condition returns null, so Condition has no
                // default expression.
                ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<If>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
                    (If o) => ConditionPropertyMetadata,
                    conditionDelegate, null, null, ConditionCollectionMetadata.CollectionIndex, ConditionPropertyMetadata, false);
                // The DesignMode descriptor takes its default from the instance's
                // DesignModeDefaultValue and writes through the public DesignMode setter.
                DesignModePropertyDescriptor = new EnumPropertyDescriptor<If, BridaNia.Model.Implementation.Enumerations.DesignMode> (
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DesignModeDes, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return ((If)obj).DesignModeDefaultValue; }, null),
                    o => DesignModePropertyMetadata, designModeGetter, designModeSetter)
                ;
            }

            private void InitializeDefaultValues()
            {
                if (DesignMode == BridaNia.Model.Implementation.Enumerations.DesignMode.Normal) DesignMode = DesignModeDefaultValue;
            }
            #endregion

            #region Constructors
            // Public constructor with parent AbstractTopLevelWidget
            public If(Nodes.AbstractSMSContentNode parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            // Public constructor with parent AbstractTopLevelWidget
            public If(SMSWidgets.Paragraph parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            // Public constructor with parent AbstractTopLevelWidget
            public If(SMSWidgets.IfBranch parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            // Public constructor with parent AbstractTopLevelWidget
            public If(SMSWidgets.ShowRecord parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            // Public constructor with parent AbstractTopLevelWidget
            public If(SMSWidgets.ListRecords parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            // Public constructor with parent AbstractTopLevelWidget
            public If(ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> parent)
                : base(parent)
            {
                // Branches is reset to the empty sequence after the base constructor. Defaults and
                // OnAfterInit then run inside the write lock, so the widget is fully set up before
                // the lock is released.
                this._branches = Collections.EmptySequence<SMSWidgets.IfBranch>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Private constructor with key
            private If(ObjectKey key): base(key)
            {
                // The key-only constructor skips default values and OnAfterInit.
                this._branches = Collections.EmptySequence<SMSWidgets.IfBranch>();
            }

            // Model API constructor
            [ModelAPIConstructor]
            internal If(ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> parent, ObjectKey key)
                : base(parent, key)
            {
                // Same initialization as the public parent constructor, with an explicit key.
                this._branches = Collections.EmptySequence<SMSWidgets.IfBranch>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            ///   Imports an element while deserializing information.
            /// </summary>
            /// <param name = "reader"> The reader used to deserialize binary information.</param>
            public If(IUndoDeserializer reader)
                : base(reader)
            {
                this._branches = Collections.EmptySequence<SMSWidgets.IfBranch>();
                // Fields are read in the same order that Serialize writes them: condition, design
                // mode, branches.
                reader.Read(out this._condition);
                reader.Read(out this._designMode);
                reader.Read(out this._branches);
                // A missing branch sequence is replaced by the shared empty one, so Branches is
                // not left null.
                if (this._branches == null) this._branches = Collections.EmptySequence<SMSWidgets.IfBranch>();
            }
            #endregion

            /// <summary>
            /// Each field is written only when the writer asks for its metadata. The order must
            /// stay aligned with the deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(ConditionPropertyMetadata)) writer.Write(this._condition);
                if (writer.ShouldSerialize(DesignModePropertyMetadata)) writer.Write(this._designMode);
                if (writer.ShouldSerialize(BranchesCollectionMetadata)) writer.Write(Branches);
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // DesignMode is written straight to the field during load, bypassing
                // SetDesignMode, so no undo record or update event is produced.
                _designMode = (loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(If.DesignModePropertyMetadata));
                // When the loader does not load Condition as an element, its string form is parsed
                // through SetCondition inside ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                    ExecuteDuringLoadOrImport(() => SetCondition(loader.GetString(ConditionPropertyMetadata)));
            }
            #endregion
        }
    }
}
