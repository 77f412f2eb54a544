/*
 * Models a wait activity reference that sits under a reference process. It carries an optional
 * Timeout expression, a Skippable flag and an ordered sequence of output parameters, and it
 * exposes them as a wait node through the BridaNia signature interfaces. Timeout and Skippable are
 * changed through private Set methods that take the write lock, record an undo entry through
 * static field accessors, assign the field and then raise a property update. The output parameter
 * field starts as an empty sequence and is swapped for a sequence owned by this object on the
 * first added child or during load. The same fields are used by binary serialization, XML
 * attribute and element load and save, merge, and a scope cache that adds the output parameters as
 * entries, while the nested Kind creates instances for the loader and for merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Model
{
    /// <summary>
    /// The long interface list is satisfied mostly by the base class. The explicit members below
    /// map the BridaNia wait and process node signatures onto this object's own properties. The
    /// class also acts as IParent for its output parameters, which is how children are added,
    /// removed and reported as updated.
    /// </summary>
    public sealed class ReferenceWaitActivity : AbstractReferenceActivity, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature,
        BridaNia.Model.Processes.Nodes.IWaitNodeSignature, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement,
        ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement,
        ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IInputParametersProvider,
        ServiceStudio.Model.Interfaces.IReferedByName, Interfaces.IParent<Variables.ReferenceActivityOutput>
    {
        #region Fields

        // Null means that no timeout expression is set.
        private ServiceStudio.Expressions.AbstractExpression _timeout;
        // Backing field for Skippable. Its default of false matches the default returned by the
        // descriptor's default-value lambda further down. Only SetSkippable, the deserializing
        // constructor and LoadPropertyAttributes write it, and the last two write it directly with
        // no undo entry or event.
        private bool _skippable;
        // Every constructor sets this field to the empty sequence again. AddChild and
        // InitializeCollectionDuringLoad later replace it with a sequence owned by this object, so
        // code that reads it must accept either one.
        private ISSSequence<Variables.ReferenceActivityOutput> _activityOutputParameters = Collections.EmptySequence<Variables.ReferenceActivityOutput>();

        // These lazy caches are static, so they are shared across all instances.
        private static PropertyDescriptors.PropertyDescriptor[] properties;
        // Holds Timeout, Skippable and a children wrapper for the output parameters, in that
        // order. SpecificPropertyCollection fills it on first access, and it is never rebuilt
        // afterwards.
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        // Holds the four base descriptors Name, Description, Label and OriginalName. It is used
        // only to seed propertyCollection.
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        // Holds the combined and reordered list that PropertyCollection returns. It is created
        // under the type lock and is not rebuilt once it exists.
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

        // Static accessors let undo read and write the field without a new delegate on every
        // change.
        private static readonly Func<ReferenceWaitActivity, bool> _skippableGetter = obj => obj._skippable;
        private static readonly Action<ReferenceWaitActivity, bool> _skippableSetter = (obj, val) => obj._skippable = val;

        // This is the key that OnPropertyUpdate, ShouldSerialize, ShouldSave, Match.SkipProperty
        // and the merge event pass all use for Timeout. Both descriptors hand back this same
        // instance, so it is compared by reference.
        public static readonly PropertyMetadata TimeoutPropertyMetadata = new PropertyMetadata("Timeout", "Timeout", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        // The second name, AllowSkip, matches the IWaitNodeSignature member that exposes
        // Skippable. The UI label of the descriptor below is Allow Skip.
        public static readonly PropertyMetadata SkippablePropertyMetadata = new PropertyMetadata("Skippable", "AllowSkip", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false, null);

        // The private ActivityOutputParameters setter passes this accessor pair to the undo
        // system. Undo can then restore the previous sequence instance, not the elements one by
        // one.
        private static readonly Func<ReferenceWaitActivity, ISSSequence<Variables.ReferenceActivityOutput>> _activityOutputParametersGetter = obj => obj._activityOutputParameters;
        private static readonly Action<ReferenceWaitActivity, ISSSequence<Variables.ReferenceActivityOutput>> _activityOutputParametersSetter = (obj, val) => obj._activityOutputParameters = val;

        // Identifies the output parameter collection everywhere in the class: child-collection
        // queries, load allocation, XML and binary save, collection update events, the reorder
        // rebind and the scope cache.
        public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityOutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceActivityOutput.Kind), true, false, false, true, false, true, false, false, false, false);

        // SetTimeout passes this pair to CreateChangeField so that undo can swap the whole
        // expression instance back.
        private static readonly Func<ReferenceWaitActivity, ServiceStudio.Expressions.AbstractExpression> _timeoutGetter = obj => obj._timeout;
        private static readonly Action<ReferenceWaitActivity, ServiceStudio.Expressions.AbstractExpression> _timeoutSetter = (obj, val) => obj._timeout = val;

        // Describes Timeout as a collection at CollectionIndex.Timeout that holds zero or one
        // expression. ChildCollections, Expressions and GetExpressionCollectionId return it.
        public static readonly CollectionMetadata TimeoutCollectionMetadata = new CollectionMetadata(CollectionIndex.Timeout, "Timeout", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        // The descriptor's CollectionIndex is the test used throughout the class to recognize the
        // Timeout slot. AddExpression, RemoveExpression and the other expression methods route an
        // expression child by comparing its associated descriptor with this instance by reference.
        // The getter reads the Timeout property.
        public static readonly ExpressionPropertyDescriptor<ReferenceWaitActivity> TimeoutPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceWaitActivity>(
            new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Timeout", "Timeout", (string)null, "Advanced", false, false, false, true, true, true, false,
                obj => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
            o => TimeoutPropertyMetadata, obj => obj.Timeout, null, null, CollectionIndex.Timeout, TimeoutPropertyMetadata, false);

        // Writes made through this descriptor go to the public Skippable setter. An edit from the
        // property grid therefore takes the same lock, undo and event path as a direct assignment.
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWaitActivity> SkippablePropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWaitActivity>(
            new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Skippable", "Allow Skip", (string)null, "Advanced", false, false, false, true, true, false, false,
                obj => false, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
            o => SkippablePropertyMetadata, obj => obj.Skippable, (obj, val) => obj.Skippable = val);

        #endregion

        // Process signature consumers see Skippable under the name AllowSkip. This getter has no
        // side effects.
        bool BridaNia.Model.Processes.Nodes.IWaitNodeSignature.AllowSkip => Skippable;
        // Description and Label pass straight through to the base members of the same names.
        string BridaNia.Model.Processes.Nodes.IWaitNodeSignature.Description => Description;
        string BridaNia.Model.Processes.Nodes.IWaitNodeSignature.Label => Label;
        // The setter goes through SetName rather than assigning a field.
        string BridaNia.Model.Processes.Nodes.IWaitNodeSignature.Name { get => Name; set => SetName(value); }
        // Consumers receive the local expression object typed as IExpression. The value is null
        // when no timeout is set.
        BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.IWaitNodeSignature.Timeout => Timeout;

        // This is null when the activity actions contain no CloseActivity.
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Processes.Nodes.IWaitNodeSignature.CloseActivityAction => ActivityActions.OfType<ActivityElementActions.CloseActivity>().FirstOrDefault();
        // OfType drops any output parameter that does not implement the signature interface
        // instead of throwing, so the count can be lower than ActivityOutputParameters.Count.
        IEnumerable<BridaNia.Model.Processes.IActivityOutputParameterSignature> BridaNia.Model.Processes.Nodes.IWaitNodeSignature.OutputParameters => ActivityOutputParameters.OfType<BridaNia.Model.Processes.IActivityOutputParameterSignature>();

        // The five process-node audit members only forward the change-tracking values that the
        // base class keeps.
        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy => CreatedBy;
        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy => LastMergedBy;
        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate => LastMergedDate;
        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy => LastModifiedBy;
        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate => LastModifiedDate;

        // Returns the singleton of the nested Kind, which ties this object to the loader, merge,
        // icon and help data that Kind defines.
        public override sealed AbstractReferenceActivityKind AbstractReferenceActivityKind => Kind.Instance;

        #region Property Methods

        // Callers in this class are AddExpression, RemoveExpression and the deferred load path
        // through SetTimeout(string). Merge assigns Timeout through
        // AbstractExpression.SetExpression.
        private void SetTimeout(Expressions.AbstractExpression value, SetReason reason)
        {
            // Expressions are compared by reference. Assigning the same instance creates no undo
            // entry, takes no lock and raises no update.
            if (_timeout != value)
            {
                // The lock is held across the undo record, the assignment and the event. The
                // finally block releases it even if any of those three steps throws.
                EnterWriteLock();
                try {
                    // The undo entry is recorded before the assignment so that it captures the
                    // previous value.
                    Undo.Operations.CreateChangeField(this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);

                    // The assignment comes after the undo entry and before the update check, so
                    // SkipPropertyUpdate and any listener already see the new expression.
                    _timeout = value;
                                            
                    // Unlike Skippable, the update event can be suppressed depending on the new
                    // expression value.
                    if (!SkipPropertyUpdate(value))
                        OnPropertyUpdate(TimeoutPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        // Called by the public Skippable setter with PropertyChanged and by MergeRegularProperties
        // with Merge. Both callers get the same lock, undo and event sequence.
        private void SetSkippable(bool value, SetReason reason)
        {
            // An unchanged value creates no undo entry and raises no event.
            if (_skippable != value)
            {
                EnterWriteLock();
                try {
                    // The undo entry captures the old flag before it is overwritten. Undoing it
                    // goes through _skippableSetter, which assigns the field directly.
                    Undo.Operations.CreateChangeField(this, _skippableGetter, _skippableSetter, SkippablePropertyDescriptor.PropertyCSharpType);

                    _skippable = value;
                                            
                    OnPropertyUpdate(SkippablePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        // Reading the property is a plain field read with no lock. Writing it always goes through
        // SetSkippable, so setting the value it already holds does nothing.
        public bool Skippable
        {
            get
            {
                return _skippable;
            }
            set
            {
                SetSkippable(value, SetReason.PropertyChanged);
            }
        }

        // Double dispatch: the visitor's overload for this exact type is chosen at compile time. A
        // visitor that only handles the base type never sees this call here.
        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        // The recursive visitor's OnEnter result goes back to the base traversal, which decides
        // whether to descend into the child collections.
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

        // This list is separate from PropertyCollection. It keeps the base order followed by
        // Timeout and then Skippable, and it does not apply CustomizePropertiesOrder.
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Cached once in a static array shared by all instances. The base properties come
                // first, then Timeout, then Skippable.
                if (properties == null)
                    properties = base.Properties
                        .Concat(TimeoutPropertyDescriptor, SkippablePropertyDescriptor)
                        .ToArray();
                return properties;
            }
        }

        // Names are compared with string equality against the descriptor Name. For example,
        // "Skippable" returns SkippablePropertyDescriptor, and an unknown name such as "Foo" is
        // left to the base lookup.
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == TimeoutPropertyDescriptor.Name)
                return TimeoutPropertyDescriptor;
            if (name == SkippablePropertyDescriptor.Name)
                return SkippablePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        // Besides the base checks, only the Timeout expression is validated here, through its
        // descriptor. Skippable is a plain boolean and adds no messages.
        protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            TimeoutPropertyDescriptor.Validate(this, addMessage);
        }
        #endregion

        #region Child Collection Methods
        // The generic parameter is named Type and hides System.Type inside this method. Each test
        // is an exact type equality, so a subtype of a listed type does not match, falls through
        // every branch and yields nothing.
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // This covers children reachable at any depth. For example, variables can be found
            // both among the output parameters and inside the activity actions. The Directly
            // variant below lists only immediate collections.
            if (typeof(Type) == typeof(Model.AbstractActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.AbstractActivityElementAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.AbstractElementActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // Variables can be output parameters themselves or be declared inside activity
            // actions, so both collections are yielded, with the outputs first.
            if (typeof(Type) == typeof(Model.AbstractVariable))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // The parameter-like interfaces yield both collections because output parameters match
            // directly and the actions can contain further parameters.
            if (typeof(Type) == typeof(Model.Interfaces.IInputOrOutputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IInputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IInputParametersProvider))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableName))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IReferedByName))
            {
                // The order here puts the activity actions before the output parameters, unlike
                // the other branches.
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IReferenceableElement))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // The reference-element and user-visible interfaces yield only the output parameters.
            // The activity actions are not searched for these types.
            if (typeof(Type) == typeof(Model.Interfaces.IReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IWatchable))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // Input parameters are found only under the activity actions. The output parameter
            // collection is not searched for them, unlike for AbstractOutputParameter just below.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }

            // For any type not listed, nothing is yielded. The type is only passed to the check.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        // Lists only the collections that hold such children as immediate members. Compared with
        // the deep variant, AbstractVariable and the parameter interfaces map to the output
        // parameters alone. IIntermediateObject, IObjectWithChangeTracking, IReferenceableElement,
        // AbstractInputParameter and SyntheticInputParameter are absent, so they yield nothing and
        // reach the final check.
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Model.AbstractActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.AbstractActivityElementAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.AbstractElementActionSignature))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            // Only output parameters are direct variable children. Variables inside activity
            // actions sit one level deeper and appear only in the deep variant.
            if (typeof(Type) == typeof(Model.AbstractVariable))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IAction))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IInputOrOutputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IInputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IInputParametersProvider))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableName))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            // This is the only type in the direct variant that yields two collections, with the
            // activity actions first.
            if (typeof(Type) == typeof(Model.Interfaces.IReferedByName))
            {
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Model.Interfaces.IWatchable))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield break;
            }

            // Reached by any type not listed above, after nothing has been yielded.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        // Every constructor makes this non-null, so callers such as Serialize, SaveChildren and
        // ChildCollectionIsEmpty read it without a null check.
        public ISSSequence<Variables.ReferenceActivityOutput> ActivityOutputParameters
        {
            get
            {
                return _activityOutputParameters;
            }
            // The setter takes no lock and raises no event. Its only shown caller is AddChild,
            // which wraps it in the scope-cache change, and an undo entry is recorded only when
            // the instance actually changes.
            private set
            {
		        if (_activityOutputParameters != value) {
                    Undo.Operations.CreateChangeField(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
                    _activityOutputParameters = value;
                }
            }
        }
        
        // Merges only the order of output parameters that both sides already share. Adding and
        // removing children is left to the rest of the merge.
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The foreign side must be a ReferenceWaitActivity. Any other type throws
            // InvalidCastException here.
            ReferenceWaitActivity other = (ReferenceWaitActivity)Match.ForeignObject;
            // Merge sequences and register individual changes
            if (!Match.SkipProperty(CollectionIndex.ActivityOutputParameters))
            {
                // Order is merged only when this side has a sequence. The moved event is raised
                // only when MergeOrderWith reports that the order changed.
                if (ActivityOutputParameters != null && ActivityOutputParameters.MergeOrderWith(other.ActivityOutputParameters))
                    OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        // Timeout is reported here as a child collection, but Kind.Children lists only the actions
        // and the output parameters.
        public override sealed IEnumerable<CollectionMetadata> ChildCollections
        {
            // The order is output parameters, then activity actions, then Timeout. Timeout is
            // listed as a collection even when it is null.
            get
            {
                yield return ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata;
                yield return AbstractReferenceActivity.ActivityActionsCollectionMetadata;
                yield return TimeoutCollectionMetadata;
            }
        }
        // Answers whether a child of the given kind may be placed in the given collection. Both
        // accepting branches also require IsAllowedIn, so the child kind can refuse this parent.
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ActivityOutputParameters:
                    // Only the ReferenceActivityOutput kind is accepted, and only if that kind
                    // also allows this object as a parent.
                    return childKind == Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance &&
                        childKind.IsAllowedIn(this);
                default:
                    // Timeout is matched through the descriptor's index at run time, because it is
                    // not a case label of this switch.
                    if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                    {
                        // Any kind derived from AbstractExpressionKind is accepted for Timeout.
                        // The output parameter branch, by contrast, requires one exact kind
                        // instance.
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind &&
                            childKind.IsAllowedIn(this);
                    }

                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        // The skipUnloadedObjects flag is only passed on to the base class. Neither collection
        // handled here looks at it.
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ActivityOutputParameters:
                    // Returns the live field, which may still be the empty placeholder if nothing
                    // has been added or loaded.
                    return _activityOutputParameters;
                default:
                    if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                    {
                        // Timeout is wrapped into a sequence view on each call, so it can be
                        // enumerated like the real collections.
                        return Timeout.ToSSSequence();
                    }

                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        // Called before children are read, so the collection has room for capacity entries. Other
        // indexes go to the base class.
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                // The read-only assertion is relaxed under this feature flag for collection
                // indexes that may hold system objects, because such collections are no longer
                // read-only then.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                else
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly);
                // Only system-structure entries can already be here (asserted below). With none,
                // the collection is created fresh with room for the entries about to be loaded.
                if (_activityOutputParameters.IsEmpty())
                    _activityOutputParameters = ServiceStudio.Model.Collections.CreateSSSequence<Variables.ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity);
                else
                {
                    DebugExtensions.MustBeTrue(_activityOutputParameters.All(x => x.FromSystemStructure));
                    // Existing entries are kept and go first; loaded entries are appended after
                    // them. Capacity covers both, e.g. 2 existing plus 3 to load gives a capacity
                    // of 5.
                    ISSSequence<Variables.ReferenceActivityOutput> tmpCollection = _activityOutputParameters;
                    _activityOutputParameters = ServiceStudio.Model.Collections.CreateSSSequence<Variables.ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, (capacity + tmpCollection.Count));
                    _activityOutputParameters.AddAll(tmpCollection);
                }
            }
            else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        // Output parameters count as empty when the sequence has no elements. Timeout counts as
        // empty exactly when it is null.
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ActivityOutputParameters:
                    return ActivityOutputParameters.IsEmpty();
                default:
                    if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                        return (Timeout == null);

                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        // The isLazyLoading flag is passed to DoModelChangeAffectingScopeCaches unchanged. The add
        // is made on the sequence's C5 IList view, and AndCheckResult checks the result of Add.
        void Interfaces.IParent<Variables.ReferenceActivityOutput>.AddChild(Variables.ReferenceActivityOutput child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>  {
            // The first add replaces the shared empty placeholder with a real sequence owned by
            // this object. Assigning through the private setter records an undo entry only when
            // the instance changes.
            ActivityOutputParameters = ActivityOutputParameters.Initialize(this, ActivityOutputParametersCollectionMetadata, null);
            ((C5.IList<Variables.ReferenceActivityOutput>)ActivityOutputParameters).Add(child).AndCheckResult();
            }); 
            // Notifications run after the scope-cache-affecting change has completed, so listeners
            // see the child already in the collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removal always passes false for lazy loading. Here the collection update is raised
        // before OnAfterChildRemoved, which is the reverse of AddChild, where OnAfterChildAdded
        // comes before the update.
        void Interfaces.IParent<Variables.ReferenceActivityOutput>.RemoveChild(Variables.ReferenceActivityOutput child)
        {
            // The index is read before removal because OnAfterChildRemoved needs the position the
            // child had. AndCheckResult checks that the child was found.
            int indexInParent = ((C5.IList<Variables.ReferenceActivityOutput>)ActivityOutputParameters).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>  {
            ((C5.IList<Variables.ReferenceActivityOutput>)ActivityOutputParameters).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // A change inside one output parameter is re-raised as a ChildUpdated event on the whole
        // collection. The original metadata, its owner and the change-tracking flag are passed
        // along so listeners can trace the source.
        void Interfaces.IParent<Variables.ReferenceActivityOutput>.OnChildUpdate(Variables.ReferenceActivityOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // Every ReferenceActivityOutput child belongs to the same collection, so the child
        // argument is not inspected.
        CollectionMetadata Interfaces.IParent<Variables.ReferenceActivityOutput>.GetChildCollectionMetadata(Variables.ReferenceActivityOutput child)
        {
            return ActivityOutputParametersCollectionMetadata;
        }

        ISSCollection<Variables.ReferenceActivityOutput> Interfaces.IParent<Variables.ReferenceActivityOutput>.GetChildCollection(Variables.ReferenceActivityOutput child)
        {
            return ActivityOutputParameters;
        }

        // Only the exact ReferenceActivityOutput kind singleton maps to the output parameter
        // collection. Any other kind is resolved by the base class.
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance)
                return ActivityOutputParametersCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Expressions collections
        // Read-only from outside. Writes go through SetTimeout(string), AddExpression,
        // RemoveExpression and the merge path.
        public ServiceStudio.Expressions.AbstractExpression Timeout { get { return _timeout; } }

        // The string is handed to AbstractExpression.SetExpression together with the Timeout
        // descriptor, which uses the descriptor to find this slot.
        public void SetTimeout(string value)
        {
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ReferenceWaitActivity.TimeoutPropertyDescriptor, value);
        }

        // Yields only TimeoutCollectionMetadata. No base expression collections are added here.
        public override sealed IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
				yield return TimeoutCollectionMetadata;
            }
        }
        // Returns Timeout, which may be null, when the index matches the descriptor's index. Other
        // indexes are resolved by the base class.
        public override sealed ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                return Timeout;

            return base.GetExpression(expressionIndex);
        }

        // An expression child is recognized as the Timeout by reference equality of its associated
        // descriptor. Any other expression child is passed on to the base class.
        protected sealed override void AddExpression(Expressions.AbstractExpression child)
        {
            // Expression children are routed by their associated property descriptor. Anything
            // that is not the Timeout goes to the base class.
            if ((child.AssociatedProperty.AsPropertyDescriptor) == TimeoutPropertyDescriptor)
            {
                // An expression child may be added only when no Timeout is set yet.
                DebugExtensions.MustNotBeSet(Timeout);
                // SetTimeout records undo and raises the update. OnAfterChildAdded then runs once
                // the expression is already the Timeout.
                SetTimeout(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }

        // Removal mirrors AddExpression by matching the descriptor. Clearing through SetTimeout
        // means the undo entry keeps the removed expression.
        protected sealed override void RemoveExpression(Expressions.AbstractExpression child)
        {
            if ((child.AssociatedProperty.AsPropertyDescriptor) == TimeoutPropertyDescriptor)
            {
                // Removal requires that a Timeout is present, and it clears the Timeout back to
                // null.
                DebugExtensions.MustBeSet(Timeout);
                SetTimeout(null, SetReason.PropertyChanged);
                return;
            }

            base.RemoveExpression(child);
        }

        // Maps the Timeout expression child to its collection metadata so callers can report
        // changes against CollectionIndex.Timeout.
        protected sealed override CollectionMetadata GetExpressionCollectionId(Expressions.AbstractExpression child)
        {
            if ((child.AssociatedProperty.AsPropertyDescriptor) == TimeoutPropertyDescriptor)
                return TimeoutCollectionMetadata;
            return base.GetExpressionCollectionId(child);
        }

        // The Timeout expression gets RequiredTypes.Any, so this class puts no type restriction on
        // it. Other expression descriptors defer to the base class.
        public sealed override Expressions.RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
        {
            if (exprProperty.AsPropertyDescriptor == TimeoutPropertyDescriptor)
                return ServiceStudio.Expressions.RequiredTypes.Any;

            return base.GetRequiredExpressionTypes(exprProperty);
        }
        #endregion

        #region Constructors
        // The cast selects the IParent overload.
        public ReferenceWaitActivity(ReferenceProcess parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((Interfaces.IParent<AbstractReferenceActivity>)parent, name, originalKey)
        { }

        // The base constructor runs first with parent, name and key. The field reset and
        // OnAfterInit follow, so OnAfterInit sees an empty output collection.
        [ModelAPIConstructor]
        public ReferenceWaitActivity(Interfaces.IParent<AbstractReferenceActivity> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent, name, originalKey)
        {
            // Resets the output collection to the empty sequence before OnAfterInit runs.
            _activityOutputParameters = Collections.EmptySequence<Variables.ReferenceActivityOutput>();
            // OnAfterInit runs under the write lock.
            EnterWriteLock();
            try {
            // ExitWriteLock in the finally block releases the lock even if OnAfterInit throws.
            OnAfterInit();
        }
            finally { ExitWriteLock(); }
        }

        // Used by the loader and by merge (see Kind). OnAfterInit is not called here, unlike in
        // the public constructor.
        private ReferenceWaitActivity(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            // This constructor only resets the field. Properties and children are filled in later
            // by the loader or by merge.
            _activityOutputParameters = Collections.EmptySequence<Variables.ReferenceActivityOutput>();
        }
        #endregion

        #region Serialization/Persistence Methods

        // Fields are read straight into the backing fields, bypassing the Set methods, so
        // rebuilding an object from undo data creates no undo entries and raises no events.
        public ReferenceWaitActivity(Undo.IUndoDeserializer reader) : base(reader)
        {
            // The field is set before reading, so it holds a valid empty sequence even before
            // deserialization fills it.
            this._activityOutputParameters = Collections.EmptySequence<Variables.ReferenceActivityOutput>();

            ((Serialization.IBinaryDeserializer)reader).Read(out _timeout);
            ((Serialization.IBinaryDeserializer)reader).Read(out _skippable);
            ((Serialization.IBinaryDeserializer)reader).Read(out _activityOutputParameters);
            // A null sequence read from the stream is normalised to the empty sequence, so the
            // collection is never null after this constructor.
            if (_activityOutputParameters == null) _activityOutputParameters = Collections.EmptySequence<Variables.ReferenceActivityOutput>();
        }

        // The base fields are written first. Each of the three fields here is written only if the
        // writer asks for its metadata.
        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);

            // The write order is Timeout, Skippable, then output parameters. It must stay in step
            // with the read order in the deserializing constructor.
            if (writer.ShouldSerialize(ReferenceWaitActivity.TimeoutPropertyMetadata))
                writer.Write(this._timeout);
            if (writer.ShouldSerialize(ReferenceWaitActivity.SkippablePropertyMetadata))
                writer.Write(this._skippable);
            if (writer.ShouldSerialize(ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata))
                writer.Write(this.ActivityOutputParameters);
        }

        // Skippable is assigned straight to the field, with no lock, undo entry or update event.
        public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // The boolean is read from the loader by the Skippable metadata, the same metadata
            // used when saving.
            _skippable = loader.GetBoolean(ReferenceWaitActivity.SkippablePropertyMetadata);
            // Timeout is read as an attribute only when it is not stored as a child element.
            // Applying it is deferred through ExecuteDuringLoadOrImport, and the string is parsed
            // by SetTimeout.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
            ExecuteDuringLoadOrImport(() =>
                SetTimeout(loader.GetString(ReferenceWaitActivity.TimeoutPropertyMetadata)));
        }

        // Skippable is written as an attribute when ShouldSave allows it. Timeout is written as an
        // attribute only when expressions are not saved as elements.
        public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, ReferenceWaitActivity.SkippablePropertyMetadata))
                saver.AddAttribute(ReferenceWaitActivity.SkippablePropertyMetadata, this._skippable);
            // Attribute saving here and element saving in SaveChildren use the same test with
            // opposite results, so Timeout is written in exactly one of the two forms.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata) && saver.ShouldSave(this, ReferenceWaitActivity.TimeoutPropertyMetadata))
                saver.AddAttribute(ReferenceWaitActivity.TimeoutPropertyMetadata, this._timeout);
        }

        // The base children load first. Loading is dispatched by collection index, so the Timeout
        // element and the output parameters reach the child-collection methods above.
        protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // The element form of Timeout is loaded here. The attribute form is handled in
            // LoadPropertyAttributes.
            if(loader.LoadExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
                loader.LoadChildren(this, TimeoutPropertyDescriptor.CollectionIndex);
            // Output parameters are loaded only when the loader accepts their collection metadata.
            if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.ActivityOutputParameters);
        }

        // The base children save first. Timeout is saved before the output parameters, mirroring
        // the order of InnerLoadChildren.
        public override void SaveChildren(Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Timeout is saved as a child element only when expressions are saved as elements.
            if (saver.SaveExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata) && saver.ShouldSave(this, TimeoutPropertyMetadata))
            {
                saver.SaveChild(TimeoutPropertyMetadata, TimeoutPropertyDescriptor.CollectionIndex, Timeout);
            }
            if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
                saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
        }
        #endregion

        #region Parameter Management
        // Cast, unlike the OfType used for the signature OutputParameters, throws
        // InvalidCastException on enumeration if an element does not implement IInputParameter.
        IEnumerable<Interfaces.IInputParameter> Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters => ActivityOutputParameters.Cast<Interfaces.IInputParameter>();

        // Both conditions must hold. A read-only object, or a kind that refuses to import an
        // output parameter here, reports false.
        bool Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter
        {
            get
            {
                // Adding is allowed only for a writable object whose kind permits importing an
                // output parameter here.
                return !IsReadOnly && AbstractObjectKind.AllowImportOf(this,
                    Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance, _ => null);
            }
        }

        // Reports the ReferenceActivityOutput kind as the parameter kind, the same singleton that
        // AcceptsKindInCollection and GetChildCollectionMetadataForKind compare against.
        AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind => Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance;

        // The arguments are ignored and the method throws on every call.
        Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // This always throws, whatever MayAddNewParameter returns.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        #endregion

        #region Updates and Merge

        // Runs after every collection update once the base handling is done. A rebind with null is
        // requested on each referring parsed expression.
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            // Only a reorder of the output parameters triggers this. Every ParsedExpression that
            // refers to this object is rebound, so no expression keeps a binding made against the
            // old order.
            if (reason == UpdateReason.ChildMoved && collection == ActivityOutputParametersCollectionMetadata)
                this.ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply(expr => expr.Rebind(null));
        }

        // wasSet is queried once per property, Timeout first and then Skippable, so events fire in
        // that fixed order.
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Events are raised only for properties that the merge actually set.
            if (wasSet(TimeoutPropertyMetadata))
                OnPropertyUpdate(TimeoutPropertyMetadata);
            if (wasSet(SkippablePropertyMetadata))
                OnPropertyUpdate(SkippablePropertyMetadata);
        }

        // A skipped Skippable is only recorded in skippedProperties, and the local value stays as
        // it was.
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            ReferenceWaitActivity other = (ReferenceWaitActivity)Match.ForeignObject;
            // The skip check uses the Skippable metadata only, while the Timeout check in the
            // expression merge also passes the foreign value.
            if (Match.SkipProperty(SkippablePropertyMetadata))
            {
                skippedProperties.Add(SkippablePropertyMetadata);
                return;
            }
            // SetSkippable records undo and raises an update only if the merged value differs.
            SetSkippable(other.Skippable, SetReason.Merge);
        }

        // Handles only the Timeout expression. The base class merges the other expressions first.
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            // The same foreign-object cast as in the other merge methods, so a mismatched type
            // throws here.
            ReferenceWaitActivity other = (ReferenceWaitActivity)Match.ForeignObject;
            // Skipped properties are reported to the caller instead of being merged. The caller
            // uses this set to decide which property events to raise.
            if (Match.SkipProperty(TimeoutPropertyMetadata, other?.Timeout))
            {
                skippedProperties.Add(TimeoutPropertyMetadata);
                return;
            }
            // Foreign objects inside the expression are mapped to their local counterparts through
            // the match tree.
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TimeoutPropertyDescriptor, other.Timeout, obj => MatchTree.ForeignToLocal(obj));
            // When the foreign Timeout is null, SetExpression has applied the null value and there
            // is no match to transfer.
            if (other.Timeout != null)
            {
                // The local Timeout is a new expression built from the foreign one, so it takes
                // over the foreign match. The match is then pointed back at it so both sides of
                // the pair are linked.
                Timeout.Match = other.Timeout.Match;
                Timeout.Match.LocalObject = Timeout;
            }
        }

        // The base resources are visited first. The Timeout check uses the property name "Timeout"
        // and passes the expression itself to HasTranslationResources.
        internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            // Text resources are visited only when a Timeout exists and its kind reports
            // translation resources for it.
            if (Timeout != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Timeout", Timeout))
                Timeout.ApplyToTextResources(action);
        }
        #endregion

        #region Kind

        // Per-type metadata singleton. It gives the XML tag name, display name, icon, help data,
        // the property and child lists, and the factories used by the loader and by merge.
        public sealed class Kind : AbstractReferenceActivityKind<Kind>
        {
            /// <summary>
            /// The icon is converted once when the Kind type is initialized and shared by every
            /// access to Icon.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessWait.ico");

            public override string TagName => "ReferenceWaitActivity";

            public override string DisplayName => "Wait";

            public override Icon Icon => _icon;

            /// <summary>
            /// The loader and merge both use the key-only constructor, which skips OnAfterInit, so
            /// the object starts bare and is then filled from the source.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceWaitActivity(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceWaitActivity(key);
            }

            public override int HelpId => 17018;
            public override string DocName => "WaitReference";

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceWaitActivity;

            /// <summary>
            /// Yields fourteen descriptor and metadata pairs: twelve inherited from
            /// AbstractReferenceActivity, then Timeout and Skippable last.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.NamePropertyDescriptor, AbstractReferenceActivity.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.DescriptionPropertyDescriptor, AbstractReferenceActivity.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.LabelPropertyDescriptor, AbstractReferenceActivity.LabelPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.CreatedByPropertyDescriptor, AbstractReferenceActivity.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.LastModifiedByPropertyDescriptor, AbstractReferenceActivity.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.LastModifiedDatePropertyDescriptor, AbstractReferenceActivity.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.LastMergedByPropertyDescriptor, AbstractReferenceActivity.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.LastMergedDatePropertyDescriptor, AbstractReferenceActivity.LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.OriginalKeyPropertyDescriptor, AbstractReferenceActivity.OriginalKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.OriginalNamePropertyDescriptor, AbstractReferenceActivity.OriginalNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.FullSignatureHashPropertyDescriptor, AbstractReferenceActivity.FullSignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractReferenceActivity.CompatibilitySignatureHashPropertyDescriptor, AbstractReferenceActivity.CompatibilitySignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceWaitActivity.TimeoutPropertyDescriptor, ReferenceWaitActivity.TimeoutPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceWaitActivity.SkippablePropertyDescriptor, ReferenceWaitActivity.SkippablePropertyMetadata);
                }
            }
            /// <summary>
            /// This kind declares no runtime properties.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
            /// <summary>
            /// Timeout is not listed here, unlike in ChildCollections.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children => new CollectionMetadata[] {
                 AbstractReferenceActivity.ActivityActionsCollectionMetadata, 
                 ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata};

            public override AbstractObject CreateReferenceOnImport(Import.CreateReferenceOnImportArgs args)
            {
                 // The generic lookup for a top-level reference or reference element is used only
                 // when the base class returns null.
                 return base.CreateReferenceOnImport(args) ?? Import.ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// The base data is set first, then the top-level reference data. The cast requires
            /// self to implement ITopLevelReferenceElement, which this class does.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<Import.IImportAdditionalData> additionalDataSetter, bool forReference) 
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                Import.ImportExtensions.SetAdditionalData((Interfaces.ITopLevelReferenceElement)self, additionalDataSetter, forReference);
            }
        }

        #endregion

        #region Conversion Methods
        // Declares the conversion from a wait activity reference to its parent reference process
        // during import. Source, target and perceived kinds are fixed singletons.
        public sealed class FromReferenceWaitActivityToReferenceProcessConversion : Import.FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceWaitActivityToReferenceProcessConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractReferenceActivityKind<Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractObjectKind<ReferenceProcess.Kind>.Instance;
            /// <summary>
            /// The conversion targets the parent process, but the result is still presented as a
            /// wait activity.
            /// </summary>
            public override AbstractObjectKind PerceivedTargetKind => AbstractReferenceActivityKind<Kind>.Instance; 
        }

        // Declares the conversion from a wait activity reference to a plain Reference during
        // import. As in the process conversion, the perceived target stays the wait activity kind.
        public sealed class FromReferenceWaitActivityToReferenceConversion : Import.FromTopLevelReferenceElementToReferenceConversion<FromReferenceWaitActivityToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractReferenceActivityKind<Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;
            public override AbstractObjectKind PerceivedTargetKind => AbstractReferenceActivityKind<Kind>.Instance; 
        }
        #endregion

        #region Scopes

        // Top-level scope cache for this object. It adds the output parameters to the entries that
        // the base class collects.
        private class ReferenceWaitActivityScopeCache : AbstractReferenceActivityScopeCache
        {
            public ReferenceWaitActivityScopeCache(ReferenceWaitActivity owner) : base(owner) { }

            /// <summary>
            /// The base field is cast back to this type, so the cache assumes it was created with a
            /// ReferenceWaitActivity, as CreateTopLevelScopeEntriesCache does.
            /// </summary>
            private new ReferenceWaitActivity Owner => (ReferenceWaitActivity)owner;

            protected override void AddEntries()
            {
                base.AddEntries();

                // Output parameters enter the scope unless this collection is excluded.
                if (!AvoidEntry(ReferenceWaitActivity.ActivityOutputParametersCollectionMetadata))
                {
                    // Each output parameter is added in collection order.
                    Owner.ActivityOutputParameters.Apply(obj => Add(obj));
                }
            }
        }

        // Returns a new entry object on each call, carrying parent, context and this activity.
        public override sealed Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceWaitActivityScopeEntry(parent, context, this);
        }

        private class ReferenceWaitActivityScopeEntry : AbstractReferenceActivityScopeEntry
        {
            public ReferenceWaitActivityScopeEntry(Scope.ScopeEntry parent, AbstractObject context, ReferenceWaitActivity owner) : base(parent, context, owner) { }

            /// <summary>
            /// Gives typed access to the owner, which is the ReferenceWaitActivity passed to the
            /// constructor.
            /// </summary>
            private new ReferenceWaitActivity Owner => (ReferenceWaitActivity)OwnerObject;
        }

        // Builds the cache type above for this instance. That cache is what adds the output
        // parameters as scope entries.
        protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceWaitActivityScopeCache(this);
        }
        #endregion

        #region Ordering

        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared by all instances. This order defines where the
                // wait-specific properties appear after the inherited ones.
                if (specificProperties == null)
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                    {
                        TimeoutPropertyDescriptor,
                        SkippablePropertyDescriptor,
						new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters, "ActivityOutputParameters"),
                    };
                return specificProperties;
            }
        }

        // The lock guards both lazy lists, and the specific list is built inside it on first use.
        // After the first call every instance gets the same list object, so callers must not
        // modify it.
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The property lists are static and shared by every instance, so building them
                // happens under a type-wide lock, and only once.
                lock (typeof(ReferenceWaitActivity))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                        {
                            AbstractReferenceActivity.NamePropertyDescriptor,
                            AbstractReferenceActivity.DescriptionPropertyDescriptor,
							AbstractReferenceActivity.LabelPropertyDescriptor,
                            AbstractReferenceActivity.OriginalNamePropertyDescriptor
                        };

                    // The order is inherited properties first, then the specific ones, and only
                    // then the reordering, so MoveAfter can find both descriptors.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Ordering is applied once when the cache is built. Later calls return the
                        // already-ordered list.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        // The base reordering runs first, and this override then moves OriginalName.
        protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties)
        {
			base.CustomizePropertiesOrder(properties);

            // OriginalName is placed right after Name. With no other moves, the order becomes
            // Name, OriginalName, Description, Label, Timeout, Skippable,
            // ActivityOutputParameters.
            properties.MoveAfter(AbstractReferenceActivity.OriginalNamePropertyDescriptor, AbstractReferenceActivity.NamePropertyDescriptor);
        }
        #endregion
    }
}
