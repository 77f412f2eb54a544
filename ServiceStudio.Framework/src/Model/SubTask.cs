/*
 * Models a tutorial step with a writable name, an ordered sequence of local variables, a single
 * preparation flow, a single validation flow and an ordered sequence of top-level child widgets.
 * Renames go through the private SetName, which normalises the text, resolves clashes for property
 * changes, calls the before-change callback, records undo and raises an update, all under the
 * write lock. Generic traversal asks the two collection lookup methods which of these slots, plus
 * the inherited metadata collection, can hold a given type, and uses ChildCollections,
 * TryGetChildCollection and ChildCollectionIsEmpty to walk them. Loading first calls
 * InitializeCollectionDuringLoad to replace the empty placeholder sequences, and adding a local
 * variable later goes through the explicit IParent.AddChild, which creates the sequence on demand.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class SubTask : AbstractTutorialWidget, IReferedInScope, IReferedByName, ITopLevelTutorialWidgetParent, IObjectWithPreparation, IObjectWithTaskValidations, IObjectWithWritableName, IParent<Variables.LocalVariable>
        {
            /// <summary>
            /// Written only by SetName, and the Name property reads it directly; it stays null
            /// until a name is first set.
            /// </summary>
            private string _name;
            /// <summary>
            /// Starts as an empty sequence instead of null, so LocalVariables.IsEmpty() in
            /// ChildCollectionIsEmpty works before any load or add; InitializeCollectionDuringLoad
            /// and AddChild replace it with a writable sequence.
            /// </summary>
            private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
            /// <summary>
            /// Stays null until a preparation is assigned; ChildCollectionIsEmpty treats null as an
            /// empty slot, and TryGetChildCollection wraps whatever it holds as a sequence.
            /// </summary>
            private ScriptFlows.TaskPreparation _preparation;
            /// <summary>
            /// Holds the single validation flow, with the same null-means-empty rule as the
            /// preparation field above.
            /// </summary>
            private ScriptFlows.TaskValidations _taskValidations;
            /// <summary>
            /// Same empty-placeholder rule as the local variables field, replaced during load with
            /// a sequence sized for the incoming widgets.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Cache for the Properties getter; it is null until the first read, and no shown code
            /// resets it.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Returns the Instance of the generic kind closed over this class's Kind, so every
            /// SubTask reports the same kind object, which AcceptsKindInCollection-style checks can
            /// compare by reference.
            /// </summary>
            public sealed override AbstractTutorialWidgetKind AbstractTutorialWidgetKind
            {
                // Reads a static instance, so no kind object is created per call.
                get { return AbstractTutorialWidgetKind<Kind>.Instance; }
            }

            /// <summary>
            /// Normalises the value first, then resolves a name clash only for user-driven property
            /// changes, so loads and merges keep the stored name unchanged.
            /// </summary>
            void SetName(string value, SetReason reason)
            {
                // Normalisation happens before the clash check and the equality test, so a name
                // that differs only by stripped newlines counts as unchanged and returns without
                // side effects.
                value = value.FixEmptyStringAndRemoveNewLines();

                // Loads, merges and any other reason skip NameClash, so a stored name is applied
                // as given even if another object in scope already uses it.
                if ((reason == SetReason.PropertyChanged))
                {
                    // NameClash receives this object and the candidate, and its result replaces
                    // the value, so the equality test below compares the stored name with the
                    // final, clash-free name.
                    value = NameClash(this, value);
                }

                // An unchanged name returns early, so no before-change callback, undo record or
                // update notification is produced.
                if (_name != value)
                {
                    // Paired with ExitWriteLock in the finally block below; every step that reads
                    // the old name or writes the new one happens while the lock is held.
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old name, so it must run before
                        // the field is overwritten.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            // Name still returns the old value here because the field has not been
                            // overwritten yet, so the callback sees both the old and the new name.
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // The undo record is captured before the assignment so that undoing
                        // restores the previous name.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        // Written directly to the field, since Name has no setter and this is the
                        // only place in the class that writes it.
                        _name = value;
                        // Raised after the assignment, so listeners that read Name in response see
                        // the new value.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The write lock is released even when a callback or the undo step throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Read-only from outside; every write goes through one of the SetName overloads.
            /// </summary>
            public override sealed string Name
            {
                // Returns the raw field, so it is null for a sub-task that has never been named.
                get { return _name; }
            }

            /// <summary>
            /// Public entry point; always treated as a property change, so the name passes through
            /// clash resolution.
            /// </summary>
            public void SetName(string value)
            {
                // Routing through the two-argument overload keeps normalisation, undo and
                // notification in one place.
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Hides the base Parent with a typed view of the same GetParent() result.
            /// </summary>
            public new SubTasksContainer Parent
            {
                // Throws an invalid cast exception if this sub-task is attached to anything other
                // than a SubTasksContainer.
                get { return (SubTasksContainer)GetParent(); }
            }

            /// <summary>
            /// Hands the action this sub-task together with its typed parent, so the cast in Parent
            /// applies and an unexpected parent type throws here too.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // The parent is passed first and this object second, matching the argument order
                // the action expects.
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: calling Visit with this selects the visitor overload for SubTask
            /// rather than a base-class overload.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// The visitor's OnEnter result is returned unchanged, so the recursive walk above
            /// decides from it whether to continue into this sub-task.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Called when leaving this sub-task, after its children, and uses the SubTask overload
            /// of OnExit.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Cached on first access; adds the name descriptor after the inherited descriptors.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The array is built on the first read and then reused, so later reads return
                    // the same instance without repeating the concatenation.
                    if (properties == null)
                    {
                        // ToArray materialises the sequence once; the name descriptor is placed
                        // after all inherited descriptors, so it comes last in the list.
                        properties = base.Properties.Concat(NamePropertyDescriptor).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// The name is resolved here because the base lookup is not relied on to know about
            /// this descriptor.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The comparison is ordinal and case-sensitive, so only the exact descriptor name
                // matches; any other name, including a differently cased one, is passed to the
                // base lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch compares exact types with ==, so a type missing from this list, even
                // a subclass of a listed type, falls to the final else, which runs a check and
                // yields nothing; the deep lookup lists every slot where an object of the type may
                // sit at any depth.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Nodes live inside the two flows, so only those are searched; locals and
                    // child widgets are not.
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables can sit in the local variables sequence and inside the validation
                    // flow, but not in preparation according to this table.
                    yield return LocalVariablesCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets are reached only through the child widgets sequence.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // Like the other widget interfaces below, an HTML element widget is looked up
                    // only among the child widgets.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Metadata is included because intermediate objects may appear in the widget
                    // metadata collection as well as in every other collection.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // The local variables, the two flows and the child widgets are all searched,
                    // so no slot is skipped for intermediate objects.
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change-tracked objects can appear in every slot, so all four collections are
                    // returned, in a different order from the intermediate object case.
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Objects with default values are expected among the locals and inside the
                    // validation flow only.
                    yield return LocalVariablesCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Objects with metadata can appear in all four slots, so all four are
                    // returned, without the inherited metadata collection.
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Objects with a type property, such as variables, are searched in the locals
                    // and the validation flow but not in preparation.
                    yield return LocalVariablesCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // Objects with writable names include locals and flow contents, so child
                    // widgets are not searched for this type.
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Watchable objects can sit in locals, child widgets and the validation flow,
                    // but not in preparation.
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // Plain widget lookups use only the child widgets sequence.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    // Conditions live inside flows, so only preparation and validations are
                    // searched.
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    // Script actions can sit in either flow, unlike Validate nodes below, which
                    // are limited to validations.
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.Pointer))
                {
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.Validate))
                {
                    // Validate nodes are expected only inside the validation flow, so preparation
                    // is not searched.
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
                {
                    // Highlight containers are top-level widgets, so only the child widgets
                    // sequence can hold them.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The direct variant lists only slots whose immediate members can be of the type;
                // for example AbstractVariable gets only the locals here, while the deep lookup
                // also returns the validation flow.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Local variables are held directly in the locals sequence only.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // The preparation and validation slots each hold one object directly, and
                    // these are the slots listed for IAction.
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // The widget interfaces from here on are matched only against the child
                    // widgets sequence, where top-level widgets sit directly.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Only the metadata collection holds intermediate objects directly; deeper
                    // ones are reached through the other collections.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change-tracked objects sit directly in the locals and the child widgets;
                    // flow contents are reachable only through the deep lookup.
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Among this sub-task's direct children, only the locals sequence can hold
                    // objects with default values.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // All four slots are listed as direct holders of objects with metadata.
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Directly held objects referenced by property name are looked for only among
                    // locals and child widgets.
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Objects with a type property are held directly only in the locals sequence.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // Directly held objects with writable names are looked for only in the locals
                    // sequence.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // Directly held objects referred to by name are looked for only in the locals
                    // sequence.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Watchable objects are held directly in locals and child widgets.
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
                {
                    // Highlight containers sit directly in the child widgets sequence.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns the field as is, which is the empty placeholder until load or the first
            /// AddChild replaces it.
            /// </summary>
            public ISSSequence<Variables.LocalVariable> LocalVariables
            {
                get
                {
                    return _localVariables;
                }

                // Each private setter only records undo and assigns when the reference actually
                // changes, so re-setting the same instance creates no undo entry.
                private set
                {
                    // Compares references, not contents, so assigning a different sequence with
                    // equal items still records undo.
                    if (!ReferenceEquals(_localVariables, value))
                    {
                        // The undo entry is recorded before the assignment so it captures the
                        // sequence being replaced.
                        Undo.Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
                        _localVariables = value;
                    }
                }
            }

            /// <summary>
            /// Returns null when the sub-task has no preparation flow.
            /// </summary>
            public ScriptFlows.TaskPreparation Preparation
            {
                get
                {
                    return _preparation;
                }

                private set
                {
                    // Same reference check as the other setters, so no undo entry is recorded when
                    // the same object is assigned again.
                    if (!ReferenceEquals(_preparation, value))
                    {
                        Undo.Operations.CreateChangeField(this, _preparationGetter, _preparationSetter);
                        _preparation = value;
                    }
                }
            }

            /// <summary>
            /// Returns null when the sub-task has no validation flow.
            /// </summary>
            public ScriptFlows.TaskValidations TaskValidations
            {
                get
                {
                    return _taskValidations;
                }

                private set
                {
                    if (!ReferenceEquals(_taskValidations, value))
                    {
                        // Undo is recorded through the getter and setter pair, so undoing calls
                        // the private setter with the old object.
                        Undo.Operations.CreateChangeField(this, _taskValidationsGetter, _taskValidationsSetter);
                        _taskValidations = value;
                    }
                }
            }

            /// <summary>
            /// Never null while the empty placeholder is in place, so ChildCollectionIsEmpty can
            /// call IsEmpty on it safely.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                get
                {
                    return _childWidgets;
                }

                private set
                {
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        // Recorded before the field changes, like the other setters.
                        Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// Only locals and child widgets are ordered sequences that take part in order merging;
            /// preparation and validations are single objects and have nothing to reorder.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base class merges its own sequences first; this override then handles the
                // two ordered sequences it owns.
                base.MergeSequencesOrder();

                // The matched object on the other side of the merge is assumed to be a SubTask as
                // well.
                SubTask match = (SubTask)Match.ForeignObject;

                // An update is raised only when the merge actually changed the order.
                if (!Match.SkipProperty(CollectionIndex.LocalVariables) && LocalVariables != null && LocalVariables.MergeOrderWith(match.LocalVariables))
                {
                    // ChildMoved tells listeners the items were reordered, not added or removed.
                    OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
                }

                // Each sequence is skipped when the match marks its collection to be skipped or
                // when it is null, and it raises ChildMoved only when MergeOrderWith returns true.
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(match.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Order of this list sets the order in which child collections are visited.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Text resources come first and the inherited metadata collection last, with
                    // the four own slots in between.
                    yield return TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Each own slot checks both the exact kind, or kind family for widgets, and the
                // kind's own rule about whether this parent is allowed; any other index is passed
                // to the base class.
                switch (collectionIndex)
                {
                    // For locals only the LocalVariable kind instance matches, compared by
                    // reference, so other variable kinds are rejected.
                    case CollectionIndex.LocalVariables:
                        // Preparation and validations accept exactly their own kinds, and each
                        // kind must also allow this sub-task as its parent.
                        return childKind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Preparation:
                        return childKind == ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.TaskPreparation.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.TaskValidations:
                        return childKind == ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.TaskValidations.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.ChildWidgets:
                        // Unlike the other cases, this uses a type test, so any kind derived from
                        // AbstractTopLevelWidgetKind qualifies, provided it also allows this
                        // parent.
                        return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// The skipUnloadedObjects flag is only passed on to the base class; the four own slots
            /// return their contents whatever its value.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.LocalVariables:
                        // Returns the field itself rather than a copy, so changes the caller makes
                        // to it affect this sub-task.
                        return _localVariables;
                    case CollectionIndex.Preparation:
                        // The single preparation and validation objects are exposed as sequences
                        // so callers can treat every child slot as a collection.
                        return _preparation.ToSSSequence();
                    case CollectionIndex.TaskValidations:
                        // As with preparation, a single object is wrapped as a sequence, and a
                        // null validation flow becomes whatever ToSSSequence produces for null.
                        return _taskValidations.ToSSSequence();
                    case CollectionIndex.ChildWidgets:
                        return _childWidgets;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    // Only the two ordered sequences need initialising; the preparation and
                    // validation slots hold single objects and fall to the base class.
                    case CollectionIndex.LocalVariables:
                        // With the feature on, a collection that may contain system objects is
                        // allowed to be writable here; otherwise it must still be the read-only
                        // placeholder before loading.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            // With the feature on, a collection that can hold system objects may
                            // already be writable, so the assertion accepts either state.
                            DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
                        }

                        // An empty placeholder is simply replaced by a sequence sized for the
                        // items to be loaded.
                        if (_localVariables.IsEmpty())
                        {
                            _localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Items present before load must all come from the system structure;
                            // they are kept and the capacity grows to fit them, e.g. 2 existing
                            // and capacity 5 give room for 7.
                            DebugExtensions.MustBeTrue(_localVariables.All(x => x.FromSystemStructure));
                            // The old sequence is kept in a local so its items can be copied into
                            // the new, larger sequence.
                            ISSSequence<Variables.LocalVariable> existingLocalVariables = _localVariables;
                            _localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + existingLocalVariables.Count);
                            // The existing system items are added before any loaded items, so they
                            // keep their place at the front of the sequence.
                            _localVariables.AddAll(existingLocalVariables);
                        }
                        break;
                    case CollectionIndex.ChildWidgets:
                        // Same rules as for the locals: the placeholder must be read-only unless
                        // the feature allows this, and pre-existing items must come from the
                        // system structure.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                        }

                        if (_childWidgets.IsEmpty())
                        {
                            // An empty placeholder becomes a writable sequence with room for
                            // exactly the number of items to be loaded.
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractTopLevelWidget> existingChildWidgets = _childWidgets;
                            // For example, 3 system widgets and a capacity of 4 give a sequence
                            // sized for 7.
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + existingChildWidgets.Count);
                            _childWidgets.AddAll(existingChildWidgets);
                        }
                        break;
                    default:
                        // Any other collection, including preparation and validations, is
                        // initialised by the base class.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.LocalVariables:
                        // Safe to call before load because the field starts as an empty sequence,
                        // not null.
                        return LocalVariables.IsEmpty();
                    case CollectionIndex.Preparation:
                        // Preparation and validations count as empty only when the object is
                        // missing, regardless of their contents.
                        return Preparation == null;
                    case CollectionIndex.TaskValidations:
                        return TaskValidations == null;
                    case CollectionIndex.ChildWidgets:
                        // Same as the locals: IsEmpty on the sequence, which is the empty
                        // placeholder until load or an add replaces it.
                        return ChildWidgets.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// The collection is created lazily on first add, and the change goes through the
            /// scope-cache wrapper so cached scope lookups stay consistent with the new variable.
            /// </summary>
            void IParent<Variables.LocalVariable>.AddChild(Variables.LocalVariable child, bool isLazyLoading)
            {
                // The lazy-loading flag is passed to the wrapper, so it can handle cache updates
                // differently while loading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Collections.Initialize returns the sequence to use; assigning through the
                    // private setter records undo only when it returns a new instance, such as
                    // when the placeholder is replaced.
                    LocalVariables = Collections.Initialize(LocalVariables, this, LocalVariablesCollectionMetadata);
                    // Add is expected to succeed; a false result is reported as a debug check
                    // failure.
                    DebugExtensions.AndCheckResult(LocalVariables.Add(child));
                });
                // Notifications run after the wrapper completes, once the variable is in the
                // collection.
                OnAfterChildAdded(child);
                // ChildCreated, unlike the ChildMoved update raised in merging, tells listeners
                // the collection gained a new item.
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);
            }
        }
    }
}
