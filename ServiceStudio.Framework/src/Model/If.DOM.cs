/*
 * Models an If widget: a name, a Boolean condition expression, a design mode and an ordered
 * sequence of IfBranch children. Every write to these values goes through a private setter that
 * compares against the current value, takes the write lock, records an undo entry through
 * Operations.CreateChangeField before assigning, and then raises a property-update notice. The
 * collection members map each CollectionIndex to a backing store. The branches index maps to the
 * branch sequence, the condition index maps to the condition expression, and every other index
 * falls through to the base class. Through that mapping the generic framework can enumerate,
 * accept, load, add, remove and merge children without knowing this widget. The explicit BridaNia
 * interface members only cast and forward to these same members, so external callers get the same
 * undo and notification behaviour.
 */
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using EXPR = ServiceStudio.Expressions;
using MODEL = ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        #region If

        public sealed partial class If : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IIfWidget, ServiceStudio.Model.Interfaces.IParent<IfBranch>
        {
            /// <summary>
            /// Holds the single condition expression; null means no condition, which
            /// ChildCollectionIsEmpty reports as an empty condition slot and which AddExpression
            /// requires before setting a new one.
            /// </summary>
            private EXPR.AbstractExpression _condition;
            /// <summary>
            /// Starts as the shared empty sequence rather than a sequence owned by this widget;
            /// AddChild swaps it for an initialised one before the first add, and
            /// InitializeCollectionDuringLoad replaces it with one sized for the loaded items.
            /// </summary>
            private ISSSequence<IfBranch> _branches = Collections.EmptySequence<IfBranch>();
            /// <summary>
            /// Holds the name after normalisation, and after clash resolution when the change came
            /// through SetName(string); it is written only inside SetName(string, SetReason).
            /// </summary>
            private string _name;
            /// <summary>
            /// Written only through SetDesignMode, so every change is paired with an undo record
            /// and a DesignModePropertyMetadata notice.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            /// <summary>
            /// Cache for the Properties getter; stays null until the first read fills it, and is
            /// never cleared afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;

            /// <summary>
            /// Forwards the id and behavior unchanged; this widget adds no rule of its own to
            /// translation behaviour.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Exposes the stored condition through the library interface type; the value is the
            /// same object returned by Condition, or null when no condition is set.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IIfWidget.Condition { get { return this.Condition; } }

            /// <summary>
            /// Routes text through SetCondition(string), which parses it via the shared expression
            /// helper instead of storing the string.
            /// </summary>
            void BridaNia.Model.UI.Web.Widgets.IIfWidget.SetCondition(string value)
            {
                this.SetCondition(value);
            }

            /// <summary>
            /// The two DesignMode enums are converted by casting, which maps by underlying numeric
            /// value in both directions; the setter goes through the DesignMode property, so it
            /// records undo and notifies like any other change.
            /// </summary>
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.IIfWidget.DesignMode { get { return (BridaNia.Model.Enumerations.DesignMode)DesignMode; } set { DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value; } }

            /// <summary>
            /// Setting the name through the interface uses SetName(string), so the value is
            /// normalised and clash-resolved exactly as a user edit would be.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IIfWidget.Name { get { return this.Name; } set { this.SetName(value); } }

            /// <summary>
            /// The signature interface is read-only, so it exposes the design mode through a getter
            /// with the same numeric cast as the writable interface.
            /// </summary>
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature.DesignMode
            {
                get { return (BridaNia.Model.Enumerations.DesignMode)DesignMode; }
            }

            /// <summary>
            /// Explicit casts of a reference yield null for a null branch, but throw
            /// InvalidCastException if the branch object does not implement the signature
            /// interface.
            /// </summary>
            BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature.TrueBranch
            {
                get { return (BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature)this.TrueBranch; }
            }

            BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature.FalseBranch
            {
                get { return (BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature)this.FalseBranch; }
            }

            /// <summary>
            /// The writable interface returns the same branch object as the signature variant, cast
            /// to the interface that allows modification.
            /// </summary>
            BridaNia.Model.UI.Web.Widgets.IIfBranchWidget BridaNia.Model.UI.Web.Widgets.IIfWidget.TrueBranch
            {
                get { return (BridaNia.Model.UI.Web.Widgets.IIfBranchWidget)this.TrueBranch; }
            }

            BridaNia.Model.UI.Web.Widgets.IIfBranchWidget BridaNia.Model.UI.Web.Widgets.IIfWidget.FalseBranch
            {
                get { return (BridaNia.Model.UI.Web.Widgets.IIfBranchWidget)this.FalseBranch; }
            }

            /// <summary>
            /// Returns the shared kind singleton for If, which other code can compare by reference
            /// to identify this widget type.
            /// </summary>
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<If.Kind>.Instance; } }

            /// <summary>
            /// Central name setter; every name change goes through here so it is normalised,
            /// recorded for undo and announced.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Empty strings and line breaks are normalised before comparing, so a value that
                // only differs by them counts as unchanged.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged)
                {
                    // Clash resolution runs only for user-driven changes, so other set reasons
                    // keep the name exactly as given.
                    value = NameClash(this, value);
                }

                // The comparison runs on the normalised, clash-resolved value, so re-entering the
                // current name skips the lock, the callbacks, the undo record and the notice
                // altogether.
                if (_name != value)
                {
                    // The lock is taken only once a change is certain, and it is held for the
                    // callback, the undo record, the assignment and the notice so they form one
                    // step.
                    EnterWriteLock();
                    try
                    {

                        // The before-change callback receives the old name, so it must run before
                        // the field is overwritten.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(this.Name, value, reason);
                        }

                        // The undo record captures the current value through the getter, so it
                        // must be created before assigning the new one.
                        Operations.CreateChangeField<If, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The notice is raised after the assignment, so listeners reading Name
                        // already see the new value.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The write lock is released even when a callback or notification throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Stores the condition expression with undo tracking; a null value clears it.
            /// </summary>
            private void SetCondition(EXPR.AbstractExpression value, SetReason reason)
            {

                // A value equal to the current condition makes this call a no-op: no lock, no undo
                // entry and no notice.
                if (_condition != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // As with the name, the undo record reads the current condition through
                        // the getter, so it has to come before the field is overwritten.
                        Operations.CreateChangeField<If, EXPR.AbstractExpression>(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                        _condition = value;

                        // Whether the property-update notice is raised depends on the new
                        // expression; the field and the undo record are set either way.
                        if (!this.SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ConditionPropertyMetadata);
                        }
                    }
                    finally
                    {
                        // Released in finally so a throwing notification or undo step cannot leave
                        // the widget locked.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Sets the design-time display mode with undo tracking; setting the same value does
            /// nothing.
            /// </summary>
            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
            {
                // The enum comparison means reassigning the current mode neither locks nor creates
                // an undo entry.
                if (_designMode != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<If, BridaNia.Model.Implementation.Enumerations.DesignMode>(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        // Raised after the field is written and while still under the write lock,
                        // in the same order as the name and condition setters.
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Returns the stored field as is; normalisation happens on write, not on read.
            /// </summary>
            public sealed override string Name { get { return _name; } }

            /// <summary>
            /// The public entry always passes PropertyChanged, so callers here always get clash
            /// resolution through NameClash.
            /// </summary>
            public void SetName(string value)
            {
                this.SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The setter passes PropertyChanged and relies on SetDesignMode for the equality
            /// check, the undo entry and the notice.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode { get { return _designMode; } set { this.SetDesignMode(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's overload for If, so visitors can
            /// handle this widget specifically.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the visitor's own result for entering an If, which the recursive traversal
            /// then uses to continue.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Called when the recursive traversal leaves this widget, after its children have been
            /// visited.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The combined descriptor list is built once on first use and reused after that.
            /// </summary>
            public override IEnumerable<MODEL.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // The null check makes the first read build the list; later reads return the
                    // same array instance.
                    if (properties == null)
                    {
                        // ToArray materialises the concatenation once, so base.Properties is
                        // queried only on the first read; with N base descriptors the cache holds
                        // N + 3 entries, with name, condition and design mode last in that order.
                        properties = base.Properties.Concat(
                            new MODEL.PropertyDescriptors.PropertyDescriptor[]
                            {
                                NamePropertyDescriptor, ConditionPropertyDescriptor, DesignModePropertyDescriptor,
                            }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Name, condition and design mode are matched here first; any other name falls through
            /// to the base.
            /// </summary>
            public override MODEL.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // String == is an ordinal, case-sensitive comparison, so only the exact descriptor
                // name matches; any other casing falls through to the base lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                else if (name == ConditionPropertyDescriptor.Name)
                {
                    return ConditionPropertyDescriptor;
                }

                else if (name == DesignModePropertyDescriptor.Name)
                {
                    return DesignModePropertyDescriptor;
                }

                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            /// <summary>
            /// The condition gets its own validation after the base properties are checked.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // The base runs first, so its messages are added before any message about the
                // condition.
                base.ValidateProperties(addMessage);
                ConditionPropertyDescriptor.Validate(this, addMessage);
            }

            #region Child Generic Definition - Variables

            /// <summary>
            /// Maps a requested child type to the collections that may hold such children at any
            /// depth; almost every type lives under the branches.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {

                // Each test compares the exact type argument with typeof, so a subtype of a listed
                // type does not match and ends at the final check instead of yielding a
                // collection.
                if (typeof(Type) == typeof(MODEL.AbstractWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Each listed type is answered with the branches collection only, since everything
                // below an If sits inside one of its branches.
                if (typeof(Type) == typeof(MODEL.Argument))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.CustomEventHandler))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.CustomProperty))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.ExtendedProperty))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IAjaxRefreshTarget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.ICompositeWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.ICustomEventsConsumer))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.ICustomObject))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IHtmlElementWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IIfWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IInlineExpressionWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IInputParametersConsumer))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Intermediate objects can sit both in the metadata collection and deeper under
                // the branches, so both are returned.
                if (typeof(Type) == typeof(MODEL.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithCalculatedName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithChangeTracking))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithMetadata))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithTypeConversions))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithTypeProperty))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithWritableName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IPlaceholderWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IRecordCompositeWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IRecordListCompositeWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferableWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferedByName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferenceableElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferenceParametersConsumer))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IServerPlaceholderWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IValidationWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWatchable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWidgetWithVariables))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.ReferenceParameterArgument))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Event types are matched the same way, so asking for these event classes also
                // leads into the branches collection.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Concrete widget classes are listed one by one; a widget class missing from this
                // list gets no collection here even though it could sit in a branch.
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Button))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Container))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Image))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Input))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Link))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListBox))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Reached only for types not listed above; no collection is yielded for them.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same mapping restricted to direct children, so only types that sit straight in a
            /// collection of this widget are listed.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {

                // Only types that are direct children are listed; for example IfBranch instances
                // are found through AbstractWidget or IWidget, while deeper widget types are left
                // to the recursive variant.
                if (typeof(Type) == typeof(MODEL.AbstractWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Directly, intermediate objects appear only in the metadata collection, not in
                // the branches.
                if (typeof(Type) == typeof(MODEL.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                // Metadata-bearing, referable and watchable children are answered with the
                // branches collection as well.
                if (typeof(Type) == typeof(MODEL.Interfaces.IObjectWithMetadata))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferedByName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IReferenceableElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWatchable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(MODEL.Interfaces.IWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }

                // Runs for any type not matched above, so an unlisted type yields an empty
                // sequence after this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The setter is private and records an undo entry only when the sequence instance
            /// actually changes.
            /// </summary>
            public ISSSequence<IfBranch> Branches
            {
                get
                {
                    return _branches;
                }
                private set
                {
                    // Assigning the same sequence instance is ignored, so AddChild can reassign
                    // the result of Initialize on every add without stacking undo entries.
                    if (_branches != value)
                    {
                        // The undo entry is taken before the field changes; no property notice is
                        // raised here because AddChild raises a collection notice itself.
                        Operations.CreateChangeField<If, ISSSequence<IfBranch>>(this, _branchesGetter, _branchesSetter);
                        _branches = value;
                    }
                }
            }

            /// <summary>
            /// Reorders the branches to match the foreign object of the current merge match, after
            /// the base has merged its own sequences.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base merges its own sequences first, so this override only has to reorder
                // the branches.
                base.MergeSequencesOrder();

                // The cast assumes the matched foreign object is also an If.
                If other = (If)this.Match.ForeignObject;
                // Order merging is skipped when the match says to skip the branches collection or
                // when there is no branches collection; a change notice is raised only when the
                // merge reports that the order changed.
                if (((!this.Match.SkipProperty(CollectionIndex.Branches)) && (this.Branches != null)) && this.Branches.MergeOrderWith(other.Branches))
                {
                    // ChildMoved is reported with no original change data, since only the order of
                    // existing branches changed.
                    this.OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            #endregion

            /// <summary>
            /// The order here is the order in which child collections are enumerated.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {

                    // Text resources come first and the condition slot last; callers that walk
                    // ChildCollections see children in this order.
                    yield return TextResourcesCollectionMetadata;
                    yield return BranchesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ConditionCollectionMetadata;
                }
            }

            /// <summary>
            /// Collection 114 is the branches collection and accepts only the If branch kind; the
            /// condition slot accepts only expression kinds; both also require the kind to be
            /// allowed in this widget.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Reference equality against the IfBranch kind singleton accepts that kind only,
                // so any other kind, including a subclass kind, is rejected for the branches
                // collection.
                if (collectionIndex == CollectionIndex.Branches)
                {
                    return (Object.ReferenceEquals(childKind, ServiceStudio.Model.AbstractServerWebWidgetKind<MODEL.WebWidgets.IfBranch.Kind>.Instance) && childKind.IsAllowedIn(this));
                }
                else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    // The is test accepts any expression kind, including derived kinds, provided
                    // the kind also allows itself in this widget.
                    return ((childKind is EXPR.AbstractExpressionKind) && childKind.IsAllowedIn(this));
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the field directly, which may still be the shared empty sequence when no
                // branch has been added or loaded.
                if (collectionIndex == CollectionIndex.Branches)
                {
                    return _branches;
                }

                else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    // The single condition is exposed as a sequence so it can be handled like the
                    // other child collections.
                    return this.Condition.ToSSSequence();
                }

                else
                {
                    // Other indexes, such as text resources and metadata, are resolved by the
                    // base.
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Branches)
                {
                    // With the feature flag off, the branches collection must already be read-only
                    // when loading starts; with it on, a writable collection is accepted only if
                    // this index may hold system objects.
                    if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)
                    {
                        // MustBeTrue asserts the condition; with the flag off, only a read-only
                        // sequence is expected at this point.
                        _branches.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_branches.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty collection is simply replaced by one sized to the loaded capacity.
                    if (_branches.IsEmpty())
                    {
                        // The placeholder is dropped and a fresh sequence owned by this widget is
                        // created with room for exactly the number of items about to load.
                        _branches = ServiceStudio.Model.Collections.CreateSSSequence<MODEL.WebWidgets.IfBranch>(this, BranchesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Anything already present before load must come from the system
                        // structure; those items are copied first, so loaded branches follow them
                        // and the new capacity is the loaded count plus the existing count.
                        _branches.All(x => x.FromSystemStructure).MustBeTrue();
                        // The old sequence is kept so its system items can be copied into the
                        // replacement.
                        ISSSequence<MODEL.WebWidgets.IfBranch> oldBranches = _branches;
                        // For example, two system branches and a capacity of three give a sequence
                        // sized for five.
                        _branches = ServiceStudio.Model.Collections.CreateSSSequence<MODEL.WebWidgets.IfBranch>(this, BranchesCollectionMetadata, capacity + oldBranches.Count);
                        // AddAll copies the system branches in their existing order before any
                        // loaded branch is appended.
                        _branches.AddAll(oldBranches);
                    }
                }
                else
                {
                    // Other collection indexes are initialised by the base.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Branches)
                {
                    // Reads through the Branches property, so the shared empty placeholder also
                    // counts as empty.
                    return this.Branches.IsEmpty();
                }
                else if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    // The condition slot counts as empty when no condition is set.
                    return this.Condition == null;
                }
                else
                {
                    // Other indexes report emptiness through the base.
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }


            /// <summary>
            /// Makes sure the branches sequence exists before adding; the add must succeed. Notices
            /// are raised after the scope-cache change completes.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<IfBranch>.AddChild(IfBranch child, bool isLazyLoading)
            {
                // The isLazyLoading flag is passed through unchanged, and both the initialisation
                // and the add run inside the scope-cache change.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize ensures this widget owns an initialised sequence; the result goes
                    // through the private setter, so an undo entry is made only when a different
                    // instance is returned.
                    this.Branches = this.Branches.Initialize(this, BranchesCollectionMetadata);
                    // AndCheckResult asserts that Add reported success.
                    this.Branches.Add(child).AndCheckResult();
                });
                // The after-added hook runs before the ChildCreated collection notice, so hook
                // work is done by the time listeners hear of the new branch.
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// IndexOf followed by AndCheckResult asserts that the child is actually a branch of
            /// this widget.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<IfBranch>.RemoveChild(IfBranch child)
            {
                // The index is taken before removal, since it is passed to the after-removed
                // callback once the child is gone.
                int indexInParent = this.Branches.IndexOf(child).AndCheckResult();
                // Removal is never treated as lazy loading, so false is always passed to the
                // scope-cache change.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.Branches.RemoveAt(indexInParent);
                });
                // Unlike AddChild, the collection notice is raised before the after-child hook;
                // the hook gets the index the child held before removal.
                this.OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a branch is reported as an update of the branches collection,
            /// passing along the original change data.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<IfBranch>.OnChildUpdate(IfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original metadata, its owner and the change-tracking flag are passed through
                // unchanged, so listeners can trace the change back to the branch property that
                // caused it.
                this.OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                // The after-updated hook runs once the collection notice has been raised.
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The argument is not examined; every IfBranch child maps to the branches collection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<IfBranch>.GetChildCollectionMetadata(IfBranch child)
            {
                return BranchesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live sequence that holds the child, or the empty placeholder if none has
            /// been added.
            /// </summary>
            ISSCollection<IfBranch> ServiceStudio.Model.Interfaces.IParent<IfBranch>.GetChildCollection(IfBranch child)
            {
                return this.Branches;
            }

            /// <summary>
            /// Only the If branch kind maps to the branches collection here; other kinds are
            /// resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the exact IfBranch kind singleton matches; every other kind is left to the
                // base.
                if (Object.ReferenceEquals(kind, ServiceStudio.Model.AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>.Instance))
                {
                    return BranchesCollectionMetadata;
                }

                // Kinds such as expressions or metadata objects are resolved by the base.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Read-only from outside; changes come through SetCondition(string) or through
            /// AddExpression and RemoveExpression.
            /// </summary>
            public EXPR.AbstractExpression Condition
            {
                get { return _condition; }
            }

            /// <summary>
            /// Parses the text into an expression through the shared helper bound to the condition
            /// descriptor.
            /// </summary>
            public void SetCondition(string value)
            {
                // The condition descriptor tells the shared helper which expression property of
                // this widget receives the parsed text.
                EXPR.AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
            }

            /// <summary>
            /// Only the condition collection is yielded; base expression collections are not added
            /// to this sequence.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {

                    yield return ConditionCollectionMetadata;
                }
            }

            /// <summary>
            /// Only the condition index is handled here; any other expression index is passed to
            /// the base.
            /// </summary>
            public sealed override EXPR.AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    return this.Condition;
                }
                else
                {
                    return base.GetExpression(expressionIndex);
                }
            }
            /// <summary>
            /// The condition holds at most one expression, so adding one requires the slot to be
            /// empty.
            /// </summary>
            protected sealed override void AddExpression(EXPR.AbstractExpression child)
            {
                // The condition is identified by descriptor identity, by checking whether the
                // expression's associated property is the condition descriptor instance.
                if (Object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConditionPropertyDescriptor))
                {
                    // MustNotBeSet asserts that no condition is present, since the slot holds only
                    // one expression.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Condition);
                    // PropertyChanged is passed, but SetCondition does not branch on the reason;
                    // it still records undo and may notify.
                    SetCondition(child, SetReason.PropertyChanged);
                    // The after-added hook runs once the condition field holds the new expression.
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// Removing the condition requires one to be set and leaves the slot null.
            /// </summary>
            protected sealed override void RemoveExpression(EXPR.AbstractExpression child)
            {
                // Removal uses the same descriptor-identity test as AddExpression.
                if (Object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConditionPropertyDescriptor))
                {
                    // MustBeSet asserts that a condition exists before it is cleared.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Condition);
                    // Passing null goes through the normal setter, so clearing the condition also
                    // records an undo entry.
                    SetCondition(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Maps the condition expression to its collection metadata by the same descriptor
            /// test; other expressions are resolved by the base.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(EXPR.AbstractExpression child)
            {
                if (Object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConditionPropertyDescriptor))
                {
                    return ConditionCollectionMetadata;
                }
                else
                {
                    return base.GetExpressionCollectionId(child);
                }
            }

            /// <summary>
            /// The condition must evaluate to a Boolean; other expression properties use the base
            /// rules.
            /// </summary>
            public sealed override EXPR.RequiredTypes GetRequiredExpressionTypes(MODEL.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                EXPR.RequiredTypes exprKinds;

                if (Object.ReferenceEquals(exprProperty.AsPropertyDescriptor, ConditionPropertyDescriptor))
                {
                    // A new RequiredTypes is created on each call, bound to the owning eSpace and
                    // to TypeKind.Boolean, so a non-Boolean condition does not meet the
                    // requirement.
                    exprKinds = new EXPR.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Boolean);
                }
                else
                {
                    exprKinds = base.GetRequiredExpressionTypes(exprProperty);
                }

                return exprKinds;
            }

            /// <summary>
            /// Mandatory checks for the condition use its own descriptor; other expressions go to
            /// the base.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(MODEL.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                // Mandatory checks use descriptor identity, like the other condition overrides.
                if (Object.ReferenceEquals(exprProperty.AsPropertyDescriptor, ConditionPropertyDescriptor))
                {
                    // The condition descriptor adds its own mandatory messages through the same
                    // addMessage callback used by property validation.
                    ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }
        }



        #endregion
    }
}
