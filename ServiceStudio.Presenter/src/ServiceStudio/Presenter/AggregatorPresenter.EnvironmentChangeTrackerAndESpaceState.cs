/*
 * Provides helper types nested in the aggregator presenter. The StandaloneEditorManager context
 * classes hold captured state for predicates and callbacks. These callbacks keep selection in step
 * across the tree, the editors and the properties panel, and close, remove or activate standalone
 * editors, raising OpenEditorsChanged. EnvironmentChangeTracker accumulates EnvironmentChangeType
 * flags without locking, and separately tracks nested change scopes and ActionMode flags under a
 * lock. ESpaceStateManager maps each eSpace to an ESpaceState and detects changes by comparing
 * change-tracker values. It then notifies DebuggerManager, and may start a recurring timer that
 * runs RegisterPendingOperations.
 */
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Presenter;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ServiceStudio.Common.Observability.ICustomTelemetryProvider, IBaseAggregatorPresenter, ServiceStudio.PluginAPI.Model.IContext, IPresenter, ITopLevelPresenter, IEditorPresenterHost, ITelemetryInteractionProvider
    {
        internal partial class StandaloneEditorManager : IPropertyEditPresenter
        {
            /// <summary>
            /// Holds an object/property pair so MatchesEditor can serve as a predicate over
            /// editors, true when IsEditingPropertyOrChild reports the editor edits that pair or
            /// something beneath it.
            /// </summary>
            internal sealed class PropertyDescriptorFilter
            {
                public Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> ObjectProperty;

                internal bool MatchesEditor(AbstractEditorPresenter editor)
                {
                    return StandaloneEditorManager.IsEditingPropertyOrChild(editor, ObjectProperty);
                }
            }

            /// <summary>
            /// Carries a tree presenter and its manager so UpdateSelection can push the tree's
            /// selection to the properties panel and then to the selected editor.
            /// </summary>
            internal sealed class TreeRefreshContext
            {
                public ITreeEditorPresenter TreePresenter;
                public StandaloneEditorManager Owner;
                /// <summary>
                /// When null, the first UpdateSelection that reaches the editor step stores
                /// IsShownInSelectedEditor here, and later calls reuse that delegate.
                /// </summary>
                public Func<AbstractObject, bool> ObjectFilter;

                internal void UpdateSelection()
                {
                    // The selection is copied once into an array because it is scanned by several
                    // OfType passes below.
                    ICommandTarget[] targets = ((IPresenterWithSelection)TreePresenter).Selection.ToArray();
                    IEnumerable<AbstractObject> selectedObjects = targets.OfType<AbstractObject>();
                    // Forced read-only mode is cleared first so the previous selection's setting
                    // does not carry over; on the ad hoc path UpdateReadOnlyMode is called
                    // afterwards.
                    Owner.owner.propertiesPresenter.ForceReadOnlyMode = false;
                    // Fallback when no target is an AbstractObject directly: unwrap
                    // ICommandTargetWrapper targets and keep only the wrapped AbstractObject
                    // instances.
                    if (selectedObjects.IsEmpty())
                    {
                        selectedObjects = targets.OfType<ICommandTargetWrapper>().Select(CachedSelectors.Instance.GetWrappedTarget).OfType<AbstractObject>();
                    }
                    // Objects behind ad hoc tree nodes are gathered lazily; the query only runs
                    // when Any or Concat enumerate it.
                    IEnumerable<AbstractObject> adhocObjects = targets.OfType<IObjectInAdhocTreeNode>().Select(CachedSelectors.Instance.GetAdhocNodeObject);
                    if (adhocObjects.Any())
                    {
                        // UpdateReadOnlyMode sees only the regular objects, before the ad hoc ones
                        // are appended; ToArray then fixes the combined sequence.
                        Owner.UpdateReadOnlyMode(selectedObjects);
                        selectedObjects = selectedObjects.Concat(adhocObjects).ToArray();
                    }
                    Owner.UpdateTreeSelection(TreePresenter);
                    // The properties panel receives every selected object, ad hoc ones included,
                    // even when no editor is selected.
                    Owner.owner.propertiesPresenter.SelectedObjects = selectedObjects;

                    var selectedEditor = Owner.owner.multipleEditorsPresenter.SelectedEditor;
                    // Without a selected editor, only the tree and properties panel are updated;
                    // IsShownInSelectedEditor relies on this check having passed.
                    if (selectedEditor == null)
                    {
                        return;
                    }
                    // Targets are filtered with the true option and then narrowed to objects the
                    // selected editor shows, using the cached ObjectFilter.
                    IEnumerable<AbstractObject> shownObjects = PresenterExtensions.FilterCommandTargets(selectedObjects, true).Where(ObjectFilter ?? (ObjectFilter = IsShownInSelectedEditor));
                    if (shownObjects.IsEmpty())
                    {
                        return;
                    }
                    // When the filtered set reduces to the editor's own object in edition, the
                    // editor's selection is left as it is.
                    if (shownObjects.FirstIfSingleOrDefault() == selectedEditor.ObjectInEdition)
                    {
                        return;
                    }
                    // The editor is given only the objects it displays, not the full tree
                    // selection.
                    selectedEditor.Selection = shownObjects.Cast<ICommandTarget>();
                }

                internal bool IsShownInSelectedEditor(AbstractObject obj)
                {
                    return Owner.owner.multipleEditorsPresenter.SelectedEditor.IsShown(obj);
                }
            }

            /// <summary>
            /// Captures a target object so IsShownIn can be used as a predicate over tree
            /// presenters; the cast throws InvalidCastException for a presenter that does not
            /// implement IAbstractObjectTreeEditorPresenter.
            /// </summary>
            internal sealed class CurrentObjectContext
            {
                public AbstractObject TargetObject;

                internal bool IsShownIn(IESpaceTreePresenter treePresenter)
                {
                    return ((IAbstractObjectTreeEditorPresenter)treePresenter).IsShown(TargetObject);
                }
            }

            /// <summary>
            /// Syncs selection that starts in a standalone editor (Presenter) or, when Presenter is
            /// null, in the selected editor of the multiple-editors presenter.
            /// </summary>
            internal sealed class EditorRefreshContext
            {
                public IPresenterWithEditorWithSelectionPresenter Presenter;
                public StandaloneEditorManager Owner;

                internal void SyncSelection()
                {
                    IEnumerable<ICommandTarget> selection;
                    if (Presenter != null)
                    {
                        AbstractEditorWithSelectionPresenter selectionPresenter = Presenter.SelectionPresenter;
                        // Asserts the presenter exposes a selection presenter; the message
                        // includes the presenter's runtime type.
                        DebugExtensions.MustBeSet(selectionPresenter, StringResources.LookupString(21869) + Presenter.GetType());
                        // A null selection becomes an empty array, and ToArray snapshots it so
                        // later edits to the source do not change it.
                        selection = Presenter.SelectionPresenter.Selection?.ToArray() ?? Array.Empty<ICommandTarget>();
                    }
                    else
                    {
                        DebugExtensions.MustBeSet(Owner.owner.multipleEditorsPresenter.SelectedEditor, StringResources.LookupString(21898));
                        selection = Owner.owner.multipleEditorsPresenter.SelectedEditor.Selection?.ToArray() ?? Array.Empty<ICommandTarget>();
                    }

                    // The candidate list is a lazy query, so each loop below re-evaluates it
                    // against the current standalone editors.
                    IEnumerable<IPresenterWithEditorWithSelectionPresenter> editorPresenters = Owner.standaloneEditors.OfType<IPresenterWithEditorWithSelectionPresenter>().Where(CachedSelectors.Instance.HasSelectionPresenter);
                    // An empty source selection borrows the first non-empty selection among
                    // standalone editors; for example, with editors A (empty) and B (two items),
                    // selection becomes B's two items and the loop stops.
                    if (selection.IsEmpty())
                    {
                        foreach (IPresenterWithEditorWithSelectionPresenter editorPresenter in editorPresenters)
                        {
                            ICommandTarget[] editorSelection = editorPresenter.SelectionPresenter?.Selection.ToArray() ?? Array.Empty<ICommandTarget>();
                            if (editorSelection.Any())
                            {
                                selection = editorSelection;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A non-empty source selection clears every other standalone editor so
                        // only one editor holds a selection.
                        foreach (IPresenterWithEditorWithSelectionPresenter editorPresenter in editorPresenters)
                        {
                            if (editorPresenter != Presenter)
                            {
                                editorPresenter.SelectionPresenter.Selection = Enumerable.Empty<ICommandTarget>();
                            }
                        }
                        // The multiple-editors selected editor is cleared only when the source is
                        // a standalone editor; when it is itself the source (Presenter null) its
                        // selection is kept.
                        if (Owner.owner.multipleEditorsPresenter.SelectedEditor != null && Presenter != null)
                        {
                            Owner.owner.multipleEditorsPresenter.SelectedEditor.Selection = Enumerable.Empty<ICommandTarget>();
                        }
                    }

                    // The filtered selection feeds read-only mode, tree sync, the properties panel
                    // and SelectObjects, so all four see the same set.
                    selection = PresenterExtensions.FilterCommandTargets(selection, false);
                    Owner.UpdateReadOnlyMode(selection);
                    // The tree follows whichever presenter supplied the selection: the standalone
                    // editor's selection presenter, or the selected editor.
                    Owner.UpdateTreeSelection(Presenter?.SelectionPresenter ?? Owner.owner.multipleEditorsPresenter.SelectedEditor);

                    // Only AbstractObject items reach the properties panel and SelectObjects;
                    // other command targets are dropped here.
                    AbstractObject[] selectedObjects = selection.OfType<AbstractObject>().ToArray();
                    Owner.owner.propertiesPresenter.SelectedObjects = selectedObjects;
                    Owner.SelectObjects(false, selectedObjects, Enumerable.Empty<Triplet<AbstractObject, CollectionMetadata, string>>(), null, false);
                }
            }

            /// <summary>
            /// Captures an editor id so MatchesId can find the standalone editor with that exact
            /// id.
            /// </summary>
            internal sealed class CloseEditorContext
            {
                public string EditorId;

                internal bool MatchesId(AbstractStandaloneEditorPresenter editor)
                {
                    return editor.Id == EditorId;
                }
            }

            /// <summary>
            /// Shared state for removing a standalone editor; Closing starts false and is set once
            /// RemoveStandaloneEditor runs.
            /// </summary>
            internal sealed class StandaloneEditorRemoval
            {
                public StandaloneEditorManager Owner;
                public bool Closing;
                public string OperationName;
                public AbstractStandaloneEditorPresenter Editor;

                /// <summary>
                /// Raises OpenEditorsChanged on the owning aggregator whatever value is passed in.
                /// </summary>
                internal void NotifyChanged(bool changed)
                {
                    Owner.owner.OnEnvironmentChanged2(EnvironmentChangeType.OpenEditorsChanged);
                }

                internal void RemoveStandaloneEditor()
                {
                    // Closing is set before logging and removal so anything reading it during this
                    // call already sees the editor as closing.
                    Closing = true;
                    FrameworkObjectExtensions.GetGeneralLogger((IBaseTopLevelPresenter)Owner.owner).LogOperation(StringResources.LookupString(21915), OperationName, null);
                    // The modal list is touched only when it has entries; ShouldBeTrue then
                    // reports an IntegrationLayer problem if this editor was not among them.
                    if (Owner.modalEditors.Any())
                    {
                        ServiceStudio.CrashAPI.DebugExtensions.ShouldBeTrue(Owner.modalEditors.Remove(Editor), StringResources.LookupString(21910) + Editor.Id + StringResources.LookupString(21933), ExceptionType.IntegrationLayer);
                    }
                }
            }

            internal sealed class StandaloneEditorActions
            {
                public StandaloneEditorManager Owner;
                public AbstractStandaloneEditorPresenter Editor;
                public IPresenterWithEditorWithSelectionPresenter Presenter;

                /// <summary>
                /// Clears ActiveEditor first so the aggregator does not keep pointing at an editor
                /// about to be disposed; listeners are notified before Dispose, while the editor is
                /// still usable.
                /// </summary>
                internal void CloseEditor2()
                {
                    if (Owner.owner.ActiveEditor == Editor)
                    {
                        Owner.owner.ActiveEditor = null;
                    }
                    // AndCheckResult checks that the editor was actually in the standalone list,
                    // with a message naming its id.
                    DebugExtensions.AndCheckResult(Owner.standaloneEditors.Remove(Editor), StringResources.LookupString(21974) + Editor.Id + StringResources.LookupString(21997));
                    Owner.owner.OnEnvironmentChanged2(EnvironmentChangeType.OpenEditorsChanged);
                    Editor.Dispose();
                }

                /// <summary>
                /// Defers the refresh of Presenter through RefreshEditorLater rather than
                /// refreshing it during this call.
                /// </summary>
                internal void RemovePresenter()
                {
                    Owner.RefreshEditorLater(Presenter);
                }

                /// <summary>
                /// Activation happens before the notification so listeners see the new editor
                /// state.
                /// </summary>
                internal void ActivateEditor()
                {
                    Editor.Activate();
                    Owner.owner.OnEnvironmentChanged2(EnvironmentChangeType.OpenEditorsChanged);
                }
            }
        }

        /// <summary>
        /// Combines two independent pieces of state: changeType flags accumulated without locking,
        /// and scope depth with ActionMode flags guarded by syncLock.
        /// </summary>
        private class EnvironmentChangeTracker : ChangeNotifier
        {
            /// <summary>
            /// Counts nested change scopes; zero means no scope is open.
            /// </summary>
            private long scopeDepth;
            /// <summary>
            /// ActionMode flags for the open scopes; reset to default when the outermost scope
            /// exits.
            /// </summary>
            private ActionMode state;
            private EnvironmentChangeType changeType;
            /// <summary>
            /// Saves state on each SuspendNotifications so the matching ResumeNotifications can see
            /// whether Notify was set before.
            /// </summary>
            private readonly Stack<ActionMode> stateStack = new Stack<ActionMode>();
            private readonly object syncLock = new object();

            /// <summary>
            /// The action runs immediately inside a change scope instead of being stored for later.
            /// </summary>
            void ChangeNotifier.AddCloseAction(Action action) => RunInChangeScope(action);

            EnvironmentChangeType ChangeNotifier.CurrentEnvironmentChange => ChangeType;

            /// <summary>
            /// Reports whether change flags are pending, not whether a scope is open.
            /// </summary>
            bool ChangeNotifier.IsEnvironmentTracking => HasPendingChanges;

            /// <summary>
            /// The finally block keeps scopeDepth balanced even when the action throws.
            /// </summary>
            public void RunInChangeScope(Action action)
            {
                EnterChangeScope();
                try
                {
                    action();
                }
                finally
                {
                    ExitChangeScope();
                }
            }

            /// <summary>
            /// Runs the action with Notify cleared, restoring it afterwards even if the action
            /// throws.
            /// </summary>
            public void RemoveCloseAction(Action action)
            {
                SuspendNotifications();
                try
                {
                    action();
                }
                finally
                {
                    ResumeNotifications();
                }
            }

            public EnvironmentChangeType ChangeType
            {
                get
                {
                    return changeType;
                }
            }

            public bool HasLoadOption(ActionMode mode)
            {
                lock (syncLock)
                    return state.HasFlag(mode);
            }

            /// <summary>
            /// Ignored when no scope is open; IsScopeActive takes the same lock, which is
            /// re-entrant for the calling thread.
            /// </summary>
            public void SetLoadOption(ActionMode mode)
            {
                if (!IsScopeActive)
                    return;
                lock (syncLock)
                    state |= mode;
            }

            /// <summary>
            /// Succeeds only at depth 1 or below with the flag set, and consumes the flag: at depth
            /// 1 with Notify set, the first call returns true and clears Notify, so a second call
            /// returns false.
            /// </summary>
            public bool CanLoadWithOption(ActionMode mode)
            {
                lock (syncLock)
                {
                    if (scopeDepth > 1 || !state.HasFlag(mode))
                        return false;
                    state &= ~mode;
                    return true;
                }
            }

            /// <summary>
            /// Clears every accumulated change flag at once.
            /// </summary>
            public void Refresh()
            {
                changeType = default(EnvironmentChangeType);
            }

            /// <summary>
            /// True only when all bits of type are pending: with A|B pending, asking for A gives
            /// true but asking for A|C gives false.
            /// </summary>
            public bool CanHandleEnvironmentChange(EnvironmentChangeType type)
            {
                return changeType.HasFlag(type);
            }

            /// <summary>
            /// Flags accumulate by OR until Refresh clears them.
            /// </summary>
            public void OnEnvironmentChanged(EnvironmentChangeType type)
            {
                changeType |= type;
            }

            public bool HasPendingChanges
            {
                get
                {
                    return changeType != default(EnvironmentChangeType);
                }
            }

            /// <summary>
            /// The outermost scope replaces state with Notify alone, dropping other flags; nested
            /// scopes only add Notify, so a suspended Notify is set again when a nested scope
            /// opens.
            /// </summary>
            private void EnterChangeScope()
            {
                lock (syncLock)
                {
                    scopeDepth++;
                    if (scopeDepth == 1)
                    {
                        state = ActionMode.Notify;
                        return;
                    }
                    SetLoadOption(ActionMode.Notify);
                }
            }

            /// <summary>
            /// Flags survive inner exits and are cleared only when the outermost scope closes.
            /// </summary>
            private void ExitChangeScope()
            {
                lock (syncLock)
                {
                    scopeDepth--;
                    if (scopeDepth == 0)
                        state = default(ActionMode);
                }
            }

            /// <summary>
            /// Pushes the current flags, then clears only Notify, leaving other flags set.
            /// </summary>
            private void SuspendNotifications()
            {
                lock (syncLock)
                {
                    stateStack.Push(state);
                    state &= ~ActionMode.Notify;
                }
            }

            /// <summary>
            /// Notify comes back only if it was set when suspended and a scope is still open; other
            /// flags are not restored from the saved value.
            /// </summary>
            private void ResumeNotifications()
            {
                lock (syncLock)
                {
                    ActionMode previousState = stateStack.Pop();
                    if (previousState.HasFlag(ActionMode.Notify) && IsScopeActive)
                        SetLoadOption(ActionMode.Notify);
                }
            }

            private bool IsScopeActive
            {
                get
                {
                    lock (syncLock)
                        return scopeDepth >= 1;
                }
            }
        }

        /// <summary>
        /// Plain per-eSpace counters: ChangeTracker is the last value copied from the eSpace,
        /// Generation is zeroed on full processing, and ChangeCount is incremented by the manager.
        /// </summary>
        private class ESpaceState
        {
            private long changeTracker;
            private long generation;
            private long changeCount;
            private long revision;

            public long ChangeTracker
            {
                get
                {
                    return changeTracker;
                }
                set
                {
                    changeTracker = value;
                }
            }

            public long Generation
            {
                get
                {
                    return generation;
                }
                set
                {
                    generation = value;
                }
            }

            public long ChangeCount
            {
                get
                {
                    return changeCount;
                }
                set
                {
                    changeCount = value;
                }
            }

            public long Revision
            {
                get
                {
                    return revision;
                }
                set
                {
                    revision = value;
                }
            }
        }

        private partial class ESpaceStateManager : IDisposable
        {
            /// <summary>
            /// Null until StartPingTimer first runs; StopPingTimer disposes it and sets it back to
            /// null.
            /// </summary>
            private ServiceStudio.Common.CancellableTimer pingTimer;
            private readonly IAggregatorPresenter presenter;
            /// <summary>
            /// Guarded by locking on the dictionary itself; callers read snapshots or single
            /// entries under that lock.
            /// </summary>
            private Dictionary<ESpace, ESpaceState> trackers = new Dictionary<ESpace, ESpaceState>();

            public ESpaceStateManager(IAggregatorPresenter presenter)
            {
                this.presenter = presenter;
            }

            /// <summary>
            /// The indexer throws KeyNotFoundException for an eSpace that was never registered; the
            /// increment itself happens after the lock is released.
            /// </summary>
            public void IncrementChangeCount(ESpace eSpace)
            {
                ESpaceState eSpaceState;
                lock (trackers)
                    eSpaceState = this.trackers[eSpace];
                if (eSpaceState != null)
                    ++eSpaceState.ChangeCount;
            }

            /// <summary>
            /// Add throws ArgumentException for an eSpace already registered; the full-processing
            /// update runs after the lock is released.
            /// </summary>
            public void Register(ESpace eSpace, ESpaceState eSpaceState)
            {
                lock (trackers)
                    trackers.Add(eSpace, eSpaceState);

                this.UpdateTracker(eSpace, eSpaceState, true);
            }

            /// <summary>
            /// Removing an eSpace that is not registered does nothing.
            /// </summary>
            public void Unregister(ESpace eSpace)
            {
                lock (trackers)
                    trackers.Remove(eSpace);
            }

            /// <summary>
            /// Copies entries under the lock so UpdateTracker and the debugger callback run without
            /// holding it. For example, if a stored tracker of 0 differs from an eSpace's 5, that
            /// entry is updated and true is returned.
            /// </summary>
            public bool CheckChanges(bool processAll)
            {
                KeyValuePair<ESpace, ESpaceState>[] spacesSnapshot;
                lock (trackers)
                    spacesSnapshot = trackers.ToArray();

                bool changesFound = false;
                for (int i = 0; i < spacesSnapshot.Length; i++)
                {
                    KeyValuePair<ESpace, ESpaceState> esp = spacesSnapshot[i];
                    ESpace eSpace = esp.Key;
                    ESpaceState info = esp.Value;

                    if (info.ChangeTracker != eSpace.ChangeTracker)
                    {
                        UpdateTracker(eSpace, info, processAll);
                        changesFound = true;
                    }
                }

                return changesFound;
            }

            public void UpdateTracker(ESpace eSpace, ESpaceState info, bool processAll = false)
            {
                // Full processing zeroes the stored values, so the next CheckChanges treats any
                // non-zero eSpace tracker as a change; the timer is not started under unit tests
                // or with a debugger attached.
                if (processAll)
                {
                    info.Generation = 0;
                    info.ChangeTracker = 0;
                    if (!ServiceStudio.Runtime.Instance.RunningUnitTests && !System.Diagnostics.Debugger.IsAttached)
                        StartPingTimer();
                    return;
                }

                // On the normal path the values must differ; copying the eSpace's value stops the
                // same change being reported again before DebuggerManager is told.
                DebugExtensions.MustNotBeEqualTo(info.ChangeTracker, eSpace.ChangeTracker);
                info.ChangeTracker = eSpace.ChangeTracker;

                DebuggerManager.OnESpaceChanged(presenter, eSpace);
            }

            /// <summary>
            /// Creates the timer at most once; the first delay and the interval come from settings
            /// and are read as minutes.
            /// </summary>
            private void StartPingTimer()
            {
                if (pingTimer != null)
                    return;

                pingTimer = new ServiceStudio.Common.CancellableTimer(
                    OnPingTimer,
                    null,
                    TimeSpan.FromMinutes(Settings.Instance.DeveloperOperationsFirstPingDelayInMinues),
                    TimeSpan.FromMinutes(Settings.Instance.DeveloperOperationsPingIntervalInMinues)
                    );
            }

            /// <summary>
            /// Each tick builds a fresh context with this manager and the tick's cancellation
            /// token, sets the thread culture, then runs RegisterPendingOperations through
            /// SafeExecute with the presenter's context.
            /// </summary>
            private void OnPingTimer(object state, System.Threading.CancellationToken token)
            {
                var context = new PingTimerContext();
                context.Owner = this;
                context.CancelToken = token;
                ServiceStudio.Runtime.SetupCurrentThreadCulture();

                ServiceStudio.Runtime.SafeExecute(ExceptionType.IntegrationLayer, context.RegisterPendingOperations, ((IPresenter)presenter).GetPresenterContext());
            }

            /// <summary>
            /// Setting the field back to null lets a later StartPingTimer create a new timer.
            /// </summary>
            private void StopPingTimer()
            {
                if (pingTimer != null)
                {
                    pingTimer.Dispose();
                    pingTimer = null;
                }
            }

            #region Dispose

            public void Dispose()
            {
                StopPingTimer();
            }
            #endregion

            internal sealed partial class PingTimerContext
            {
                /// <summary>
                /// Set by OnPingTimer on each tick before RegisterPendingOperations runs.
                /// </summary>
                public ESpaceStateManager Owner;
                public System.Threading.CancellationToken CancelToken;
            }
        }
    }
}
