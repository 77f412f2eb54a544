/*
 * Implements the Activity's name and activation-instant setters, visitor dispatch, property
 * descriptors, validation and a map from element types to the collections that may contain them.
 * Both setters follow one pattern: return early when unchanged, take the write lock, record the
 * change through Operations.CreateChangeField while the old value is still in the field, assign,
 * notify through OnPropertyUpdate, and release the lock in a finally block. Properties builds its
 * descriptor array once and caches it. GetCollectionsThatMayHaveChildrenOfType answers, for an
 * exact type, which of the Flow, ActivityOutputParameters, Links and Metadata collections may hold
 * elements of it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        #region Activity

        public sealed partial class Activity
        {
            /// <summary>
            /// Backing field for Name; it is written only inside SetName(string, SetReason), so
            /// every change passes through the lock, the change record and the notification.
            /// </summary>
            private string _name;
            /// <summary>
            /// Cache for Properties; null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Members

            #region Name

            #region Private
            /// <summary>
            /// Normalizes the value, resolves clashes only for user actions, and changes the name
            /// only if the normalized result differs from the current one.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalizing before the comparison below means input that normalizes to the
                // current name changes nothing: no lock, no change record, no notification.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (reason == SetReason.UserAction)
                {
                    // Only UserAction reaches NameClash; the public SetName(string) passes
                    // PropertyChanged and skips this step.
                    value = NameClash(this, value); // This should be done at the sites that don't honor this property (e.g.: paste operations)
                }

                // Ordinal string inequality; an equal value returns immediately.
                if (_name != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // Name still returns the old _name at this point, so the callback receives
                        // the old and new names; moving it after the assignment would pass the new
                        // name twice.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Called before the assignment, while _name still holds the old value that
                        // the getter reads.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Notification fires only after the field holds the new value and while
                        // the lock is still held.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even when the callback, the change record or the
                        // notification throws; in that case _name may or may not have been
                        // assigned, depending on which step failed.
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Public
            /// <summary>
            ///   Gets the name of the AutomaticActivity
            /// </summary>
            /// <remarks>
            ///   Duplicates are not allowed in the same context.
            /// </remarks>
            public sealed override string Name
            {
                // Read-only here; every write goes through SetName.
                get
                {
                    return _name;
                }
            }

            /// <summary>
            ///   Internal method for invoking private method implementation.
            /// </summary>
            public void SetName(string value)
            {
                // PropertyChanged as the reason means no NameClash resolution; normalization and
                // the equality check still apply.
                SetName(value, SetReason.PropertyChanged);
            }

            #endregion
            #endregion

            #region StartDate

            #region Private
            /// <summary>
            /// Compares by reference, so a different expression object with equal content still
            /// counts as a change and is recorded.
            /// </summary>
            private void SetActivationInstant(AbstractExpression value, SetReason reason /*unused*/)
            {
                if (!ReferenceEquals(_activationInstant, value))
                {
                    EnterWriteLock();

                    try
                    {
                        // As with the name, the change is recorded while the field still holds the
                        // previous expression.
                        Operations.CreateChangeField(this, _activationInstantGetter, _activationInstantSetter, ActivationInstantPropertyDescriptor.PropertyCSharpType);
                        _activationInstant = value;
                        // SkipPropertyUpdate decides only whether the notification fires; the
                        // field and the change record are updated either way.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ActivationInstantPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
            #endregion

            #region Visitors

            #region Accept
            /// <summary>
            ///   Accept a visitor and calls its specialized method for the current
            ///   model object type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for Activity is chosen because this is
                // typed as Activity here.
                visitor.Visit(this);
            }
            #endregion

            #region RecursiveVisitor
            /// <summary>
            ///   Calls the RecursiveVisitor OnEnter method for IProcessNode in this type hierarchy.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Gives a RecursiveVisitor its Activity-specific OnEnter, whose result is returned
                // to the caller.
                return visitor.OnEnter(this);
            }

            /// <summary>
            ///   Calls the RecursiveVisitor OnExit method for IProcessNode in this type hierarchy.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            #endregion

            #region Property Descriptors

            /// <summary>
            ///   Gets the list of property descriptors.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on first access as the base descriptors followed by Name and then
                    // ActivationInstant; ToArray fixes the result so later reads do not re-run
                    // Concat or the base getter.
                    properties ??= base.Properties.Concat([
                        NamePropertyDescriptor,
                        ActivationInstantPropertyDescriptor
                    ]).ToArray();
                    // Later reads return the same cached array, so the base list is captured only
                    // once.
                    return properties;
                }
            }

            /// <summary>
            ///   Gets a specific property descriptor.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Exact string comparison against the two own descriptors first; any other name,
                // including one differing only in case, is looked up by the base class.
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;

                if (name == ActivationInstantPropertyDescriptor.Name)
                    return ActivationInstantPropertyDescriptor;

                return base.GetPropertyByName(name);
            }
            #endregion

            #region Validations
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // After the base checks, only the activation instant is validated here; Name has
                // no check at this level.
                ActivationInstantPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region Collections

            /// <summary>
            ///   Returns all the collection metadata objects for all collections
            ///   that have elements of the passed type like this type also inherits
            ///   interfaces which V1 model is not polymorphic the "IGenericSequence" parameter
            ///   instead of a type is used.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Type is the generic parameter, not System.Type. Each branch compares for exact
                // type equality, so a subclass of a listed type matches none of them, and the
                // first match yields its collections and stops. For example, IParameter yields
                // ActivityOutputParameters and then Flow.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Query records, like most types below, can only sit inside the flow, so Flow is
                // the single answer.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Variables can be either activity output parameters or flow contents, so both
                // collections are returned, output parameters first.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Nested types such as DataSetOperations.AddSource are compared by their full type
                // just like top-level ones.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Actions live only in the flow.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Parameter-related interfaces are implemented by output parameters as well as by
                // flow elements, so both collections are returned.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Widest answer in this method: Metadata from AbstractProcessActivity, Flow, Links
                // from AbstractNode, and ActivityOutputParameters, in that order.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Change tracking applies to output parameters and flow elements, but Links and
                // Metadata are not listed for it.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Objects with metadata can be links, output parameters or flow contents; the
                // Metadata collection itself is not listed.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Watchable elements can be output parameters or flow contents.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Node classes from here on map only to Flow, since nodes live in the activity's
                // flow.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Input parameters map to Flow only, whereas output parameters map to
                // ActivityOutputParameters only.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Abstract output parameters map only to ActivityOutputParameters, not to Flow.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // ActivityOutput is the element type of ActivityOutputParameters, so only that
                // collection is returned.
                if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return FlowCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched; nothing is yielded, and the type is handed
                // to CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator,
                // that check runs when the sequence is enumerated, not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
