/*
 * Runs background preview work for the data set editor on one queue shared by every presenter
 * instance, and wires the editor view to this presenter. QueueWork adds a work item with its owner
 * and its own cancellation source, and starts a single worker if none is running. The worker,
 * ProcessPreviewQueue, takes items in order while holding the queue's lock, and ExecuteWorkSafely
 * releases that lock while each item runs. HasQueuedWork and CancelAllWork look only at the items
 * this presenter queued. Other helpers find the tenant to name when a multitenant test query
 * returns no rows, build per-group test filters and format test values.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.Communication.ServiceCenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
namespace ServiceStudio.Presenter
{
	public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, ICommandTarget, IPendingStateProvider
	{
		/// <summary>
		/// Raised when the preview data refreshes finish; the accessors update the backing delegate
		/// without a lock, so handlers can be added or removed from any thread.
		/// </summary>
		public event Action PreviewDataRefreshesComplete
		{
			add
			{
				// Delegates are immutable, so each attempt builds a new combined list from the
				// value read and publishes it only if the field still holds that value.
				Action current = this.pendingCompletion;
				Action previous;
				do
				{
					previous = current;
					Action combined = (Action)Delegate.Combine(previous, value);
					// CompareExchange returns what the field held; if another thread changed it in
					// between, that value no longer equals previous and the loop retries from it,
					// so no concurrent subscription is lost.
					current = Interlocked.CompareExchange<Action>(ref this.pendingCompletion, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				Action current = this.pendingCompletion;
				Action previous;
				do
				{
					previous = current;
					// Removing a handler that was never added gives back the same list, and
					// removing the last one leaves the field null.
					Action remaining = (Action)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<Action>(ref this.pendingCompletion, remaining, previous);
				}
				while (current != previous);
			}
		}
		/// <summary>
		/// Raised when one unit of preview refresh completes; it uses the same
		/// retry-until-unchanged update as PreviewDataRefreshesComplete, on its own backing field.
		/// </summary>
		public event Action PreviewDataRefreshUnitComplete
		{
			add
			{
				Action current = this.pendingRefresh;
				Action previous;
				do
				{
					previous = current;
					Action combined = (Action)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<Action>(ref this.pendingRefresh, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				Action current = this.pendingRefresh;
				Action previous;
				do
				{
					previous = current;
					Action remaining = (Action)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<Action>(ref this.pendingRefresh, remaining, previous);
				}
				while (current != previous);
			}
		}
		/// <summary>
		/// Replaces a multitenant "no rows" test-query message with the name of the tenant that was
		/// searched, and stores that name (or null) for the view. Any other message, or a null one,
		/// passes through unchanged and clears the stored name.
		/// </summary>
		private void ResolveNoRecordsTenant(ref MessageDefinition message)
		{
			string tenantWithNoRecords = null;
			if (message != null)
			{
				PresenterMessageId presenterMessageId = PresenterMessageId.Parse(message.Id);
				// The tenant path is taken only when the message is the no-rows one and at least
				// one entity in the query is multitenant.
				if (presenterMessageId == PresenterMessageId.TestQuery_NoRows && this.dataSet.EntitiesUsedInQuery.Any((AbstractEntity entity) => entity.EffectiveIsMultitenant))
				{
					// The original message is dropped, and from here it holds only what the tenant
					// calls report through their out parameter.
					message = null;
					TestTenantsManager tenantsManager = Aggregator.TenantsManager;
					IEnumerable<TenantInfo> tenantsFor = tenantsManager.GetTenantsFor(((AbstractObject)this.dataSet).OwnerESpace, out message);
					// A problem reported while listing tenants is turned into a test-query message
					// for this data set; no tenant name is shown then.
					if (message != null)
					{
						message = TestQuery.ToTestQueryMessage(Aggregator, message, true, this.dataSet);
					}
					else if (tenantsFor.CountBiggerThan(1))
					{
						// Only with two or more tenants is a name worth showing. With a single
						// tenant, message stays null and the name stays null.
						int? testTenant = tenantsManager.GetTestTenantFor(((AbstractObject)this.dataSet).OwnerESpace, out message);
						// The tenant shown is the one whose id is the test tenant's.
						tenantWithNoRecords = tenantsFor.Where(new TenantMatcher { tenantId = testTenant }.MatchesTenant).Select((TenantInfo tenant) => tenant.Name).FirstOrDefault<string>();
					}
				}
			}
			// Both fields are set on every call, so a result that is not the tenant case resets a
			// name left over from an earlier query.
			this.currentSearchText = tenantWithNoRecords;
			this.datasetVO.tenantWithNoRecordsToShow = tenantWithNoRecords;
		}
		/// <summary>
		/// Picks a local variable name that the scope of the aggregate's parent does not already
		/// resolve. It starts from a base resource string and appends a suffix string until the
		/// lookup finds nothing, then returns the name of a new LocalVariable of the given type
		/// created under localsParent.
		/// </summary>
		private static string CreateUniqueLocalName(AbstractDataSet aggregate, IParent<LocalVariable> localsParent, AbstractType variableType)
		{
			string text = StringResources.LookupString(9097);
			// The check runs against the scope of the aggregate's parent, not against
			// localsParent, so that scope decides which names are taken.
			while (((IObject)aggregate.Parent).AsAbstractObject.Scope.Lookup(text, ScopeLookupKind.LocalVariable) != null)
			{
				text += StringResources.LookupString(9119);
			}
			return (new LocalVariable(localsParent, text)
			{
				Type = variableType
			}).Name;
		}
		/// <summary>
		/// Restricts the operation to one group of a grouped preview: a filter built from the
		/// group's key attribute is added to the operation's sources, and the group value becomes
		/// the test value of the implicit parameter that holds the key attribute.
		/// </summary>
		internal static void AddTestLocalVariables(AbstractDataSet aggregate, GroupByKey key, ITableOperation operation)
		{
			// The builder carries the group key, the aggregate's name and the key's attribute
			// text, so both the filter factory and the parameter match can use them.
			var builder = new CombineFilterBuilder { groupByKey = key, tableName = aggregate.Name, parameterText = key.AttributeText };
			operation.AddLocal<ServiceStudio.Model.Filter>(builder.BuildCombineFilter);
			// When no implicit parameter matches the key's attribute text, no test value is set,
			// but the filter added above stays on the operation.
			aggregate.ImplicitParameters.FirstOrDefault(builder.MatchesParameterText)?.SetTestValue(key.GroupValue);
		}
		/// <summary>
		/// Returns a test value ready for use in an expression. Values of any type other than
		/// DateTime are returned unchanged.
		/// </summary>
		private static string FormatTestValue(AbstractType type, string value)
		{
			ServiceStudio.Model.BasicTypes.DateTime dateTime = type as ServiceStudio.Model.BasicTypes.DateTime;
			if (dateTime == null)
			{
				return value;
			}
			// A DateTime value is placed between fixed resource strings; the value itself is not
			// parsed or checked.
			return $"{StringResources.LookupString(9117)}{StringResources.LookupString(9134)}{StringResources.LookupString(9132)}{StringResources.LookupString(9134)}{value}{StringResources.LookupString(9149)}";
		}
		/// <summary>
		/// Tells whether this presenter still has queued work that has not been cancelled. The
		/// check runs under the queue's lock, so it cannot interleave with an enqueue, a dequeue or
		/// the cleanup after an item runs.
		/// </summary>
		private bool HasQueuedWork()
		{
			lock (DataSetEditorPresenter.pendingActions)
			{
				// An item is counted only while its cancellation source is still registered and
				// not cancelled. The registration is removed only after the item has run, so an
				// item that is running right now still counts.
				return DataSetEditorPresenter.actionOwners.Where<KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter>>(this.IsOwnedByThis).Select((KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter> kvp) => kvp.Key).Where((Action<CancellationToken> work) => DataSetEditorPresenter.actionCancellationSources.TryGetValue(work, out CancellationTokenSource source) && !source.IsCancellationRequested).Count<Action<CancellationToken>>() > 0;
			}
		}
		/// <summary>
		/// Requests cancellation of every item this presenter queued, including one that is
		/// running. Items stay in the queue: the worker still dequeues them and runs them with a
		/// token that is already cancelled, so each work delegate has to check the token itself.
		/// </summary>
		private void CancelAllWork()
		{
			lock (DataSetEditorPresenter.pendingActions)
			{
				DataSetEditorPresenter.actionOwners.Where<KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter>>((KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter> kvp) => this.Equals(kvp.Value)).Select((KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter> kvp) => kvp.Key).Apply(delegate(Action<CancellationToken> workFromThis)
				{
					CancellationTokenSource cancellationTokenSource;
					if (DataSetEditorPresenter.actionCancellationSources.TryGetValue(workFromThis, out cancellationTokenSource))
					{
						cancellationTokenSource.Cancel();
					}
				});
			}
		}
		/// <summary>
		/// Adds work to the shared queue and makes sure a worker is running. The lock is the same
		/// one the worker and the inspection methods use, so the queue and both dictionaries always
		/// change together.
		/// </summary>
		protected virtual void QueueWork(Action<CancellationToken> work)
		{
			lock (DataSetEditorPresenter.pendingActions)
			{
				DataSetEditorPresenter.pendingActions.Enqueue(work);
				// Both dictionaries are keyed by the delegate, so queuing a delegate equal to one
				// still pending makes Dictionary.Add throw.
				DataSetEditorPresenter.actionOwners.Add(work, this);
				DataSetEditorPresenter.actionCancellationSources.Add(work, new CancellationTokenSource());
				ServiceStudio.Common.TraceExtensions.WriteLine(DataSetEditorPresenter.traceSwitch, StringResources.LookupString(9138), new object[]
				{
					DataSetEditorPresenter.pendingActions.Count
				});
				// The static flag is read and set under the lock, so at most one worker runs at a
				// time. It uses this presenter's context even when it runs other presenters'
				// items.
				if (!DataSetEditorPresenter.isWorkerRunning)
				{
					DataSetEditorPresenter.isWorkerRunning = true;
					CancellationTokenSource tokenSource = new CancellationTokenSource();
					// The worker's own token source is recorded in this presenter's
					// activeTokenSources, separate from the per-item sources, so cancelling it
					// stops the whole worker loop.
					this.activeTokenSources.TryAdd(tokenSource, 0);
					ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(delegate()
					{
						Runtime.AbortableSafeExecute(ExceptionType.TaskRunner, delegate
						{
							this.ProcessPreviewQueue(tokenSource);
						}, this.GetPresenterContext(), null);
					});
				}
			}
		}
		/// <summary>
		/// The worker loop. It holds the queue's lock except while an item runs, and keeps taking
		/// items until the queue is empty or its own source is cancelled.
		/// </summary>
		private void ProcessPreviewQueue(CancellationTokenSource cancellationSource)
		{
			lock (DataSetEditorPresenter.pendingActions)
			{
				for (;;)
				{
					// Cancelling the worker is seen only between items. Items still queued when it
					// stops stay queued until the next QueueWork starts a new worker.
					bool flag3 = DataSetEditorPresenter.pendingActions.Count == 0 || cancellationSource.IsCancellationRequested;
					if (flag3)
					{
						// The worker's source is removed from activeTokenSources on exit; the
						// trace records whether it was still registered.
						bool flag4 = !this.activeTokenSources.TryRemove(cancellationSource, out byte b);
						if (flag4)
						{
							ServiceStudio.Common.TraceExtensions.WriteLine(DataSetEditorPresenter.traceSwitch, StringResources.LookupString(9155));
						}
						else
						{
							ServiceStudio.Common.TraceExtensions.WriteLine(DataSetEditorPresenter.traceSwitch, StringResources.LookupString(9318));
						}
						// The flag is cleared under the lock, so a QueueWork call that enqueues
						// after this point starts a new worker instead of relying on this one.
						DataSetEditorPresenter.isWorkerRunning = false;
						return;
					}
					DataSetEditorPresenter.isWorkerRunning = true;
					Action<CancellationToken> work = DataSetEditorPresenter.pendingActions.Dequeue();
					// The item's own source is passed to the work, so CancelAllWork can cancel a
					// single presenter's items without stopping the worker.
					CancellationTokenSource itemSource = DataSetEditorPresenter.actionCancellationSources[work];
					this.ExecuteWorkSafely(work, itemSource);
					// Cleanup happens only after the item returns, so while it runs, HasQueuedWork
					// still sees it and CancelAllWork can still cancel it. The source is disposed
					// only after it can no longer be found.
					DataSetEditorPresenter.actionOwners.Remove(work);
					DataSetEditorPresenter.actionCancellationSources.Remove(work);
					itemSource.Dispose();
				}
			}
		}
		/// <summary>
		/// Runs one item with the queue's lock released. The caller must hold the monitor on
		/// pendingActions, or Monitor.Exit throws SynchronizationLockException.
		/// </summary>
		private void ExecuteWorkSafely(Action<CancellationToken> work, CancellationTokenSource cancellationSource)
		{
			// Releasing the lock lets other threads queue, inspect or cancel work while this item
			// runs, and lets the item itself call QueueWork without blocking. A second worker
			// still cannot start, because isWorkerRunning stays true.
			Monitor.Exit(DataSetEditorPresenter.pendingActions);
			try
			{
				Runtime.AbortableSafeExecute(ExceptionType.TaskRunner, delegate
				{
					work(cancellationSource.Token);
				}, this.GetPresenterContext(), null);
			}
			finally
			{
				// The lock is taken back in finally, even if the work fails, so that the lock
				// statement in the caller exits a monitor it actually holds.
				Monitor.Enter(DataSetEditorPresenter.pendingActions);
			}
		}
		/// <summary>
		/// True when preview data cannot be used: the presenter or its view has been disposed, or
		/// the data set has no key. The checks short-circuit, so the view is not read once the
		/// presenter is disposed.
		/// </summary>
		internal static bool IsDataKeyMissing(DataSetEditorPresenter presenter)
		{
			return presenter.isDisposed || presenter.view.IsDisposed || string.IsNullOrEmpty(presenter.datasetVO.key);
		}
		/// <summary>
		/// Subscribes this presenter's handlers to the view's events and pushes the initial feature
		/// flags and entity state into the view. Every subscription uses +=, so a second call on
		/// the same view would run each handler twice.
		/// </summary>
		private void BindViewEvents(DSDataset dataSetInfo)
		{
			this.view.ViewMounted += new DataSetEditorViewViewMountedEventHandler(this.OnRefreshRequested);
			this.view.GetDataSetInfo += new DataSetEditorViewGetDataSetInfoEventHandler(this.GetDataSetLocked);
			this.view.GetPreviewData += new DataSetEditorViewGetPreviewDataEventHandler(this.GetPreviewDataLocked);
			this.view.GetAllowedInteractions += new DataSetEditorViewGetAllowedInteractionsEventHandler(this.GetAllowedInteractionGroups2);
			this.view.AddDynamicSort += new DataSetEditorViewAddDynamicSortEventHandler(this.ExecuteAddDynamicSort);
			this.view.AddFilter += new DataSetEditorViewAddFilterEventHandler(this.ExecuteAddFilter);
			this.view.AddFormulaButtonClicked += new DataSetEditorViewAddFormulaButtonClickedEventHandler(this.ProcessAttributeReference);
			this.view.AddGroupFilter += new DataSetEditorViewAddGroupFilterEventHandler(this.ExecuteSelectedCommand);
			this.view.AddJoin += new DataSetEditorViewAddJoinEventHandler(this.ExecuteAlternateCommand);
			this.view.AddSort += new DataSetEditorViewAddSortEventHandler(this.ExecuteAddSort);
			this.view.AddSource += new DataSetEditorViewAddSourceEventHandler(this.ResetEditorState);
			this.view.AttributeHeaderDoubleClicked += new DataSetEditorViewAttributeHeaderDoubleClickedEventHandler(this.ProcessCalculatedAttribute);
			this.view.AttributeNameCommitted += new DataSetEditorViewAttributeNameCommittedEventHandler(this.RenameAttributeReference);
			this.view.AttributeNameDoubleClicked += new DataSetEditorViewAttributeNameDoubleClickedEventHandler(this.StartRenameSelection);
			this.view.AttributeValueDoubleClicked += new DataSetEditorViewAttributeValueDoubleClickedEventHandler(this.OpenCalculatedPropertyEditor);
			this.view.DataSetNameClicked += new DataSetEditorViewDataSetNameClickedEventHandler(this.SelectDataSetAndStartRename);
			this.view.DataSetNameCommitted += new DataSetEditorViewDataSetNameCommittedEventHandler(this.RenameDataSet);
			this.view.DeleteFilter += new DataSetEditorViewDeleteFilterEventHandler(this.DeleteFilter);
			this.view.DeleteJoin += new DataSetEditorViewDeleteJoinEventHandler(this.DeleteJoinCondition);
			this.view.DeleteSort += new DataSetEditorViewDeleteSortEventHandler(this.DeleteAttributeSort);
			this.view.DeleteSource += new DataSetEditorViewDeleteSourceEventHandler(this.RemoveDataSource);
			this.view.DoLogin += new DataSetEditorViewDoLoginEventHandler(this.RefreshAfterLogin);
			this.view.EditDynamicSort += new DataSetEditorViewEditDynamicSortEventHandler(this.EditAttributeSort);
			this.view.EditFilter += new DataSetEditorViewEditFilterEventHandler(this.EditFilter);
			this.view.EditJoinCondition += new DataSetEditorViewEditJoinConditionEventHandler(this.EditJoinCondition);
			this.view.GotoSource += new DataSetEditorViewGotoSourceEventHandler(this.NavigateToSource);
			this.view.HiddenAttributesButtonClicked += new DataSetEditorViewHiddenAttributesButtonClickedEventHandler(this.RefreshScopedPreview);
			this.view.InteractionPerformed += new DataSetEditorViewInteractionPerformedEventHandler(this.HandleAttributeSelection);
			this.view.NewAttributeButtonClicked += new DataSetEditorViewNewAttributeButtonClickedEventHandler(this.AddCalculatedAttribute);
			this.view.OnDataLeftClickTelemetry += new DataSetEditorViewOnDataLeftClickTelemetryEventHandler(this.LogTelemetryEvent);
			this.view.OnInterfaceRefreshed += new DataSetEditorViewOnInterfaceRefreshedEventHandler(this.NotifyEnvironmentChange);
			this.view.OpenPreferencesDialog += new DataSetEditorViewOpenPreferencesDialogEventHandler(this.ShowPreferences);
			this.view.ForceRefreshPreviewData += new DataSetEditorViewForceRefreshPreviewDataEventHandler(this.RefreshPreviewData);
			this.view.RenameDataSource += new DataSetEditorViewRenameDataSourceEventHandler(this.RenameObject);
			this.view.ReorderFilter += new DataSetEditorViewReorderFilterEventHandler(this.ReorderFilterTo);
			this.view.ReorderJoin += new DataSetEditorViewReorderJoinEventHandler(this.ReorderJoinTo);
			this.view.ReorderSort += new DataSetEditorViewReorderSortEventHandler(this.ReorderSortTo);
			this.view.SelectedEditorChanged += new DataSetEditorViewSelectedEditorChangedEventHandler(this.RaiseNameEdited);
			this.view.SetJoinKind += new DataSetEditorViewSetJoinKindEventHandler(this.ChangeJoinKind);
			this.view.SetJoinSource += new DataSetEditorViewSetJoinSourceEventHandler(this.EditJoinCondition);
			this.view.SetSortDirection += new DataSetEditorViewSetSortDirectionEventHandler(this.ChangeSortDirection);
			this.view.SetTestValue += new DataSetEditorViewSetTestValueEventHandler(this.SetImplicitParameterValue);
			this.view.SimpleInteractionPerformed += new DataSetEditorViewSimpleInteractionPerformedEventHandler(this.ExecuteInteractionWithoutAttributes);
			this.view.TrailingHiddenAttributesButtonClicked += new DataSetEditorViewTrailingHiddenAttributesButtonClickedEventHandler(this.RefreshGroupingPreview);
			this.view.ViewDropTargetRequested += new ViewDropTargetRequestedEventHandler(this.GetDroppedObject);
			this.view.PresenterDropTargetRequested += new PresenterDropTargetRequestedEventHandler(this.CreateDropTarget);
			this.view.DragSourceRequested += new DragSourceRequestedEventHandler(this.GetDraggableAttribute);
			this.view.IsNewSelectionBehaviorEnabled = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.DataSetEditorNewSelectionBehavior;
			this.view.IsAttributesVisibilityFeatureEnabled = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.AggrUX_AttrVisibility;
			// Global scroll is on only when a merge context above None is active.
			this.view.IsGlobalScrollEnabled = ((this.MergeContext > MergeContext.None) ? true : false);
			// Edit availability is computed once, at binding time; later changes reach the view
			// only through the GetIsEditDataInsertAvailable callback.
			this.view.IsEditDataInitiallyAvailableForEntity = this.IsEditDataAvailableForCurrentEntity();
			this.view.GetIsEditDataInsertAvailable += new DataSetEditorViewGetIsEditDataInsertAvailableEventHandler(this.CanRunAction);
			this.view.ApplyChangesClicked += new DataSetEditorViewApplyChangesClickedEventHandler(this.ApplyChangesInBackground);
			this.view.CellValueChanged += new DataSetEditorViewCellValueChangedEventHandler(this.UpdateAttributeValue);
			this.view.AddRowClicked += new DataSetEditorViewAddRowClickedEventHandler(this.ReloadEntityAttributes);
			this.view.DiscardChangesClicked += new DataSetEditorViewDiscardChangesClickedEventHandler(this.ConfirmDiscardChanges);
			this.view.CloseButtonClicked += new DataSetEditorViewCloseButtonClickedEventHandler(this.InvokePrimaryAction);
			this.view.HelpButtonClicked += new DataSetEditorViewHelpButtonClickedEventHandler(this.InvokeSecondaryAction);
			this.view.LoadMoreClicked += new DataSetEditorViewLoadMoreClickedEventHandler(this.ApplyAttributeChange);
			this.view.ForeignKeyValueClicked += new DataSetEditorViewForeignKeyValueClickedEventHandler(this.ViewAttributeEntity);
			this.view.OpenBinaryDataUploadDialog += new DataSetEditorViewOpenBinaryDataUploadDialogEventHandler(this.SetBinaryAttributeValue);
			this.view.GetFeedbackMessage += new DataSetEditorViewGetFeedbackMessageEventHandler(this.GetFeedbackMessage);
			this.view.ClearFeedbackMessage += new DataSetEditorViewClearFeedbackMessageEventHandler(this.ClearFeedbackAndRefresh);
			this.view.OpenReportErrorsInTextEditor += new DataSetEditorViewOpenReportErrorsInTextEditorEventHandler(this.OpenDetailsInTextEditor);
			this.view.IsViewEntityData = dataSetInfo.isViewEntityData;
		}
		/// <summary>
		/// Returns whether editing data is allowed for the current entity. Any exception from
		/// IsEditDataAllowed is handled silently and the answer becomes false.
		/// </summary>
		protected virtual bool IsEditDataAvailableForCurrentEntity()
		{
			return Safe.Function<bool>(this.IsEditDataAllowed).OnError((Exception _) => false).ExecuteWithSilentErrorHandling(StringResources.LookupString(9182), ExceptionType.UI, null, null);
		}
		/// <summary>
		/// True only when editing is allowed and the entity has at least one attribute that is not
		/// auto-numbered. For example, an entity with just an auto-number Id gives false, Id plus a
		/// Name attribute gives true, and an entity with no attributes gives false.
		/// </summary>
		private bool HasEditableEntityAttributes()
		{
			bool flag = !this.IsEditDataAvailableForCurrentEntity();
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = this.EntityInEdition.EntityAttributes.Any((AbstractEntityAttribute attribute) => attribute.IsAutoNumber == BridaNia.Model.Implementation.Enumerations.AutoNumber.No);
				if (flag2)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
	}
}
