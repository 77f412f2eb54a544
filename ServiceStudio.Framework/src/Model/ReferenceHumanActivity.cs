/*
 * Models a reference to a human activity of a referenced process. Beside the activity actions it
 * inherits, the element carries an inbox detail expression, inbox instructions text, a skip flag
 * and a sequence of output parameters. Property changes go through private setters that take the
 * write lock, record an undo field change, store the value and raise a property update. The same
 * fields are carried through binary undo serialization, XML attribute and child load and save, and
 * merge from a matched foreign object. Collection queries are answered by comparing a
 * CollectionIndex or a generic type argument against the collections this class adds. The nested
 * Kind, conversion and scope classes describe the element for loading, import, the property grid
 * and name scoping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;

using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Concurrency;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Verify;
using System.Linq;
using ServiceStudio.Common;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Scope;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceHumanActivity 
        : AbstractReferenceActivity, BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature, ITopLevelReferenceElement,
          IInputParametersProvider, IParent<ReferenceActivityOutput>, BridaNia.Model.Processes.Nodes.IProcessNodeSignature
    {
        /// <summary>
        /// Holds the detail expression. It is also exposed as a one-item child collection under
        /// InboxLabelCollectionMetadata, and a null value means that collection counts as empty in
        /// ChildCollectionIsEmpty.
        /// </summary>
        private AbstractExpression _inboxLabel;
        /// <summary>
        /// Holds the instructions text. SetInboxInstructions normalizes it before storing, but
        /// LoadPropertyAttributes and the undo deserializer assign this field directly from their
        /// readers.
        /// </summary>
        private string _inboxInstructions;
        private bool _skippable;
        /// <summary>
        /// Starts as a shared empty sequence. InitializeCollectionDuringLoad or the first AddChild
        /// replaces it with a sequence owned by this object, and every constructor resets it so it
        /// is not left null.
        /// </summary>
        private ISSSequence<ReferenceActivityOutput> _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        /// <summary>
        /// Per-instance cache for the Properties getter, filled on the first read and returned
        /// unchanged afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static cache shared by all instances, filled on first use by SpecificPropertyCollection
        /// and reused by PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static cache of the four base descriptors placed first in PropertyCollection; it is only
        /// written inside the type lock.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static, fully ordered descriptor list built once inside the type lock in
        /// PropertyCollection and shared by every instance afterwards.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The process signature's AllowSkip is this model's Skippable flag under another name.
        /// </summary>
        bool BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.AllowSkip { get { return Skippable; } }

        string BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.Description { get { return Description; } }

        /// <summary>
        /// The signature calls the inbox label Detail, the same second name used in
        /// InboxLabelPropertyMetadata.
        /// </summary>
        BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.Detail { get { return InboxLabel; } }

        string BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.Instructions { get { return InboxInstructions; } }

        string BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.Label { get { return Label; } }

        /// <summary>
        /// Reads return Name; writes go through SetName rather than a field, so any checks and
        /// notifications of SetName apply here too.
        /// </summary>
        string BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// Returns the first CloseActivity among ActivityActions, or null when ActivityActions
        /// holds none.
        /// </summary>
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.CloseActivityAction
        {
            get { return ActivityActions.OfType<ActivityElementActions.CloseActivity>().FirstOrDefault(); }
        }

        /// <summary>
        /// OfType drops any output parameter that does not implement the signature interface
        /// instead of throwing, so the result can be shorter than ActivityOutputParameters.
        /// </summary>
        IEnumerable<BridaNia.Model.Processes.IActivityOutputParameterSignature> BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature.OutputParameters
        {
            get { return this.ActivityOutputParameters.OfType<BridaNia.Model.Processes.IActivityOutputParameterSignature>(); }
        }

        /// <summary>
        /// These audit members of the process node signature pass through to the inherited
        /// CreatedBy, LastMergedBy and LastModified values without conversion.
        /// </summary>
        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy { get { return CreatedBy; } }

        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy { get { return LastMergedBy; } }

        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate { get { return LastMergedDate; } }

        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy { get { return LastModifiedBy; } }

        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate { get { return LastModifiedDate; } }
        #region Hierarchy

        /// <summary>
        /// Returns the shared singleton kind instance, so kind comparisons elsewhere can use
        /// reference equality.
        /// </summary>
        public sealed override AbstractReferenceActivityKind AbstractReferenceActivityKind
        {
            get { return AbstractReferenceActivityKind<Kind>.Instance; }
        }
        #endregion

        #region Accessors

        #region InboxLabel

        /// <summary>
        /// Static getter and setter delegates are handed to the undo system so it can read and
        /// restore the raw field directly, without going back through SetInboxLabel.
        /// </summary>
        private static readonly Func<ReferenceHumanActivity, AbstractExpression> _inboxLabelGetter =
        (ReferenceHumanActivity obj) => { return obj._inboxLabel; };

        private static readonly Action<ReferenceHumanActivity, AbstractExpression> _inboxLabelSetter =
        (ReferenceHumanActivity obj, AbstractExpression val) => { obj._inboxLabel = val; };

        /// <summary>
        /// Pairs the model name InboxLabel with the name Detail; the same metadata object is what
        /// serialization, merge skipping and property-update events are keyed on.
        /// </summary>
        public static readonly PropertyMetadata InboxLabelPropertyMetadata
            = new PropertyMetadata("InboxLabel", "Detail", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Lets the label expression be treated as a child collection; its CollectionIndex is the
        /// key checked in TryGetChildCollection, AcceptsKindInCollection and
        /// ChildCollectionIsEmpty.
        /// </summary>
        public static readonly CollectionMetadata InboxLabelCollectionMetadata
            = new CollectionMetadata(CollectionIndex.InboxLabel, "Detail", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Grid descriptor in the End-User Information category. Its getter lambda reads
        /// InboxLabel; the expression itself is changed through AbstractExpression.SetExpression,
        /// as SetInboxLabel(string) does.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<ReferenceHumanActivity> InboxLabelPropertyDescriptor
            = new ExpressionPropertyDescriptor<ReferenceHumanActivity>(
                new PropertyDescriptorInfo(PropertyType.Expression, "InboxLabel", "Detail", null, "End-User Information", false, false, false, true, true, true, false, (IObject obj) => null, null),
                (ReferenceHumanActivity o) => InboxLabelPropertyMetadata,
                (ReferenceHumanActivity obj) => obj.InboxLabel, null, null, CollectionIndex.InboxLabel, InboxLabelPropertyMetadata, false);

        /// <summary>
        /// Shared by AddExpression, RemoveExpression and merge. A call with the same reference
        /// returns at once, so a no-op assignment takes no lock, records no undo step and raises no
        /// event.
        /// </summary>
        private void SetInboxLabel(AbstractExpression value, SetReason reason)
        {
            // Expressions are compared by reference, so a different object holding equal text
            // still counts as a change.
            if (_inboxLabel != value)
            {
                EnterWriteLock();

                try
                {
                    // Recorded before the assignment so the getter captures the old expression;
                    // undo then restores it through the setter delegate.
                    Undo.Operations.CreateChangeField(this, _inboxLabelGetter, _inboxLabelSetter, InboxLabelPropertyDescriptor.PropertyCSharpType);

                    _inboxLabel = value;

                    // Unlike the other two setters, the update event here is held back whenever
                    // SkipPropertyUpdate reports true for the new value.
                    if (!SkipPropertyUpdate(value))
                        OnPropertyUpdate(InboxLabelPropertyMetadata);
                }
                finally
                {
                    // Releasing in finally keeps the write lock balanced even when the undo record
                    // or an event handler throws.
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region InboxInstructions

        /// <summary>
        /// Same undo delegate pair as for the label, here for the plain string field.
        /// </summary>
        private static readonly Func<ReferenceHumanActivity, String> _inboxInstructionsGetter =
        (ReferenceHumanActivity obj) => { return obj._inboxInstructions; };

        private static readonly Action<ReferenceHumanActivity, String> _inboxInstructionsSetter =
        (ReferenceHumanActivity obj, String val) => { obj._inboxInstructions = val; };

        public static readonly PropertyMetadata InboxInstructionsPropertyMetadata
            = new PropertyMetadata("InboxInstructions", "Instructions", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Unlike the label descriptor, this one carries a setter lambda through the
        /// InboxInstructions property, so grid edits get normalization, undo and the update event.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceHumanActivity> InboxInstructionsPropertyDescriptor
            = new StringPropertyDescriptor<ReferenceHumanActivity>(
                new PropertyDescriptorInfo(PropertyType.Text, "InboxInstructions", "Instructions", null, "End-User Information", false, false, false, true, true, true, false, (IObject obj) => null, null),
                (ReferenceHumanActivity o) => InboxInstructionsPropertyMetadata,
                (ReferenceHumanActivity obj) => obj.InboxInstructions,
                (ReferenceHumanActivity obj, string val) => { obj.InboxInstructions = val; }, false);

        /// <summary>
        /// Normalization runs before the comparison, so both the equality check and the stored
        /// value use the normalized text.
        /// </summary>
        private void SetInboxInstructions(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_inboxInstructions != value)
            {
                EnterWriteLock();

                try
                {
                    // Recorded before the write so undo captures the previous text.
                    Undo.Operations.CreateChangeField(this, _inboxInstructionsGetter, _inboxInstructionsSetter, InboxInstructionsPropertyDescriptor.PropertyCSharpType);

                    _inboxInstructions = value;

                    // Raised on every real change; there is no SkipPropertyUpdate check for this
                    // property.
                    OnPropertyUpdate(InboxInstructionsPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Skippable

        /// <summary>
        /// Undo delegate pair for the skip flag.
        /// </summary>
        private static readonly Func<ReferenceHumanActivity, Boolean> _skippableGetter =
        (ReferenceHumanActivity obj) => { return obj._skippable; };

        private static readonly Action<ReferenceHumanActivity, Boolean> _skippableSetter =
        (ReferenceHumanActivity obj, Boolean val) => { obj._skippable = val; };

        public static readonly PropertyMetadata SkippablePropertyMetadata
            = new PropertyMetadata("Skippable", "AllowSkip", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Shown as Allow Skip in the Advanced category, with a default of false supplied by the
        /// lambda.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ReferenceHumanActivity> SkippablePropertyDescriptor
            = new BooleanPropertyDescriptor<ReferenceHumanActivity>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Skippable", "Allow Skip", null, "Advanced", false, false, false, true, true, false, false, (IObject obj) => false, null),
                (ReferenceHumanActivity o) => SkippablePropertyMetadata,
                (ReferenceHumanActivity obj) => obj.Skippable,
                (ReferenceHumanActivity obj, bool val) => { obj.Skippable = val; });

        /// <summary>
        /// Used both by the public Skippable setter and by MergeRegularProperties; only a different
        /// value takes the lock, records undo and raises the event.
        /// </summary>
        private void SetSkippable(bool value, SetReason reason)
        {

            if (_skippable != value)
            {
                EnterWriteLock();

                try
                {
                    Undo.Operations.CreateChangeField(this, _skippableGetter, _skippableSetter, SkippablePropertyDescriptor.PropertyCSharpType);

                    _skippable = value;

                    OnPropertyUpdate(SkippablePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Public writes pass SetReason.PropertyChanged; merge calls the private setter with
        /// SetReason.Merge instead.
        /// </summary>
        public string InboxInstructions
        {
            get { return _inboxInstructions; }
            set { SetInboxInstructions(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same routing as InboxInstructions: the setter never writes _skippable directly.
        /// </summary>
        public bool Skippable
        {
            get { return _skippable; }
            set { SetSkippable(value, SetReason.PropertyChanged); }
        }
        #endregion

        #endregion

        #region Visitors

        /// <summary>
        /// Double dispatch: the overload of Visit chosen for this concrete type handles the visit.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Hook for recursive traversal; the VisitorResult from OnEnter is returned so the base
        /// traversal can act on it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Matching exit hook, called after the children have been traversed.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Builds base properties followed by the label, instructions and skip descriptors, then
        /// caches the array so later reads neither re-run the concatenation nor rebuild it.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return properties
                    ?? (properties = base.Properties.Concat(InboxLabelPropertyDescriptor, InboxInstructionsPropertyDescriptor, SkippablePropertyDescriptor)
                                          .ToArray());
            }
        }

        /// <summary>
        /// The three own descriptors are matched by name first; any other name is resolved by the
        /// base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == InboxLabelPropertyDescriptor.Name)
                return InboxLabelPropertyDescriptor;
            if (name == InboxInstructionsPropertyDescriptor.Name)
                return InboxInstructionsPropertyDescriptor;
            if (name == SkippablePropertyDescriptor.Name)
                return SkippablePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base validation runs first, then the label expression is validated and the instructions
        /// are checked against a maximum length of 1500.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            InboxLabelPropertyDescriptor.Validate(this, addMessage);
            InboxInstructionsPropertyDescriptor.ValidateMaxLength(this, 1500, addMessage);
        }
        #endregion

        #region References

        /// <summary>
        /// For a given type, yields the collections under which objects of that type may appear at
        /// any depth. Each branch ends with yield break, so at most the listed collections come
        /// back, and a type with no branch yields nothing from this method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractActivityElementAction))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Variables can sit in the output parameter collection and also deeper inside activity
            // actions; the Directly version returns only the output parameters for this type.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Here the actions collection is yielded before the output parameters, in both this
            // method and the Directly version.
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ActivityActionsCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Only the output parameters are listed for this type, so the actions collection is
            // not searched for it.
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
                yield return ActivityActionsCollectionMetadata;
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
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Only actions can hold input parameters here; the Directly version has no branch for
            // this type.
            if (typeof(Type) == typeof(AbstractInputParameter))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(SyntheticInputParameter))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Reached only when no branch matched; the iterator then ends without yielding, after
            // this check on the requested type.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same type switch, limited to immediate children. Several types listed above with both
        /// collections return only one here, because the other collection reaches them only through
        /// nested objects.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractActivityElementAction))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            // Variables sit directly only in the output parameters; those found through actions
            // are deeper.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return ActivityActionsCollectionMetadata;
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
                yield return ActivityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ActivityActionsCollectionMetadata;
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
                yield return ActivityActionsCollectionMetadata;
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
            // Runs only for types with no branch; the enumeration yields nothing for them.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region Parent-Child

        /// <summary>
        /// Undo delegates for swapping the whole sequence, used by the private
        /// ActivityOutputParameters setter.
        /// </summary>
        private static readonly Func<ReferenceHumanActivity, ISSSequence<ReferenceActivityOutput>> _activityOutputParametersGetter =
        (ReferenceHumanActivity obj) => { return obj._activityOutputParameters; };

        private static readonly Action<ReferenceHumanActivity, ISSSequence<ReferenceActivityOutput>> _activityOutputParametersSetter =
        (ReferenceHumanActivity obj, ISSSequence<ReferenceActivityOutput> val) => { obj._activityOutputParameters = val; };

        /// <summary>
        /// Describes the output parameter collection: its name is OutputParameters and its children
        /// are of kind ReferenceActivityOutput.Kind.
        /// </summary>
        public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata
            = new CollectionMetadata(CollectionIndex.ActivityOutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceActivityOutput.Kind), true, false, false, true, false, true, false, false, false, false);

        /// <summary>
        /// The private setter records an undo step when the sequence object changes but takes no
        /// lock and raises no event; AddChild raises the collection events itself.
        /// </summary>
        public ISSSequence<ReferenceActivityOutput> ActivityOutputParameters
        {
            get { return _activityOutputParameters; }
            private set
            {
                if (_activityOutputParameters != value)
                {
                    Undo.Operations.CreateChangeField(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
                    _activityOutputParameters = value;
                }
            }
        }

        /// <summary>
        /// Runs during merge after the base ordering. The cast assumes the matched foreign object
        /// is also a ReferenceHumanActivity.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            ReferenceHumanActivity foreignSelf = (ReferenceHumanActivity)Match.ForeignObject;
            // Skipped when the match excludes this collection or the local sequence is null.
            // ChildMoved is raised only when MergeOrderWith returns true, which also triggers
            // expression rebinding in InnerOnAfterCollectionUpdate.
            if (!(Match.SkipProperty(CollectionIndex.ActivityOutputParameters)) && ActivityOutputParameters != null
                && SSCollectionsExtensions.MergeOrderWith(ActivityOutputParameters, foreignSelf.ActivityOutputParameters))
            {
                OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// Three child collections: the output parameters, the inherited activity actions and the
        /// single-slot label expression.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield return InboxLabelCollectionMetadata;
            }
        }

        /// <summary>
        /// The output collection accepts only the ReferenceActivityOutput kind and the label slot
        /// any expression kind; both also require IsAllowedIn for this parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
                return childKind == AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance && childKind.IsAllowedIn(this);
            else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The label is handed out as a sequence built from the single expression, so callers can
        /// treat it like any other child collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
                return _activityOutputParameters;
            else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
                return InboxLabel.ToSSSequence();

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the output collection before its children are loaded. If only the empty
        /// placeholder exists, a sequence sized to capacity replaces it. If system-structure items
        /// are already present, they are copied into a new sequence of capacity plus their count;
        /// for example, 2 existing items and a capacity of 5 give room for 7, with the 2 placed
        /// first.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
            {
                // With this feature flag on, a collection that may contain system objects is
                // allowed to be writable already; otherwise it must still be the read-only
                // placeholder.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else {
                    DebugExtensions.MustBeTrue(_activityOutputParameters.IsReadOnly);
                }
                if (_activityOutputParameters.IsEmpty())
                {
                    _activityOutputParameters = Collections.CreateSSSequence<ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, (Int32?)capacity);
                }
                else
                {
                    // Only system-structure items are expected to exist before loading starts.
                    DebugExtensions.MustBeTrue(_activityOutputParameters.All(x => x.FromSystemStructure));
                    ISSSequence<ReferenceActivityOutput> existingItems = _activityOutputParameters;
                    _activityOutputParameters = Collections.CreateSSSequence<ReferenceActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity + existingItems.Count);
                    _activityOutputParameters.AddAll(existingItems);
                }
            }
            else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// The label slot counts as empty exactly when InboxLabel is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.ActivityOutputParameters)
                return ActivityOutputParameters.IsEmpty();
            else if (collectionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
                return InboxLabel == null;

            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #region IParent<ReferenceActivityOutput>
        /// <summary>
        /// Inside the scope-cache change block, Collections.Initialize swaps the placeholder for an
        /// owned sequence before the add, and AndCheckResult asserts the add succeeded. The
        /// child-added hook runs before the ChildCreated collection event.
        /// </summary>
        void IParent<ReferenceActivityOutput>.AddChild(ReferenceActivityOutput child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ActivityOutputParameters = Collections.Initialize(ActivityOutputParameters, this, ActivityOutputParametersCollectionMetadata);
                DebugExtensions.AndCheckResult(ActivityOutputParameters.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<ReferenceActivityOutput>.RemoveChild(ReferenceActivityOutput child)
        {
            // The index is captured before removal because OnAfterChildRemoved needs the child's
            // old position; AndCheckResult asserts the child was found.
            int indexInParent = ActivityOutputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ActivityOutputParameters.RemoveAt(indexInParent);
            });
            // On removal the collection event fires before the per-child hook, the reverse of the
            // order used in AddChild.
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside an output parameter bubbles up as a ChildUpdated event that carries the
        /// original metadata and owner, then the per-child hook runs.
        /// </summary>
        void IParent<ReferenceActivityOutput>.OnChildUpdate(ReferenceActivityOutput child,
            Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated,
                originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every ReferenceActivityOutput child belongs to the one output collection, whatever child
        /// is passed.
        /// </summary>
        CollectionMetadata IParent<ReferenceActivityOutput>.GetChildCollectionMetadata(ReferenceActivityOutput child)
        {
            return ActivityOutputParametersCollectionMetadata;
        }

        /// <summary>
        /// Returns the live sequence, which may still be the empty placeholder before the first
        /// child is added.
        /// </summary>
        ISSCollection<ReferenceActivityOutput> IParent<ReferenceActivityOutput>.GetChildCollection(
            ReferenceActivityOutput child)
        {
            return ActivityOutputParameters;
        }
        #endregion

        #region IInputParametersProvider

        /// <summary>
        /// Output parameters are exposed as input parameters through Cast, which throws
        /// InvalidCastException if any element does not implement IInputParameter.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            get { return this.ActivityOutputParameters.Cast<IInputParameter>(); }
        }

        /// <summary>
        /// False when this object is read-only; otherwise the kind decides through AllowImportOf,
        /// with a tag-name resolver that always returns null.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance, (tagName) => null);
            }
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get
            {
                // The kind any new parameter would have, the same kind that
                // AcceptsKindInCollection allows in the output collection.
                return AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
            }
        }

        /// <summary>
        /// This provider never adds parameters: every call throws InvalidOperationException.
        /// </summary>
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        #endregion

        /// <summary>
        /// Maps the ReferenceActivityOutput kind to the output collection; other kinds are resolved
        /// by the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance)
                return ActivityOutputParametersCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// After the base handling, a reorder of the output parameters makes every ParsedExpression
        /// that refers to this object rebind against the new order.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (reason == UpdateReason.ChildMoved && collection == ActivityOutputParametersCollectionMetadata)
            {
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
            }
        }
        #endregion

        #region Expressions

        #region InboxLabel

        /// <summary>
        /// Read-only here; the slot changes only through SetInboxLabel(string), AddExpression,
        /// RemoveExpression and merge.
        /// </summary>
        public AbstractExpression InboxLabel
        {
            get { return _inboxLabel; }
        }

        /// <summary>
        /// Passes the text to AbstractExpression.SetExpression together with the InboxLabel
        /// descriptor; the load path uses this when the label is stored as an attribute.
        /// </summary>
        public void SetInboxLabel(string value)
        {
            AbstractExpression.SetExpression(this, InboxLabelPropertyDescriptor, value);
        }
        #endregion

        /// <summary>
        /// The label is the only expression slot this class adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return InboxLabelCollectionMetadata;
            }
        }

        /// <summary>
        /// Returns the label for its own collection index and asks the base class for any other.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == InboxLabelPropertyDescriptor.CollectionIndex)
                return InboxLabel;

            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Called for a new expression child. For the label, the slot must be empty beforehand,
        /// then it is filled through the undoable setter and the child-added hook runs; other
        /// expressions go to the base class.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == InboxLabelPropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(InboxLabel);
                SetInboxLabel(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else
                base.AddExpression(child);
        }

        /// <summary>
        /// The slot must be filled before it is cleared, and clearing goes through the same
        /// undoable setter.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == InboxLabelPropertyDescriptor)
            {
                DebugExtensions.MustBeSet(InboxLabel);
                SetInboxLabel(null, SetReason.PropertyChanged);
            }
            else
                base.RemoveExpression(child);
        }

        /// <summary>
        /// Maps an expression to its collection by the descriptor of its associated property.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == InboxLabelPropertyDescriptor)
                return InboxLabelCollectionMetadata;

            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// The label expression is not restricted to any data type.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            if (exprProperty.AsPropertyDescriptor == InboxLabelPropertyDescriptor)
                return RequiredTypes.Any;

            return base.GetRequiredExpressionTypes(exprProperty);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Convenience overload for a ReferenceProcess parent; the cast selects the general
        /// constructor below.
        /// </summary>
        public ReferenceHumanActivity(ReferenceProcess parent, string name, ObjectKey originalKey)
            : this((IParent<AbstractReferenceActivity>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// Model API constructor: after base setup it resets the output placeholder and runs
        /// OnAfterInit while holding the write lock.
        /// </summary>
        [ModelAPIConstructorAttribute]
        public ReferenceHumanActivity(IParent<AbstractReferenceActivity> parent, string name, ObjectKey originalKey)
            : base(parent, name, originalKey)
        {
            _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();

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
        /// Key-only constructor used by Kind when loading and merging; it skips OnAfterInit, and
        /// the fields are filled afterwards by the loader or by merge.
        /// </summary>
        private ReferenceHumanActivity(ObjectKey key)
            : base(key)
        {
            _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        }
        #endregion

        #region Copy-able

        /// <summary>
        /// The fields are read in the same order Serialize writes them: label, instructions, skip
        /// flag, output parameters.
        /// </summary>
        public ReferenceHumanActivity(IUndoDeserializer reader)
            : base(reader)
        {
            _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();

            reader.Read(out _inboxLabel);
            reader.Read(out _inboxInstructions);
            reader.Read(out _skippable);
            reader.Read(out _activityOutputParameters);

            // A null sequence from the reader is replaced by the placeholder so later code can
            // call members on it without a null check.
            if (_activityOutputParameters == null)
                _activityOutputParameters = Collections.EmptySequence<ReferenceActivityOutput>();
        }

        /// <summary>
        /// Each field is written only when the writer asks for its metadata; the order has to match
        /// the reading constructor above.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(InboxLabelPropertyMetadata))
                writer.Write(_inboxLabel);
            if (writer.ShouldSerialize(InboxInstructionsPropertyMetadata))
                writer.Write(_inboxInstructions);
            if (writer.ShouldSerialize(SkippablePropertyMetadata))
                writer.Write(_skippable);

            if (writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata))
                writer.Write(ActivityOutputParameters);
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Instructions and the skip flag are assigned straight to the fields, so loading records
        /// no undo, raises no events and does not normalize the text. The label is read here only
        /// when it is stored as an attribute; in element form it arrives in InnerLoadChildren.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _inboxInstructions = loader.GetString(InboxInstructionsPropertyMetadata);
            _skippable = loader.GetBoolean(SkippablePropertyMetadata);

            if (!loader.LoadExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
            {
                // Parsing the label text is deferred through ExecuteDuringLoadOrImport rather than
                // run inline.
                ExecuteDuringLoadOrImport(() =>
                {
                    SetInboxLabel(loader.GetString(InboxLabelPropertyMetadata));
                });
            }
        }

        /// <summary>
        /// Mirrors LoadPropertyAttributes: plain values become attributes, and the label becomes an
        /// attribute only when it is not saved as an element.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, InboxInstructionsPropertyMetadata))
                saver.AddAttribute(InboxInstructionsPropertyMetadata, _inboxInstructions);
            if (saver.ShouldSave(this, SkippablePropertyMetadata))
                saver.AddAttribute(SkippablePropertyMetadata, _skippable);

            if (!saver.SaveExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
            {
                if (saver.ShouldSave(this, InboxLabelPropertyMetadata))
                    saver.AddAttribute(InboxLabelPropertyMetadata, _inboxLabel);
            }
        }

        /// <summary>
        /// In element form the label is loaded as a child before the output parameters.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.LoadExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
                loader.LoadChildren(this, InboxLabelPropertyDescriptor.CollectionIndex);

            if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.ActivityOutputParameters);
        }

        /// <summary>
        /// Mirrors InnerLoadChildren: the label child is written only in element form, and the
        /// output parameters are written with their count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);


            if (saver.SaveExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
            {
                if (saver.ShouldSave(this, InboxLabelPropertyMetadata))
                    saver.SaveChild(InboxLabelPropertyMetadata, InboxLabelPropertyDescriptor.CollectionIndex, InboxLabel);
            }

            if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
                saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
        }

        #endregion

        #region Merge

        /// <summary>
        /// After merge, an update event is raised for each of the three properties that wasSet
        /// reports as changed.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(InboxLabelPropertyMetadata))
                OnPropertyUpdate(InboxLabelPropertyMetadata);
            if (wasSet(InboxInstructionsPropertyMetadata))
                OnPropertyUpdate(InboxInstructionsPropertyMetadata);
            if (wasSet(SkippablePropertyMetadata))
                OnPropertyUpdate(SkippablePropertyMetadata);
        }

        /// <summary>
        /// Each property is either recorded in skippedProperties or copied from the foreign object
        /// through its normal setter with SetReason.Merge, so undo and events happen only when the
        /// value differs.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            ReferenceHumanActivity foreignSelf = (ReferenceHumanActivity)Match.ForeignObject;

            if (Match.SkipProperty(InboxInstructionsPropertyMetadata))
                skippedProperties.Add(InboxInstructionsPropertyMetadata);
            else
                SetInboxInstructions(foreignSelf.InboxInstructions, SetReason.Merge);

            if (Match.SkipProperty(SkippablePropertyMetadata))
                skippedProperties.Add(SkippablePropertyMetadata);
            else
                SetSkippable(foreignSelf.Skippable, SetReason.Merge);
        }

        /// <summary>
        /// Merges the label expression separately from plain properties, with object references
        /// mapped from the foreign tree to the local one.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            ReferenceHumanActivity foreignSelf = (ReferenceHumanActivity)Match.ForeignObject;

            // The foreign label is passed to SkipProperty so the decision can depend on it.
            if (Match.SkipProperty(InboxLabelPropertyMetadata, foreignSelf?.InboxLabel))
            {
                skippedProperties.Add(InboxLabelPropertyMetadata);
            }
            else
            {
                // Rebuilds the local label from the foreign one, translating each referenced
                // object through MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, InboxLabelPropertyDescriptor, foreignSelf.InboxLabel, obj => MatchTree.ForeignToLocal(obj));
                // When a foreign label exists, the new local label takes over its match, and the
                // match is pointed back at the local label so both sides stay linked.
                if (foreignSelf.InboxLabel != null)
                {
                    InboxLabel.Match = foreignSelf.InboxLabel.Match;
                    InboxLabel.Match.LocalObject = InboxLabel;
                }
            }
        }
        #endregion

        #region Text Resources

        /// <summary>
        /// Text resources of the label are visited only when a label exists and the kind reports
        /// translation resources for the InboxLabel property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            if (InboxLabel != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "InboxLabel", InboxLabel))
                InboxLabel.ApplyToTextResources(action);
        }
        #endregion

        #region Kind

        /// <summary>
        /// Kind descriptor for this element: its tag name, display name and icon, instance creation
        /// for loading and merge, the property and child lists, and import handling.
        /// </summary>
        public sealed class Kind : AbstractReferenceActivityKind<Kind>
        {
            /// <summary>
            /// The icon is loaded once, when the Kind class is initialized, and shared by every
            /// call to Icon.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessHumanActivity.ico");

            /// <summary>
            /// Tag name of this kind, distinct from the display name below.
            /// </summary>
            public override string TagName
            {
                get { return "ReferenceHumanActivity"; }
            }

            public override string DisplayName
            {
                get { return "Human Activity"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            /// <summary>
            /// Loading and merge both build the instance with the key-only constructor, so neither
            /// path runs OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceHumanActivity(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceHumanActivity(key);
            }

            public override int HelpId
            {
                get { return 17015; }
            }

            public override string DocName
            {
                get { return "HumanActivityReference"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ProcessReference; }
            }

            /// <summary>
            /// Base descriptors are listed first, then the label, instructions and skip pairs, each
            /// descriptor with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InboxLabelPropertyDescriptor, InboxLabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InboxInstructionsPropertyDescriptor, InboxInstructionsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SkippablePropertyDescriptor, SkippablePropertyMetadata);
                }
            }

            /// <summary>
            /// This kind defines no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// The kind lists the actions and the output parameters; the label slot is not part of
            /// this list.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                }
            }

            /// <summary>
            /// The base import result is used when it is not null; otherwise the referer looks up a
            /// top-level reference or reference element by the originally referred identifier.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args)
                    ?? args
                        .Referer
                        .GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// After the base data, the element adds its own import data through its
            /// ITopLevelReferenceElement implementation, with the same forReference flag.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }
        #endregion

        #region Conversions

        /// <summary>
        /// Conversion from this activity kind to the ReferenceProcess kind; the perceived target
        /// remains this activity kind.
        /// </summary>
        public sealed class FromReferenceHumanActivityToReferenceProcessConversion
            : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceHumanActivityToReferenceProcessConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractReferenceActivityKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<ReferenceProcess.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractReferenceActivityKind<Kind>.Instance; }
            }
        }

        /// <summary>
        /// Conversion from this activity kind to the Reference kind; the perceived target is again
        /// this activity kind.
        /// </summary>
        public sealed class FromReferenceHumanActivityToReferenceConversion
            : FromTopLevelReferenceElementToReferenceConversion<FromReferenceHumanActivityToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractReferenceActivityKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractReferenceActivityKind<Kind>.Instance; }
            }
        }
        #endregion

        #region Scoping

        /// <summary>
        /// Scope cache for this element: besides the base entries, it adds each output parameter
        /// unless AvoidEntry excludes that collection.
        /// </summary>
        private class ReferenceHumanActivityScopeCache : AbstractReferenceActivityScopeCache
        {
            private ReferenceHumanActivity Owner
            {
                get { return (ReferenceHumanActivity)owner; }
            }

            public ReferenceHumanActivityScopeCache(ReferenceHumanActivity owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();

                // AvoidEntry is checked once for the whole collection, so either all output
                // parameters are added or none are.
                if (!AvoidEntry(ActivityOutputParametersCollectionMetadata))
                    Owner.ActivityOutputParameters.Apply(obj => Add(obj));
            }
        }

        /// <summary>
        /// Scope entry type for this element; it adds nothing beyond the base entry and the typed
        /// Owner accessor.
        /// </summary>
        private class ReferenceHumanActivityScopeEntry : AbstractReferenceActivityScopeEntry
        {
            private ReferenceHumanActivity Owner
            {
                get { return (ReferenceHumanActivity)OwnerObject; }
            }

            public ReferenceHumanActivityScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceHumanActivity owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// A new entry object is created on every call, tied to the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceHumanActivityScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level cache is built from this element's scope cache type, so the output
        /// parameters are part of scope lookup.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceHumanActivityScopeCache(this);
        }
        #endregion

        #region Reference-able

        /// <summary>
        /// Lazily builds the four descriptors this class adds: the three property descriptors and a
        /// wrapper for the output parameter collection. PropertyCollection reads it inside its
        /// lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                            {
                                 InboxLabelPropertyDescriptor, InboxInstructionsPropertyDescriptor, SkippablePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters,"ActivityOutputParameters")
                            };
                }

                return specificProperties;
            }
        }

        /// <summary>
        /// Builds the shared list once under a lock on the type: the four base descriptors, then
        /// the specific ones, then the reordering. Before reordering the list is Name, Description,
        /// Label, OriginalName, InboxLabel, InboxInstructions, Skippable and the output wrapper.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ReferenceHumanActivity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                                NamePropertyDescriptor, DescriptionPropertyDescriptor, LabelPropertyDescriptor, OriginalNamePropertyDescriptor
                        };
                    }

                    if (propertyCollection == null)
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

        /// <summary>
        /// After the base reordering, OriginalNamePropertyDescriptor is moved relative to
        /// NamePropertyDescriptor with MoveAfter.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);

            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }
        #endregion
    }
}
