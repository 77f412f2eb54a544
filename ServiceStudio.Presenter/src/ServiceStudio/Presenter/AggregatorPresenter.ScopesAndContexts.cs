/*
 * Holds small state objects that AggregatorPresenter hands off as callbacks: each captures a few
 * values in public fields and exposes a method that later runs against the presenter, its eSpace
 * loader or a model object. Closing chains three of them, with HangCheckContext reaching the
 * presenter, cancellation token and refresh flag through CloseContext.Scope, a CloseState. Loading
 * chains ExecutionScope to InvocationScope, which runs a LoadRequest whose ref result decides
 * whether the aggregator is closed afterwards; the create and open contexts supply methods of that
 * same shape. Other scopes serve as predicates for key matching, drop filtering and tree lookup,
 * or as handlers for dialogs, message panes and state restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Undo;
using ServiceStudio.View;


namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, ServiceStudio.DragDrop.IAggregatorDropTarget, ServiceStudio.DragDrop.IDropTarget, IAggregatorPresenter, ServiceStudio.ServerCommunications.IAggregatorPresenterWithPublishSupport, ServiceStudio.ServerCommunications.IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ServiceStudio.Commands.ICommandTarget, IBasePresenter, ServiceStudio.Common.Observability.ICustomTelemetryProvider, IBaseAggregatorPresenter, ServiceStudio.PluginAPI.Model.IContext, IPresenter, ITopLevelPresenter, IEditorPresenterHost, ITelemetryInteractionProvider
    {
        /// <summary>
        /// Groups the memory-collection helpers and small predicates and selectors, with static
        /// delegate fields and a single shared Instance that the delegates bind to.
        /// </summary>
        [Serializable]
        private sealed class CloseCallbacks
        {
            /// <summary>
            /// Filled on first use in TraceCollectMemory so later traces reuse one delegate bound
            /// to Instance; being static, it is shared by every presenter.
            /// </summary>
            public static Action CollectMemoryAction;
            public static Action PendingAction;
            /// <summary>
            /// Each of these fields matches the signature of one instance method below, so that
            /// method can be stored once and reused instead of building a new delegate per call.
            /// </summary>
            public static Func<AbstractStandaloneEditorPresenter, bool> CanCloseFilter;
            public static Func<ESpace, bool> IsSpaceLoadedFilter;
            public static Func<AbstractObjectKind, bool> IsQueryKindFilter;
            public static Func<IDownloadAndOpenTarget, AbstractObject> ObjectSelector;
            public static Func<AbstractPresenter, ServiceStudio.View.IView> ViewSelector;
            public static readonly CloseCallbacks Instance = new CloseCallbacks();

            public CloseCallbacks()
            {
            }

            internal void TraceCollectMemory()
            {
                // Runs CollectMemory through the tracer's DoWithContext under a looked-up label;
                // the ?? assignment builds the delegate once and keeps it in the static field.
                ProviderExtension.GetTracer(Providers.Instance, null).DoWithContext(StringResources.LookupString(20603), CollectMemoryAction ?? (CollectMemoryAction = new Action(Instance.CollectMemory)), true, "", null, null);
            }

            internal void CollectMemory()
            {
                // Blocks the calling thread for about three seconds in total: three one-second
                // waits spread among four forced full collections. Collecting again right after
                // WaitForPendingFinalizers reclaims objects whose finalizers just ran, which the
                // first pass could only queue.
                TimeSpan delay = TimeSpan.FromSeconds(1.0);
                Task.Delay(delay).Wait();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                GC.WaitForPendingFinalizers();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                Task.Delay(delay).Wait();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                Task.Delay(delay).Wait();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }

            internal bool CanClose(AbstractStandaloneEditorPresenter editor)
            {
                // Inverted on purpose of use as a filter: true when the editor reports it cannot
                // close, so it picks out editors that block closing.
                return !editor.CanClose();
            }

            internal bool IsLoaded(ESpace space)
            {
                return space.IsLoaded;
            }

            internal bool IsQueryKind(AbstractObjectKind kind)
            {
                // Matches query record kinds, including any subclass of AbstractQueryRecordKind.
                return kind is AbstractQueryRecordKind;
            }

            internal AbstractObject SelectObject(IDownloadAndOpenTarget target)
            {
                return target.AsAbstractObject;
            }

            internal ServiceStudio.View.IView SelectView(AbstractPresenter presenter)
            {
                return presenter.View;
            }
        }
        /// <summary>
        /// Shared state for the close path: the presenter, its cancellation token and the refresh
        /// flag that both hang-check delegates pass to CanCloseESpaces.
        /// </summary>
        private sealed class CloseState
        {
            public AggregatorPresenter Presenter;
            public CancellationToken CancellationToken;
            public bool ForceRefresh;
            /// <summary>
            /// Filled lazily by HangCheckContext with TryRefreshFirst and TryRefreshSecond, which
            /// make the same call; keeping them in fields reuses one delegate per state.
            /// </summary>
            public Func<bool> HangCheckFirst;
            public Func<bool> HangCheckSecond;

            public CloseState()
            {
            }

            internal bool TryRefreshFirst()
            {
                return Presenter.CanCloseESpaces(ForceRefresh, CancellationToken);
            }

            internal bool TryRefreshSecond()
            {
                return Presenter.CanCloseESpaces(ForceRefresh, CancellationToken);
            }
        }
        private sealed class CloseContext
        {
            public bool LoadSucceeded;
            public CloseState Scope;
            public Action OnLoaded;

            public CloseContext()
            {
            }

            /// <summary>
            /// Queues ApplyLoadResult through ExecuteInTopLevelContext, caching the delegate in
            /// OnLoaded; the true it returns says only that the work was handed off, not that
            /// closing succeeded.
            /// </summary>
            internal bool ScheduleLoad()
            {
                Scope.Presenter.ExecuteInTopLevelContext(OnLoaded ?? (OnLoaded = new Action(ApplyLoadResult)), true, true);
                return true;
            }

            internal void ApplyLoadResult()
            {
                // If cancellation was requested before the queued action runs, CloseAggregator is
                // skipped and LoadSucceeded keeps its previous value, false for a fresh context.
                if (!Scope.CancellationToken.IsCancellationRequested)
                {
                    LoadSucceeded = Scope.Presenter.CloseAggregator();
                }
            }

            internal void ApplyRefreshResult()
            {
                // Same cancellation check and same call as ApplyLoadResult, writing to the same
                // flag.
                if (!Scope.CancellationToken.IsCancellationRequested)
                {
                    LoadSucceeded = Scope.Presenter.CloseAggregator();
                }
            }
        }
        private sealed class HangCheckContext
        {
            public bool HangDetected;
            public int? TimeoutMilliseconds;
            public CloseContext LoadScope;
            public Action ScheduledAction;

            public HangCheckContext()
            {
            }

            internal bool ScheduleHangChecked()
            {
                // Same hand-off as CloseContext.ScheduleLoad, but the queued work is
                // RunWithHangDetection, cached in ScheduledAction.
                LoadScope.Scope.Presenter.ExecuteInTopLevelContext(ScheduledAction ?? (ScheduledAction = new Action(RunWithHangDetection)), true, true);
                return true;
            }

            internal void RunWithHangDetection()
            {
                // Checked first so a cancelled close never starts the CanCloseESpaces check.
                if (LoadScope.Scope.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // WatchDog receives the optional timeout and the cached TryRefreshFirst delegate,
                // and its boolean result is kept in HangDetected. When that result is true and
                // cancellation still has not been requested, child presenters are updated with the
                // same refresh flag.
                HangDetected = WatchDog.SkipHangDetection(TimeoutMilliseconds, LoadScope.Scope.HangCheckFirst ?? (LoadScope.Scope.HangCheckFirst = new Func<bool>(LoadScope.Scope.TryRefreshFirst)), false);
                if (HangDetected && !LoadScope.Scope.CancellationToken.IsCancellationRequested)
                {
                    LoadScope.Scope.Presenter.UpdateChildPresenters(LoadScope.Scope.ForceRefresh);
                }
            }

            internal void RunWithHangDetectionRetry()
            {
                if (LoadScope.Scope.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Same flow as RunWithHangDetection except that it uses the second cached
                // delegate, so each check keeps its own delegate field in the shared CloseState.
                HangDetected = WatchDog.SkipHangDetection(TimeoutMilliseconds, LoadScope.Scope.HangCheckSecond ?? (LoadScope.Scope.HangCheckSecond = new Func<bool>(LoadScope.Scope.TryRefreshSecond)), false);
                if (HangDetected && !LoadScope.Scope.CancellationToken.IsCancellationRequested)
                {
                    LoadScope.Scope.Presenter.UpdateChildPresenters(LoadScope.Scope.ForceRefresh);
                }
            }
        }
        /// <summary>
        /// Predicate form of the loader's CanCloseESpace, carrying the presenter and token so many
        /// eSpaces can be tested one by one under the same cancellation.
        /// </summary>
        private sealed class AccessCheckScope
        {
            public AggregatorPresenter Presenter;
            public CancellationToken CancellationToken;

            public AccessCheckScope()
            {
            }

            internal bool CanAccessSpace(ESpace space)
            {
                return Presenter.eSpaceLoader.CanCloseESpace(space, CancellationToken);
            }
        }
        /// <summary>
        /// Captures every argument for CreateESpace so creation can run later through a method of
        /// the LoadRequest shape.
        /// </summary>
        private sealed class CreateSpaceScope
        {
            public string SpaceName;
            public byte[] SpaceContent;
            public bool IsReadOnly;
            public bool IsHidden;
            public ESpace Owner;
            public Action OnChanged;
            public bool IsTemporary;
            public bool IsLocked;
            public bool? IsDirty;
            public bool IsSilent;

            public CreateSpaceScope()
            {
            }

            internal void CreateSpace(AggregatorPresenter presenter, ref ESpace eSpace)
            {
                // Positional call: the first argument is null and Owner fills two slots; the order
                // follows the CreateESpace signature rather than the field order, so changes must
                // follow that signature.
                eSpace = presenter.eSpaceLoader.CreateESpace(null, SpaceName, SpaceContent, IsReadOnly, IsHidden, Owner, OnChanged, IsTemporary, Owner, IsLocked, IsDirty, IsSilent);
            }
        }
        /// <summary>
        /// Captures every argument for OpenESpace so opening can run later through a method of the
        /// LoadRequest shape.
        /// </summary>
        private sealed class OpenContext
        {
            public string SpaceName;
            public string SpaceDescription;
            public byte[] SpaceContent;
            public string SpaceOwner;
            public bool IsReadOnly;
            public bool IsHidden;
            public Action OnChanged;
            public bool IsTemporary;
            public bool IsLocked;
            public bool IsExternal;
            public bool? IsDirty;
            public bool IsSilent;

            public OpenContext()
            {
            }

            internal void ReplaceSpace(AggregatorPresenter presenter, ref ESpace eSpace)
            {
                // The argument order differs from the field order (a null, then OnChanged,
                // IsExternal, IsSilent, IsDirty, IsTemporary, IsLocked), so edits must follow the
                // OpenESpace signature.
                eSpace = presenter.eSpaceLoader.OpenESpace(SpaceName, SpaceDescription, SpaceContent, SpaceOwner, IsReadOnly, IsHidden, null, OnChanged, IsExternal, IsSilent, IsDirty, IsTemporary, IsLocked);
            }
        }
        /// <summary>
        /// Same fields and the same OpenESpace call as OpenContext; only the method name differs.
        /// </summary>
        private sealed class AsyncOpenContext
        {
            public string SpaceName;
            public string SpaceDescription;
            public byte[] SpaceContent;
            public string SpaceOwner;
            public bool IsReadOnly;
            public bool IsHidden;
            public Action OnChanged;
            public bool IsTemporary;
            public bool IsLocked;
            public bool IsExternal;
            public bool? IsDirty;
            public bool IsSilent;

            public AsyncOpenContext()
            {
            }

            internal void UpdateSpace(AggregatorPresenter presenter, ref ESpace eSpace)
            {
                eSpace = presenter.eSpaceLoader.OpenESpace(SpaceName, SpaceDescription, SpaceContent, SpaceOwner, IsReadOnly, IsHidden, null, OnChanged, IsExternal, IsSilent, IsDirty, IsTemporary, IsLocked);
            }
        }
        private sealed class OpenNewESpaceContext
        {
            public Func<ESpace> SpaceFactory;
            public AggregatorPresenter Aggregator;
            public ITopLevelPresenter TopLevelPresenter;

            public OpenNewESpaceContext()
            {
            }

            internal ESpace GetSpaceFromAggregator()
            {
                // Looks up the aggregator for the top-level presenter and stores it in Aggregator,
                // replacing any earlier value, before asking its loader to create or reuse an
                // eSpace from SpaceFactory.
                Aggregator = (AggregatorPresenter)RuntimeImplementation.Instance.GetAggregatorFor(TopLevelPresenter, null, true, StringResources.LookupString(20620), false, false);
                return Aggregator.eSpaceLoader.CreateOrReuseESpace(SpaceFactory);
            }
        }
        private sealed class ActivationScope
        {
            public ITopLevelPresenter Presenter;
            public AggregatorPresenter AggregatorTarget;
            public LoadRequest Callback;
            public ESpace SpaceResult;

            public ActivationScope()
            {
            }

            internal void ActivateAggregator()
            {
                // The action flag is read from the current presenter before the target aggregator
                // is fetched; a presenter that is not an AggregatorPresenter counts as not
                // invoking an action, so the callback then runs directly.
                AggregatorPresenter currentAggregator = Presenter as AggregatorPresenter;
                bool isInvokingAction = false;
                if (currentAggregator != null)
                {
                    isInvokingAction = currentAggregator.eSpaceLoader.IsInvokingAction;
                }
                AggregatorTarget = (AggregatorPresenter)RuntimeImplementation.Instance.GetAggregatorFor(Presenter, null, true, StringResources.LookupString(20608), false, false);
                // The target takes the caller's silent mode as IsTestRunning before the callback
                // runs, so the callback already sees it.
                AggregatorTarget.IsTestRunning = Presenter.ServerSilentMode;
                if (isInvokingAction)
                {
                    // When the source was in the middle of an action, the callback runs through
                    // the target's InvokeWrapped instead of being called directly.
                    AggregatorTarget.eSpaceLoader.InvokeWrapped(new Action(InvokeCallback));
                }
                else
                {
                    InvokeCallback();
                }
                // Replacing Presenter with the target lets later readers of this scope use the
                // aggregator that ran the callback.
                Presenter = AggregatorTarget;
            }

            internal void InvokeCallback()
            {
                // The callback writes its eSpace into SpaceResult through the ref parameter.
                Callback.Invoke(AggregatorTarget, ref SpaceResult);
            }
        }
        private sealed class ExecutionScope
        {
            public bool UseAsyncDispatch;
            public IAggregatorPresenter Aggregator;
            public LoadRequest Handler;

            public ExecutionScope()
            {
            }

            internal void ExecuteWithCleanup()
            {
                // Result starts null; the handler sets it through the ref parameter of
                // LoadRequest, and the finally block reads it.
                InvocationScope invocation = new InvocationScope();
                invocation.Parent = this;
                invocation.Result = null;
                try
                {
                    if (UseAsyncDispatch)
                    {
                        ((AggregatorPresenter)Aggregator).eSpaceLoader.InvokeWrapped(new Action(invocation.InvokeHandler));
                        // The finally block still runs after this return, checking Result as it
                        // stands once InvokeWrapped returns.
                        return;
                    }
                    invocation.InvokeHandler();
                }
                finally
                {
                    // If no eSpace came back, including when the handler threw, the aggregator is
                    // closed unless it is fixed, closing or closed. Example: a handler that leaves
                    // Result null on an open, non-fixed aggregator leads to Close(). The cast
                    // needs Aggregator to also implement ITopLevelPresenter.
                    if (invocation.Result == null && Aggregator != null && !((ITopLevelPresenter)Aggregator).IsFixed && !Aggregator.IsClosing && !Aggregator.IsClosed)
                    {
                        Aggregator.Close();
                    }
                }
            }
        }
        private sealed class InvocationScope
        {
            public ESpace Result;
            public ExecutionScope Parent;

            public InvocationScope()
            {
            }

            internal void InvokeHandler()
            {
                // The cast requires Parent.Aggregator to be an AggregatorPresenter; the result
                // lands in this scope's Result field, which ExecutionScope checks.
                Parent.Handler.Invoke((AggregatorPresenter)Parent.Aggregator, ref Result);
            }
        }
        private sealed class AllowDropContext
        {
            public AbstractPresenter TargetPresenter;

            public AllowDropContext()
            {
            }

            internal bool IsKindHidden(AbstractObjectKind kind)
            {
                // True for kinds the target presenter cannot display, so it works as an exclusion
                // filter.
                return !TargetPresenter.CanDisplayKind(kind);
            }
        }
        private sealed class CanReplaceESpaceContext
        {
            public ObjectKey Key;

            public CanReplaceESpaceContext()
            {
            }

            internal bool MatchesKey(ESpace space)
            {
                // Compares keys with ==, so the outcome depends on how ObjectKey defines that
                // operator.
                return space.Key == Key;
            }
        }
        private sealed class ObjectKeyMatchScope
        {
            public ObjectKey Key;

            public ObjectKeyMatchScope()
            {
            }

            internal bool MatchesObjectKey(AbstractObject obj)
            {
                // Same key comparison as CanReplaceESpaceContext, applied to any AbstractObject
                // instead of an eSpace.
                return obj.Key == Key;
            }
        }
        private sealed class ApplyOperationContext
        {
            public AggregatorPresenter Presenter;
            public bool? Visible;

            public ApplyOperationContext()
            {
            }

            internal void ApplyVisibility()
            {
                // Visible must have a value here: Nullable<bool>.Value throws
                // InvalidOperationException when it is null.
                Presenter.ShowBookMeetingPrompt(Visible.Value);
            }
        }
        private sealed class FindCommandScope
        {
            public AggregatorPresenter Presenter;
            public AbstractObject Target;
            public string CommandCaption;
            public string CommandName;

            public FindCommandScope()
            {
            }

            internal void ExecuteFindCommand()
            {
                // Two steps in order: FindInProperty fills a fresh collector, searching the target
                // under its display name with kind and the command caption, then the replace step
                // reads those results; running replace first would meet an empty collector.
                ReplaceCommandScope replaceScope = new ReplaceCommandScope();
                replaceScope.Parent = this;
                replaceScope.Commands = new FindResultsCollector();
                FindCommands.FindInProperty(Presenter, Target.DisplayNameWithKind(), Target, null, replaceScope.Commands, CommandCaption, true, false);
                // The replace runs inside UndoManager.IgnoreHealedObjectsIn for this presenter.
                UndoManager.IgnoreHealedObjectsIn(Presenter, new Action(replaceScope.ApplyReplaceCommands));
            }
        }
        private sealed class ReplaceCommandScope
        {
            public FindResultsCollector Commands;
            public FindCommandScope Parent;

            public ReplaceCommandScope()
            {
            }

            internal void ApplyReplaceCommands()
            {
                // Applies every collected find result under CommandName; Results is all it reads
                // from the collector.
                ReplaceCommands.ReplaceFindResults(Parent.Presenter, null, null, Parent.CommandName, Commands.Results);
            }
        }
        private sealed class RestoreStateClosure
        {
            public AggregatorPresenter Presenter;
            public IPresenterState State3;

            public RestoreStateClosure()
            {
            }

            internal void RestoreState2()
            {
                // On any failure the serialized State3 is logged under a looked-up message, then
                // throw; rethrows the same exception with its stack trace intact.
                try
                {
                    Presenter.eSpaceInstanceContext.ApplyPresenterState(State3);
                }
                catch
                {
                    Presenter.GetGeneralLogger().LogOperation(StringResources.LookupString(20635), State3.SerializeToString(), null);
                    throw;
                }
            }
        }
        private sealed class StarsAnimationClosure
        {
            public AbstractObject Object;
            public AggregatorPresenter Presenter;

            internal void AddStarsTargetIfOwned()
            {
                // A null object is ignored; a non-null one must already be loaded, which the debug
                // check asserts.
                if (Object == null)
                {
                    return;
                }
                bool isLoaded = Object.IsLoaded;
                DebugExtensions.MustBeTrue(isLoaded);
                // Only objects whose owner eSpace is one of the root spaces get the stars
                // animation; others are skipped without notice.
                if (Presenter.RootSpaces.Contains(Object.OwnerESpace))
                {
                    Presenter.animationsService.AddStarsAnimationTarget(Object);
                }
            }
        }
        private sealed class MessagesPaneScope
        {
            public AggregatorPresenter Presenter;
            public int Index;
            public IServerMessagesPanePresenter MessagesPane;

            public MessagesPaneScope()
            {
            }

            internal void RemoveMessagesPane()
            {
                // Removes this pane's entry by Index and passes the Remove result to a debug
                // check, then unsubscribes itself from Closed so it runs once per subscription. A
                // new Action over the same target and method compares equal, so the -= finds the
                // original handler.
                DebugExtensions.AndCheckResult(Presenter.serverMessagePanes.Remove(Index));
                MessagesPane.Closed -= new Action(RemoveMessagesPane);
            }
        }
        private sealed class DialogClosure<TView> where TView : IWebView
        {
            public AggregatorPresenter Presenter;
            public StandaloneDialogPresenter DialogWindow;

            public DialogClosure()
            {
            }

            internal void ShowDialog()
            {
                // Makes the captured dialog the presenter's edited presenter; TView only restricts
                // the type parameter to IWebView.
                Presenter.SetEditedPresenter(DialogWindow);
            }
        }
        private sealed class DialogWindowScope<TView> where TView : IWebView
        {
            public AggregatorPresenter Presenter;
            public StandaloneDialogPresenter DialogWindow;

            public DialogWindowScope()
            {
            }

            internal void ShowDialogWindow()
            {
                // Same action as DialogClosure.ShowDialog.
                Presenter.SetEditedPresenter(DialogWindow);
            }
        }
        private sealed class RestorePresenterStateContext
        {
            public AggregatorPresenter Presenter;
            public IAggregatorPresenterState State4;

            public RestorePresenterStateContext()
            {
            }

            internal bool IsRegisteredTreePresenter(IESpaceTreePresenter treePresenter)
            {
                IESpaceTreePresenter foundTreePresenter;
                // True only when the tree presenter is registered with this presenter and its Id
                // equals the id saved in State4; the found presenter is discarded.
                return Presenter.TryGetESpaceTreePresenter(treePresenter, out foundTreePresenter) && ((IBasePresenter)treePresenter).Id == State4.RegisteredCompoundDataTypeTreePresenterId;
            }
        }
        /// <summary>
        /// States of the change notifier, as bit flags that can be combined (the names its callers use; the bit
        /// positions are chosen: the tree holds no value for them).
        /// </summary>
        [Flags]
        private enum ActionMode
        {
            /// <summary>
            /// Example: Notify | Toolbar gives 3, and adding Suspended (8) gives 11, a value that
            /// carries all three bits.
            /// </summary>
            None = 0,
            Notify = 1 << 0,
            Toolbar = 1 << 1,
            Caption = 1 << 2,
            Suspended = 1 << 3,
            Batching = 1 << 4,
            AppOpen = 1 << 5,
            UpdateView = 1 << 6,
            UpdateMenu = 1 << 7
        }
        /// <summary>
        /// Signature of the method that is used to create or open an eSpace.
        /// </summary>
        /// <param name="presenter">The presenter to perform this action.</param>
        /// <param name="eSpace">The resulting eSpace object.</param>
        private delegate void LoadRequest(AggregatorPresenter presenter, ref ESpace eSpace);
        /// <summary>
        /// Declares close-action registration, ActionMode load options and environment-change
        /// handling; it fixes only member shapes, no behavior.
        /// </summary>
        private interface ChangeNotifier
        {
            void AddCloseAction(Action action);
            void RemoveCloseAction(Action action);
            /// <summary>
            /// Each of these takes ActionMode, so a combined flags value can be passed.
            /// </summary>
            bool HasLoadOption(ActionMode mode);
            void SetLoadOption(ActionMode mode);
            bool CanLoadWithOption(ActionMode mode);
            void Refresh();
            void OnEnvironmentChanged(EnvironmentChangeType changeType);
            bool CanHandleEnvironmentChange(EnvironmentChangeType changeType);
            EnvironmentChangeType CurrentEnvironmentChange { get; }
            bool IsEnvironmentTracking { get; }
        }
    }
}
