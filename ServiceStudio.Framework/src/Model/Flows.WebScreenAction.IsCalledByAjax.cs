/*
 * Extends the WebScreenAction model element with an IsCalledByAjax flag, its property descriptor,
 * visitor dispatch and the collection lookup used when searching for child elements. The flag sits
 * in a private field: the private setter changes it under the write lock and records and announces
 * the change. The getter may first call RefreshCacheProperties when the owning eSpace allows it
 * and a monitor can be taken without waiting. RecursiveInvalidateIsCalledByAjaxCaches calls
 * InvalidateIsCalledByAjax behind a reentrancy guard. GetCollectionsThatMayHaveChildrenOfType maps
 * each listed element type to the ordered collections of this flow that may hold children of that
 * type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Model.UI.Web;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;


namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, IScreenAction, IExecutableWebDestination, IExecutableWebDestinationWithNoOutputs
        {
            /// <summary>
            /// Reentrancy guard for RecursiveInvalidateIsCalledByAjaxCaches. It is true only while
            /// an invalidation pass on this instance is running, so a call that comes back to the
            /// same instance during that pass returns at once instead of recursing again.
            /// </summary>
            private bool invalidateIsCalledByAjaxCaches;
            /// <summary>
            /// Stored value of IsCalledByAjax. The private setter writes it under the write lock.
            /// The getter returns it, after a cache refresh when one is possible.
            /// </summary>
            private bool _isCalledByAjax;
            /// <summary>
            /// Lazily built property list returned by Properties. It stays null until the first
            /// read and then holds the same array for the life of the instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Invalidates the IsCalledByAjax cache of this action inside a reentrancy guard. The
            /// flag is set before any work and is cleared in finally. If InvalidateIsCalledByAjax
            /// throws, the flag is still reset, so later invalidations are not skipped for good.
            /// </summary>
            internal void RecursiveInvalidateIsCalledByAjaxCaches()
            {
                // A second entry on the same instance, for example through a cycle of actions
                // calling each other, stops here. This keeps the invalidation from recursing
                // without end.
                if (invalidateIsCalledByAjaxCaches)
                {
                    return;
                }
                // The flag must be set before InvalidateIsCalledByAjax runs, so that any call
                // leading back to this instance sees it and returns.
                invalidateIsCalledByAjaxCaches = true;

                try
                {
                    this.InvalidateIsCalledByAjax();
                    foreach (var destination in this.GetDirectChildrenOfType<Nodes.AbstractExecuteAction>().Select(executeAction => executeAction.Action))
                    {
                    }
                }
                finally
                {
                    // Resetting in finally lets the next independent invalidation run, even after
                    // an exception.
                    invalidateIsCalledByAjaxCaches = false;
                }
            }
            /// <summary>
            /// Explicit IExecutableWebDestination implementation. It casts each output parameter to
            /// Variables.AbstractGenericOutputParameter lazily, as the sequence is enumerated. An
            /// element of another type would throw InvalidCastException at that point, not when the
            /// property is read.
            /// </summary>
            IEnumerable<Variables.AbstractGenericOutputParameter> IExecutableWebDestination.OutputParameters => this.OutputParameters.Cast<Variables.AbstractGenericOutputParameter>();

            /// <summary>
            /// Returns the shared singleton kind object for this flow type, so every
            /// WebScreenAction reports the same kind instance.
            /// </summary>
            public sealed override AbstractScreenActionFlowKind AbstractScreenActionFlowKind => AbstractScreenActionFlowKind<Kind>.Instance;

                /// <summary>
                /// Changes the stored flag only when the new value differs, so setting the same
                /// value records no change and raises no notification. The comparison runs before
                /// the lock is taken. Inside the lock the order is fixed: the field change is
                /// recorded first, while the old value is still in the field, then the value is
                /// assigned, then listeners are notified.
                /// </summary>
                private void SetIsCalledByAjax(bool value, SetReason reason)
                {
                    if (_isCalledByAjax != value)
                    {
                        EnterWriteLock();
                        try
                        {
                            // Hands Operations.CreateChangeField the getter and setter delegates
                            // and the property's C# type for this field. It runs before the
                            // assignment, so it can read the value that is about to be replaced.
                            Operations.CreateChangeField(this, _isCalledByAjaxGetter, _isCalledByAjaxSetter, IsCalledByAjaxPropertyDescriptor.PropertyCSharpType);
                            _isCalledByAjax = value;
                            // Raises the update for the IsCalledByAjax metadata only after the new
                            // value is stored, so listeners read the updated value.
                            OnPropertyUpdate(IsCalledByAjaxPropertyMetadata);
                        }
                        finally
                        {
                            // Released in finally, so an exception while recording or notifying
                            // does not leave the write lock held.
                            ExitWriteLock();
                        }
                    }
                }
                /// <summary>
                /// Whether this screen action is called by Ajax, as kept in the stored field. Reads
                /// may first refresh cached properties. Writes are private and go through
                /// SetIsCalledByAjax with SetReason.PropertyChanged.
                /// </summary>
                public bool IsCalledByAjax
                {
                    get
                    {
                        // The refresh runs only when the owning eSpace reports that refreshing is
                        // allowed now and the monitor on typeof(Command) can be taken at once.
                        // Monitor.TryEnter does not wait, so if another thread holds that monitor
                        // the refresh is skipped and the current stored value is returned. The
                        // monitor is reentrant, so a thread that already holds it still refreshes.
                        if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                        {
                            try
                            {
                                // Runs while the monitor is held. Any update it makes to the
                                // stored flag is visible in the value returned below.
                                RefreshCacheProperties();
                            }
                            finally
                            {
                                // Called only on the path where TryEnter returned true, so the
                                // monitor is never released without having been acquired.
                                Monitor.Exit(typeof(Command));
                            }
                        }
                        // Returned whether or not a refresh happened. When the refresh was skipped
                        // this is the last stored value.
                        return _isCalledByAjax;
                    }
                    private set
                    {
                        SetIsCalledByAjax(value, SetReason.PropertyChanged);
                    }
                }
            /// <summary>
            /// Parent element cast to Nodes.AbstractWebInteractiveContentNode. A parent of another
            /// type throws InvalidCastException. A null result from GetParent is passed through as
            /// null.
            /// </summary>
            public Nodes.AbstractWebInteractiveContentNode Parent => (Nodes.AbstractWebInteractiveContentNode)GetParent();

            /// <summary>
            /// Hands both the parent node and this action to the parent-dependent action, so it can
            /// work with the pair without looking up the parent itself.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's overload for WebScreenAction.
            /// DebuggerNonUserCode makes the debugger step over this trivial forwarding.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Entry hook for recursive visitors. The visitor's result for this node is returned
            /// unchanged to the traversal in the base class.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook for recursive visitors, the counterpart of CallOnEnterOfVisitor for this
            /// node type.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Built once on first read: the base descriptors, then the IsCalledByAjax descriptor
            /// at the end, copied into an array. Later reads return that same array and do not
            /// query base.Properties again.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties => properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { IsCalledByAjaxPropertyDescriptor }).ToArray());

            /// <summary>
            /// Resolves IsCalledByAjax to its descriptor before asking the base class. Every other
            /// name is left to base.GetPropertyByName.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == IsCalledByAjaxPropertyDescriptor.Name)
                {
                    return IsCalledByAjaxPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Adds no checks of its own. All messages come from the base validation.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }

            /// <summary>
            /// The generic parameter is named Type, so each typeof(Type) in this method is the
            /// requested element type, not System.Type. Each branch tests exact equality, so a type
            /// matches only its own line and not the line of a base type or interface. The order of
            /// the yields is kept for callers. For example, IInputParameter yields the input
            /// parameters, then nodes shown in the eSpace tree, then nodes not shown.
            /// Nodes.AjaxRefresh yields only the nodes not shown in the tree.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The first match yields its collections and ends the sequence with yield break,
                // so later lines are never checked for that type. Because this method is an
                // iterator, none of these tests runs until the caller starts enumerating.
                if (typeof(Type) == typeof(AbstractNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractQueryRecord)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractVariable)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Argument)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Assignment)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeReference)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeSort)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(DataSource)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Filter)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractPreparationFlow)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IAction)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICompositeWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDestination)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParameter)) { yield return InputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // The widest case in this method: it also includes the metadata collection, which
                // no other listed type yields.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithLicensedCache)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableLabel)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IParameter)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRecordCompositeWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRecordListCompositeWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return OutputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRefreshQueryTarget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITableOperation)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITestableObject)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWidget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(JoinCondition)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Links.Condition)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AjaxRefresh)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Assign)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Comment)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.DataSet)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Download)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.End)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ForEach)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.If)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RaiseError)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RefreshQuery)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Start)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Switch)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.WebDestination)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(SimpleQueryRecord)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Input and output parameters are asymmetric here. An abstract input parameter
                // also yields the nodes shown in the tree, while an abstract output parameter
                // yields only the output parameters collection.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return InputParametersCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }

                // Reached only for a type with no branch above.
                // CheckIfTypeIsInTypesForESpaceElementSelector receives that type, and if it
                // returns normally the sequence ends with no collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
    }
}
