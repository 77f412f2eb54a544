using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;
using System.Runtime.InteropServices;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using System.IO;
using Newtonsoft.Json;
using static ServiceStudio.Presenter.Commands.HelpCommands;
using static ServiceStudio.Runtime;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// A presenter is an object that orchestrates the different layers of the application for a certain concern.
    /// It reacts to user interface events and performs model modifications, and reacts to model changes by updating the user interface.
    /// For instance, when a user interface event triggers, the presenter creates a command and asks a framework to execute it;
    /// the command performs a model change; the presenter is notified, creates a new presenter if needed and updates the user interface accordingly.
    /// Presenters are hierarchical, so a presenter may control another, coordinating actions between the different layers of the application.
    /// </summary>
    public abstract class AbstractPresenter : IPresenter, ITransaction
    {
        // chosen: the tree holds no value for this (telemetry names of a failed view refresh)
        private static class UpdatedPlaceHolderText
        {
            /// <summary>
            /// Event and property names sent to telemetry when a view refresh throws and is
            /// retried.
            /// </summary>
            public const string TELEMETRY_CRASH_FROM_REFRESH_VIEW = "CrashFromRefreshView";
            public const string TELEMETRY_PRESENTER_CLASS = "PresenterClass";
            public const string STACK_TRACE = "StackTrace";
        }

        /// <summary>
        /// String that holds the name of the presenters TraceSwitch.
        /// The value of this field will be presented <see cref="TraceSwitch.DisplayName"/>.
        /// </summary>
        public static TraceSwitch PresenterTraceSwitch = new OSTraceSwitch("Presenter", string.Empty);

        #region Attributes

        /// <summary>
        /// The argument is true when the view reports activation and false when Activate is called
        /// in code.
        /// </summary>
        public virtual event Action<bool> Activated;

        private readonly IView view;

        private readonly string id;

        private MergeContext mergeContext;


        /// <summary>
        /// The parent presenter
        /// </summary>
        private AbstractPresenter parentPresenter;

        /// <summary>
        /// The child presenters indexed by id
        /// </summary>
        private readonly Dictionary<string, AbstractPresenter> childPresenters = new Dictionary<string, AbstractPresenter>();

        private bool readOnlyMode;

        #endregion Attributes

        #region Properties

        public IView View
        {
            get { return view; }
        }

        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Get <see cref="IPresenter.MergeContext"/> Property.
        /// </summary>
        public MergeContext MergeContext
        {
            get { return mergeContext; }
        }

        public AbstractPresenter ParentPresenter
        {
            get { return parentPresenter; }
            // Reparenting moves this presenter between the parents' child dictionaries, which are
            // keyed by id. Ids must therefore be unique among siblings, or Add throws. Read-only
            // mode is inherited from the new parent by OR, so moving under an editable parent
            // never clears it.
            protected set
            {
                if (parentPresenter != null)
                {
                    DebugExtensions.MustBeTrue(parentPresenter.childPresenters.ContainsKey(id), parentPresenter.GetType().Name + " does not contain " + id);
                    parentPresenter.childPresenters.Remove(id);
                }

                if (value != null)
                {
                    DebugExtensions.MustBeFalse(value.childPresenters.ContainsKey(id), value.GetType().Name + " already contains " + id);
                    value.childPresenters.Add(id, this);

                    ReadOnlyMode |= value.ReadOnlyMode;
                }

                parentPresenter = value;
            }
        }

        IPresenter IPresenter.ParentPresenter
        {
            get { return ParentPresenter; }
        }

        /// <summary>
        /// Indicates if the presenter should take into account user interactions in the interface, so that it does not modify the model.
        /// This is basically used so that ESpaceWindows are read-only in a preview window.
        /// </summary>
        public virtual bool ReadOnlyMode
        {
            get { return readOnlyMode; }
            set
            {
                readOnlyMode = value;

                if (View is IEditorView editorView)
                    editorView.ReadOnlyMode = value;
            }
        }

        [DebuggerNonUserCode]
        protected internal void InView(Action action)
        {
            ViewExtensions2.InvokeIfNotDisposed(View, action);
        }

        [DebuggerNonUserCode]
        protected ReturnType InView<ReturnType>(Func<ReturnType> action)
        {
            return ViewExtensions2.InvokeFuncOnView(View, action);
        }

        public virtual IEnumerable<AbstractPresenter> ChildPresenters
        {
            get { return childPresenters.Values; }
        }

        IEnumerable<IPresenter> IPresenter.ChildPresenters
        {
            get { return ChildPresenters.Cast<IPresenter>(); }
        }

        #endregion Properties

        #region Constructors

        protected AbstractPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IView view)
            : this(id, parentPresenter.AsPresenter(), mergeContext, view)
        {
        }

        protected AbstractPresenter(string id, AbstractPresenter parentPresenter, MergeContext mergeContext, IView view)
        {
            this.view = view;

            this.id = id;

            // The parent is attached before mergeContext is assigned, so the read-only flag first
            // takes the parent's value and only then adds the merge condition below.
            ParentPresenter = parentPresenter;
            // Every handler subscribed here is unsubscribed in Dispose. Keep both lists in step,
            // or a disposed presenter will still receive view events.
            view.Activated += CallActivatedAction;
            view.KeyPressed += OnKeyPressed;
            view.ShouldBeHandledByNativeMenu += ViewShouldBeHandledByNativeMenu;
            view.ContextMenuOpening += OnContextMenuOpening;
            view.ContextMenuOpened += OnContextMenuOpened;
            view.ContextMenuClosed += OnContextMenuClosed;
            view.DragStartRequested += OnDragStartRequested;
            view.DragDropRequested += OnDragDropRequested;
            view.PresenterContextRequested += OnPresenterContextRequested;
            view.ViewStateChanged += UpdateEnabledMenuItems;

            this.mergeContext = mergeContext;
            // Presenters in a merge context are always read-only. The OR keeps a read-only state
            // inherited from the parent.
            ReadOnlyMode |= mergeContext.IsMerge();
            if (this is AbstractEditorWithSelectionPresenter editorPresenter)
                editorPresenter.SelectionChangedByUser += OnContextMenuClosed;
        }

        [DebuggerNonUserCode]
        protected virtual PresenterContext OnPresenterContextRequested()
        {
            return GetPresenterContext();
        }

        private void UpdateEnabledMenuItems()
        {
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.MenuEnabled);
        }

        internal void RemoveChildPresenterById(string presenterId)
        {
            bool result = childPresenters.Remove(presenterId);
            result.AndCheckResult();
        }

        #endregion Constructors

        #region Overridable

        protected bool ForceRefresh { get; private set; }

        /// <summary>
        /// The flag is read by RefreshChildPresenters, so a forced refresh reaches the whole
        /// subtree. It is cleared even when the refresh throws.
        /// </summary>
        public virtual bool ForceRefreshView()
        {
            ForceRefresh = true;
            try
            {
                return RefreshView();
            }
            finally
            {
                ForceRefresh = false;
            }
        }

        /// <returns>True if the presenter should still be there after the operation.</returns>
        public bool RefreshView()
        {
            // On a first failure the crash is logged to telemetry and the refresh is tried exactly
            // once more. If the retry also throws, the error is shown and false is returned, which
            // tells an editor host parent to close this presenter.
            return Safe.Function(() =>
            {
                try
                {
                    return InRefreshView();
                }
                catch (Exception e)
                {
                    Runtime.Instance.LogToTelemetry(UpdatedPlaceHolderText.TELEMETRY_CRASH_FROM_REFRESH_VIEW, new Dictionary<string, string>
                    {
                        {UpdatedPlaceHolderText.TELEMETRY_PRESENTER_CLASS, GetType().Name },
                        {UpdatedPlaceHolderText.STACK_TRACE, e.GetStackTrace() }
                    });
                    return InRefreshView();
                }
            }).OnError(e => false).ExecuteWithFullyVisibleErrorHandling(nameof(RefreshView), ExceptionType.FrameworkExceptions, null);
        }

        private volatile bool isRefreshingView;
        
        /// <summary>
        /// A refresh that re-enters while one is running returns true without doing any work. The
        /// true keeps the parent from treating the presenter as gone.
        /// </summary>
        private bool InRefreshView()
        {
            if (isRefreshingView)
                return true; // Ignore recursive refresh.

            // Assume that the only threads that enter here are the main thread or
            // the background update thread.
            isRefreshingView = true;
            try
            {
                if (PresenterTraceSwitch.IsOn())
                {
                    var operation = "RefreshView " + id;

                    PresenterTraceSwitch.StartOperation(operation);
                    InnerRefreshView();
                    PresenterTraceSwitch.EndOperation(operation);
                }
                else
                {
                    InnerRefreshView();
                }

                return true;
            }
            finally
            {
                // Reset in finally so that a thrown refresh, including the first attempt in
                // RefreshView, does not block the retry or later refreshes.
                isRefreshingView = false;
            }
        }

        /// <summary>
        /// Changes the state of the underlying view according to the current state of the model.
        /// </summary>
        protected virtual void InnerRefreshView()
        {
            RefreshChildPresenters();
        }

        protected void RefreshChildPresenters()
        {
            var host = this as IEditorPresenterHost;

            // Iterates over a copy, because closing an editor disposes it and removes it from
            // childPresenters during the loop. OrderBy is stable, so children with equal priority
            // keep their dictionary order. Lower values refresh first.
            foreach (var presenter in childPresenters.Values.ToArray().OrderBy(p => p.RefreshPriority))
            {
                var stillThere = ForceRefresh ? presenter.ForceRefreshView() : presenter.RefreshView();

                // A child that reports false is closed only when this presenter is an editor host
                // and allows the close. Otherwise it stays in place.
                if (!stillThere)
                {
                    if (host != null)
                    {
                        if (host.CanCloseEditor(presenter as IEditorPresenter))
                            host.CloseEditor(presenter as IEditorPresenter);
                    }
                }
            }
        }

        private DragInfo OnDragStartRequested(IDraggableObject draggableObject)
        {
            return GetDragInfo(draggableObject);
        }

        private DropFeedback OnDragDropRequested(DragInfo dragInfo, IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, bool testOnly, IDropLocationExtraInfo extraInfo)
        {
            return GetDragDropFeedback(dragInfo, dropTarget, dropTargetRelativeLocation, allowedDropTypes, testOnly, extraInfo);
        }

        protected virtual IDraggableObject GetDraggableSourceOverride(IDraggableObject draggableObject) =>
            draggableObject.GetObjectForPreview();

        /// <summary>
        /// Returns null, meaning nothing can be dragged, only for an AbstractObject that is not
        /// user visible. Draggables that are neither model objects nor the listed kinds get a
        /// DragInfo with no source presenter. From an aggregator window, the source is the selected
        /// top-level presenter and there is no preview override.
        /// </summary>
        protected DragInfo GetDragInfo(IDraggableObject draggableObject)
        {
            // Is it an object that can be dragged?
            if (draggableObject is AbstractObject sourceObject)
            {
                // Exceptions: Private objects or Submodules cannot be dragged
                if (sourceObject?.IsUserVisible == false)
                    return null;
            }
            else if (!(draggableObject is AbstractObjectKind ||
                draggableObject is MultipleSelectionDrag ||
                draggableObject is CustomObjectDraggableKind))
            {
                return new DragInfo(null, draggableObject, GetDraggableSourceOverride(draggableObject));
            }

            // Find the source presenter, if there is one, according to how the drag & drop framework expects it
            if (this is IAggregatorWindow aggregatorWindow)
                return new DragInfo(aggregatorWindow.SelectedTopLevelPresenter.As<IAggregatorPresenter>(), draggableObject, null);
            else
                return new DragInfo(this, draggableObject, GetDraggableSourceOverride(draggableObject));
        }

        protected DropFeedback GetDragDropFeedback(DragInfo dragInfo, IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, bool testOnly, IDropLocationExtraInfo extraInfo)
        {
            if (ReadOnlyMode)
                return null;

            // A null target falls back to DefaultDropTarget, which is null unless a subclass
            // overrides it. In that case the feedback is null.
            dropTarget = dropTarget ?? DefaultDropTarget;

            var presenter = this;
            // A drag from another aggregator uses a context that spans the source and this
            // aggregator. Otherwise the local context is used.
            var targetPresenterContext = dragInfo?.SourcePresenter == null || dragInfo.SourcePresenter.Aggregator == Aggregator
                ? GetPresenterContext()
                : new PresenterContext(dragInfo.SourcePresenter.Aggregator, Aggregator);

            DropFeedback ComputeFeedback()
            {
                if (dropTarget == null || dragInfo == null || !dragInfo.IsValid)
                    return null;

                //The source object may refer to a sub-component instead of the inserted component itself. In such cases, we will need to update the
                //dragged object to refer to the source object if it can be inserted in the target object.
                var draggable = dragInfo.SourceObject.ToBeDroppedInto(dropTarget, presenter);

                if (draggable == null)
                    return null;

                DropParameters parameters = new DropParameters(draggable, presenter, allowedDropTypes, true, extraInfo, false, dropTarget, false);
                DropResult dropResult = DropHandler.HandleDrop(targetPresenterContext, dropTarget, dropTargetRelativeLocation, parameters);

                // The scaffolding problem is set on every evaluation. A drop position without a
                // message clears the one left by the previous position.
                if (!string.IsNullOrEmpty(parameters.IntelliWarpErrorMessage))
                    ((IBaseAggregatorPresenter)presenter.Aggregator).SetProblemInScaffolding(parameters.IntelliWarpErrorMessage);
                else
                    ((IBaseAggregatorPresenter)presenter.Aggregator).SetProblemInScaffolding(null);

                if (dropResult == null || !presenter.Aggregator.AllowDrop(presenter, dragInfo, dropResult))
                    return null;
                // When testOnly is set, only the feedback is computed, for hover. The drop command
                // and OnAfterDragDrop run only on a real drop.
                if (!testOnly)
                {
                    Commands.DragDropCommands.Drop(targetPresenterContext, draggable, dropTarget, presenter, dropTargetRelativeLocation, allowedDropTypes, extraInfo, null);
                    presenter.Aggregator.OnAfterDragDrop(presenter, dragInfo, dropResult);
                }
                return dropResult.Feedback;
            }

            // Any framework exception during evaluation or the drop yields null feedback instead
            // of propagating to the view.
            return SafeExecute<DropFeedback>(ExceptionType.FrameworkExceptions, _ => null, ComputeFeedback, targetPresenterContext);
        }

        public virtual void OnAfterDragDrop()
        {
        }

        public virtual IDropTarget DefaultDropTarget => null;

        /// <summary>
        /// Dumps textual information on the presenter to the given stream, along with the information on its child presenters.
        /// This is only to be used for debugging.
        /// </summary>
        public virtual void Dump(IndentedWriter writer)
        {
            writer.WriteLine(Id);
            childPresenters.Values.Apply(p => p.Dump(writer));
        }

        /// <summary>
        /// Recreates the specified child presenter.
        /// This is used when restoring all presenters after a hotswap.
        /// </summary>
        protected virtual AbstractPresenter RecreateChildPresenter(string childPresenterId)
        {
            throw new InvalidOperationException("RecreateChildPresenter " + childPresenterId);
        }

        protected virtual void CloseChildPresenter(string childPresenterId)
        {
            throw new InvalidOperationException("CloseChildPresenter " + childPresenterId);
        }

        /// <summary>
        /// Indicates if the presenter implementation can display the given kind
        /// </summary>
        public virtual bool CanDisplayKind(AbstractObjectKind kind)
        {
            return false;
        }

        bool IPresenter.IsRoot(AbstractObject obj)
        {
            return false;
        }

        [DebuggerNonUserCode]
        protected internal virtual AbstractPresenter GetChildPresenter(string childPresenterId)
        {
            // An id that is not present falls back to RecreateChildPresenter, which throws unless
            // a subclass overrides it.
            return !childPresenters.TryGetValue(childPresenterId, out AbstractPresenter value) ?
            RecreateChildPresenter(childPresenterId) :
            value;
        }


        #endregion

        #region States

        [Serializable]
        public class State : IPresenterState
        {
            /// <summary>
            /// Object type names are written so that the IPresenterState[] children round-trip as
            /// their concrete subclasses. Reference preservation writes a shared object once and
            /// refers to it afterwards.
            /// </summary>
            private static JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                TypeNameHandling = TypeNameHandling.Objects,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                Converters = { new ServiceStudio.Common.JsonConverters.ObjectKeyConverter() },
            };

            // JsonConstructorAttribute and JsonPropertyAttribute are required 
            // because of protection level of the constructor and fields.

            [JsonProperty] private readonly string presenterId;
            [JsonProperty] private readonly bool isFocused;
            [JsonProperty] private readonly IPresenterState[] childPresentersState;

            public string PresenterId { get { return presenterId; } }
            public bool IsFocused { get { return isFocused; } }
            public IPresenterState[] ChildPresentersState { get { return childPresentersState; } }

            public virtual void OverrideESpaceInstanceId(Guid newESpaceInstanceId)
            {
                foreach (IPresenterState child in ChildPresentersState)
                    child.OverrideESpaceInstanceId(newESpaceInstanceId);
            }
     
            [JsonConstructor]
            internal State()
            {
            }

            /// <summary>
            /// Only children whose ShouldStoreState is true are captured. isFocused compares by
            /// reference against the active editor.
            /// </summary>
            public State(AbstractPresenter presenter, AbstractPresenter activeEditor)
            {
                presenterId = presenter.Id;
                isFocused = (activeEditor == presenter);

                IPresenterState[] states = presenter.childPresenters.Values
                    .Where(child => child.ShouldStoreState)
                    .Select(childPresenter => childPresenter.GetCurrentState(activeEditor))
                    .ToArray();

                childPresentersState = states;
            }

            /// <summary>
            /// Serializes the entire state to a base64 string.
            /// </summary>
            public string SerializeToString()
            {
                using (var stream = new MemoryStream())
                {
                    JsonSerializer serializer = JsonSerializer.Create(settings);
                    using (var sw = new StreamWriter(stream))
                    using (var writer = new JsonTextWriter(sw))
                    {
                        serializer.Serialize(writer, this);
                        // Flush pushes the StreamWriter's buffered text into the MemoryStream.
                        // Without it, ToArray would return truncated or empty JSON.
                        writer.Flush();
                        return Convert.ToBase64String(stream.ToArray());
                    }
                }
            }

            /// <summary>
            /// Restores the entire state from a base64 string.
            /// </summary>
            [DebuggerNonUserCode]
            public static State Parse(string str)
            {
                // Null or empty input, invalid base64, malformed JSON and a wrong root type all
                // give null. Callers must handle null as "no state".
                if (string.IsNullOrEmpty(str))
                    return null;

                try
                {
                    using (var stream = new MemoryStream(Convert.FromBase64String(str)))
                    {
                        JsonSerializer serializer = JsonSerializer.Create(settings);
                        using (var sr = new StreamReader(stream))
                        using (var reader = new JsonTextReader(sr))
                        {
                            return (State)serializer.Deserialize(reader, typeof(State));
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the current state. It is legal to ask for the current state of a presenter that is in a state
        /// where the user interface is not completely restored. For instance, an editor that displays a file that
        /// could not be deserialized can still provide its state, so that we can restore it later when the file can
        /// be deserialized.
        /// </summary>
        protected virtual State GetCurrentState(AbstractPresenter activeEditor)
        {
            // Callers must filter with ShouldStoreState first, as the State constructor does.
            DebugExtensions.MustBeTrue(ShouldStoreState);
            return new State(this, activeEditor);
        }

        /// <summary>
        /// Indicates if this presenter should store its state or not.
        /// We use the store state flag from <see cref="IMergeContext"/> to know in advance if we should store the state of all presenters.
        /// </summary>
        protected bool ShouldStoreState => MergeContext.IsNone() && InnerShouldStoreState;

        /// <summary>
        /// Indicates if this presenter should store its state or not, when <see cref="IMergeContext"/> is null or None.
        /// </summary>
        protected virtual bool InnerShouldStoreState => false;


        /// <summary>
        /// For optimization purposes: presenters with a lower number will be refreshed first
        /// </summary>
        public virtual int RefreshPriority => 1;

        /// <summary>
        /// Restores the entire state of this presenter and its child presenters.
        /// Returns the editor presenter that should be focused, if one of the editors was the one that was focused 
        /// when this presenter was persisted.
        /// </summary>
        protected AbstractPresenter RestoreChildrenState(IPresenterState state)
        {
            // Child presenters should be refreshed before its parent presenter, so we sort that in the end
            var restoredChildPresenters = new List<Pair<IPresenterState, AbstractPresenter>>();

            // This presenter is the focus candidate if it was focused when saved. A restored
            // descendant that reports a focus target overrides it below.
            AbstractPresenter editorPresenterThatShouldBeFocused = state.IsFocused ? this : null;

            // Any existing child presenters that don't have a state to load will be closed
            var unrestoredPresenters = ChildPresenters.Where(child => child.ShouldStoreState).Select(child =>
                    Aggregator.TranslatePresenterId(child.Id))
                .LegacyToHashSet();

            var presenterContext = GetPresenterContext();

            // In normal runs a child's failure is swallowed so that its siblings can still be
            // restored. When the aggregator asks for restore crashes to be logged, the exception
            // is rethrown into the silent handler, which reports it but still does not stop the
            // loop.
            void RunSafely(Action action, string message)
            {
                Safe.Action(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception)
                    {
                        // This silent handling is neccessary to allow the state of other presenters to be restored in recovery mode
                        if (Aggregator.ShouldLogRestoreStateCrashes)
                            throw;
                    }
                }).ExecuteWithSilentErrorHandling(message, ExceptionType.FrameworkExceptions, presenterContext, null);
            }

            foreach (var childPresenterState in state.ChildPresentersState)
            {
                var childState = childPresenterState;
                RunSafely(() =>
                {
                    // The saved id goes through TranslatePresenterId before lookup, and a missing
                    // child may be recreated here.
                    var childPresenter = GetChildPresenter(Aggregator.TranslatePresenterId(childState.PresenterId));
                    if (childPresenter != null)
                    {
                        restoredChildPresenters.Add(Pair.Create(childState, childPresenter));
                    }
                    else
                    {
                        // When no presenter can be obtained for a saved state, that id is dropped
                        // from the close set.
                        unrestoredPresenters.Remove(childState.PresenterId);
                    }
                }, 
                $"The child presenter {childPresenterState.GetType().FullName} can't be restored");
            }

            // Refresh and restore editors before the root module container because of the refresh priority
            foreach (var pair in restoredChildPresenters.OrderBy(p => p.Second.RefreshPriority))
            {
                var childState = pair.First;
                var childPresenter = pair.Second;

                unrestoredPresenters.Remove(childPresenter.Id);
                var restoreResult = childPresenter.RestoreState(childState);
                // The last child in priority order that returns a focus target wins.
                if (restoreResult != null)
                    editorPresenterThatShouldBeFocused = restoreResult;
            }

            // Close all unrestored presenters
            foreach (string unrestoredPresenter in unrestoredPresenters.Where(presenterId => !presenterId.StartsWith("TestMethodDiagramEditor")))
                RunSafely(() => CloseChildPresenter(unrestoredPresenter), $"Can't close unrestored presenter {unrestoredPresenter}");

            return editorPresenterThatShouldBeFocused;
        }

        /// <summary>
        /// Restores the entire state. This may require restoring the user interface to a state where the user does
        /// not want to proceed. In this case, the user interface can be somewhat incomplete (meaning it can have
        /// fewer tabs or windows that it ideally should) and calls made to RestoreState on existing presenters will
        /// have to be ignored, as the operation fails.
        /// Returns the editor presenter that should be focused, if one of the editors was the one that was focused 
        /// when this presenter was persisted.
        /// </summary>
        [DebuggerNonUserCode]
        protected virtual AbstractPresenter RestoreState(IPresenterState state)
        {
            return RestoreChildrenState(state);
        }

        #endregion

        #region CommandTarget

        public virtual ICommandTarget CommandTarget
        {
            get { return null; }
        }

        public event Action CommandTargetChanged;

        /// <summary>
        /// Executes 'action', without triggering any calls to OnCommandTargetChanged.
        /// </summary>
        [DebuggerNonUserCode]
        protected virtual void DoIgnoringEvents(Action action)
        {
            // Subscribers are swapped for a no-op for the duration of the action and restored in
            // finally. A handler subscribed inside the action is discarded on restore.
            Action before = CommandTargetChanged;
            CommandTargetChanged = DoNothing;
            try
            {
                action();
            }
            finally
            {
                CommandTargetChanged = before;
            }
        }

        protected virtual void OnCommandTargetChanged()
        {
            if (CommandTargetChanged != null)
                CommandTargetChanged();
        }

        #endregion CommandTarget

        #region Contextmenu

        public virtual InteractionType ContextMenuInteractionType
        {
            get { return InteractionType.None; }
        }

        public virtual InteractionType ShortcutKeysInteractionType
        {
            get { return ContextMenuInteractionType; }
        }

        protected virtual bool AllowsEditMenuInteractions => MergeContext.IsNone();

        private IEnumerable<InteractionItem> OnContextMenuOpening()
        {
            TopLevelPresenter.GetGeneralLogger()
                .LogOperation("ContextMenu", extraLogInfo: new Dictionary<string, object>
                {
                    {"InteractionType", ContextMenuInteractionType},
                    {"CommandTarget", CommandTarget}
                });

            return SafeExecute<IEnumerable<InteractionItem>>(ExceptionType.FrameworkExceptions, _ => Enumerable.Empty<InteractionItem>(),
                () => GetContextMenuItems().InOrder(), GetPresenterContext());
        }

        private bool isContextMenuOpen;

        private void OnContextMenuOpened()
        {
            isContextMenuOpen = true;
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ContextMenuOpenedOrClosed);
        }

        private void OnContextMenuClosed()
        {
            // The flag makes closing idempotent. The selection-change hook and the view event can
            // both call this, and only the first call after an open notifies the aggregator.
            var contextWasOpen = isContextMenuOpen;
            if (!contextWasOpen)
                return;

            isContextMenuOpen = false;
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ContextMenuOpenedOrClosed);
        }

        public virtual IEnumerable<InteractionItem> GetContextMenuItems() =>
            ContextMenuInteractionType == InteractionType.None ? 
            Enumerable.Empty<InteractionItem>() :
            ((IPresenter)this).ApplicableInteractions(CommandTarget, ContextMenuInteractionType).Where(i => i.IsVisible);

        #endregion Contextmenu

        #region Key pressing

        public bool OnKeyPressed(ShortcutKey key)
        {
            // Any framework exception while handling a key is reported, and the key counts as
            // unhandled.
            return SafeExecute(ExceptionType.FrameworkExceptions, ex => false, () => InnerOnKeyPressed(key, true), OnPresenterContextRequested());
        }

        internal virtual bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            return InnerOnKeyPressed(key, checkParent, null);
        }

        internal virtual bool InnerOnKeyPressed(ShortcutKey key, bool checkParent, ICommandTarget overrideCommandTarget)
        {
            try
            {
                var mappings = ShortcutKeysMappings.Current;
                // The documentation shortcut is tried only on the first, non-bubbled call, and
                // only when a help topic or URL is actually shown.
                if (checkParent)
                {
                    if (key.IsOneOf(mappings.OpenDocumentationShortcutKey, mappings.OpenDocumentationAlternativeShortcutKey) &&
                        ShowHelpTopicOrUrl(TopLevelPresenter, HelpUrl, HelpId, key.GetDescription()))
                        return true;
                }
                // Returning true here consumes the key, so parents do not see it either.
                if (Aggregator?.KeyboardInteractionsDisabled == true)
                    return true;
                var interactionTypes = this.ShortcutKeysInteractionType.Split();
                // Edit-menu shortcuts are added only outside merges and when the top-level
                // presenter is not fixed.
                if (AllowsEditMenuInteractions && TopLevelPresenter?.IsFixed == false)
                    interactionTypes = interactionTypes.Concat(new[] { InteractionType.EditMenu });
                if (ShortcutDispatcher.Dispatch(key, interactionTypes, (type, shortcutKey) => GetApplicationInteractions(overrideCommandTarget ?? CommandTarget, type, shortcutKey)))
                    return true;
                
                // Unhandled keys bubble up until a modal presenter is reached. The parent uses its
                // own command target, not overrideCommandTarget.
                if (ParentPresenter != null && !IsModal && checkParent)
                    return ParentPresenter.InnerOnKeyPressed(key, true);

                return false;
            }
            catch
            {
                // The key is logged and the exception is rethrown, so OnKeyPressed's handler still
                // sees it.
                TopLevelPresenter.GetGeneralLogger().LogOperation("UnhandledInteractionKey", key.GetDescription());
                throw;
            }
        }

        protected virtual IEnumerable<InteractionItem> GetApplicationInteractions(ICommandTarget commandTarget, InteractionType interactionType, ShortcutKey key)
        {
            return ((IPresenter)this).ApplicableInteractions(commandTarget, interactionType, key);
        }

        #endregion

        #region Top-level

        private ITopLevelPresenter topLevelPresenter;

        /// <summary>
        /// Returns the overall presenter that coordinates the whole user interface, or null if it is not available.
        /// </summary>
        public IAggregatorPresenter Aggregator
        {
            [DebuggerNonUserCode]
            get	{ return TopLevelPresenter as IAggregatorPresenter; }
        }

        /// <summary>
        /// Returns the overall presenter that coordinates the whole user interface, or null if it is not available.
        /// </summary>
        [DebuggerNonUserCode]
        IBaseAggregatorPresenter IPresenter.Aggregator
        {
            get {	return Aggregator;	}
        }

        /// <summary>
        /// Returns the overall presenter that holds the window, or null if it is not available.
        /// </summary>
        [DebuggerNonUserCode]
        public ITopLevelPresenter TopLevelPresenter
        {
            get
            {
                // A resolved top-level presenter is cached. For an aggregator window the selected
                // top-level presenter is returned without caching, because the selection can
                // change. A null result is also not cached and is looked up again on each call.
                if (topLevelPresenter == null)
                {
                    topLevelPresenter = this as ITopLevelPresenter;
                    if (topLevelPresenter == null)
                    {
                        if (parentPresenter != null)
                            topLevelPresenter = parentPresenter.TopLevelPresenter;
                        else if (this is IAggregatorWindow aggregatorWindow)
                            return aggregatorWindow.SelectedTopLevelPresenter;
                        else
                            return null;
                    }
                }
                return topLevelPresenter;
            }
        }

        /// <summary>
        /// Returns the overall presenter that holds the window, or null if it is not available.
        /// </summary>
        [DebuggerNonUserCode]
        IBaseTopLevelPresenter IPresenter.TopLevelPresenter
        {
            get {	return TopLevelPresenter;	}
        }

        protected void SetTopLevelPresenter(ITopLevelPresenter topLevelPresenter)
        {
            this.topLevelPresenter = topLevelPresenter; ;
        }

        #endregion Top-level

        #region Ancestors

        /// <summary>
        /// The search starts with this presenter itself and returns the nearest match up the parent
        /// chain, or null.
        /// </summary>
        public AncestorType GetAncestor<AncestorType>() where AncestorType : class, IPresenter
        {
            AbstractPresenter p = this;

            while (p != null)
            {
                AncestorType result = p as AncestorType;
                if (result != null)
                    return result;

                p = p.ParentPresenter;
            }

            return null;
        }

        #endregion Ancestors

        #region Support for modal presenters.

        protected virtual bool IsModal
        {
            get { return false; }
        }

        #endregion Modal dialog.

        #region Others

        protected static void DoNothing()            {            }

        #endregion

        #region Help
        public virtual int HelpId => 0;
        public virtual string HelpUrl => null;

        #endregion Help

        #region IInteractionItemProvider methods
        public virtual IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType)
        {
            return Enumerable.Empty<InteractionItem>();
        }
        #endregion

        #region Misc
        [DebuggerNonUserCode]
        public virtual PresenterContext GetPresenterContext()
        {
            var topLevelPresenter = TopLevelPresenter;
            if (topLevelPresenter != null)
                return new PresenterContext(topLevelPresenter, topLevelPresenter);
            return null;
        } 
        #endregion

        public override string ToString()
        {
            return Id;
        }

        #region IDisposable Members

        /// <summary>
        /// Gets rid of all resources associated with the presenter.
        /// Also unregisters presenter from event handlers.
        /// </summary>
        public virtual void Dispose()
        {
            this.View.Activated -= CallActivatedAction;
            this.View.KeyPressed -= OnKeyPressed;
            this.View.ShouldBeHandledByNativeMenu -= ViewShouldBeHandledByNativeMenu;
            this.View.ContextMenuOpening -= OnContextMenuOpening;
            this.View.ContextMenuOpened -= OnContextMenuOpened;
            this.View.ContextMenuClosed -= OnContextMenuClosed;
            this.View.DragStartRequested -= OnDragStartRequested;
            this.View.DragDropRequested -= OnDragDropRequested;
            this.View.PresenterContextRequested -= OnPresenterContextRequested;
            this.View.ViewStateChanged -= UpdateEnabledMenuItems;

            if(this is AbstractEditorWithSelectionPresenter editorPresenter)
                editorPresenter.SelectionChangedByUser -= OnContextMenuClosed;

            // Iterates over a copy, because each child's Dispose removes it from this dictionary.
            // Children are disposed before this view, and this presenter leaves its parent last.
            foreach (var childPresenter in ChildPresenters.ToArray())
                childPresenter.Dispose();

            DisposeView();
            
    

            // Unregister presenter from parent presenter
            parentPresenter?.childPresenters.Remove(id);
        }

        protected virtual void DisposeView()
        {
            if (!view.IsDisposed)
                view.Dispose();
        }

        #endregion

        #region View

        private void CallActivatedAction()
        {
            OnActivated(true);
        }

        protected virtual void OnActivated(bool byUser)
        {
            if (Activated != null)
                Activated(byUser);
        }

        public virtual void Activate()
        {
            if (!view.IsDisposed)
            {
                ActivateView();

                OnActivated(false);
            }
        }

        protected virtual void ActivateView()
        {
            // Detaching first stops the programmatic activation from raising Activated with byUser
            // true. Activate then raises it once with false.
            view.Activated -= CallActivatedAction;
            try
            {
                view.Activate();
            }
            finally
            {
                view.Activated += CallActivatedAction;
            }
        }
        #endregion

        #region ServiceStudio.Commands.ICommandTarget Members

        public virtual ESpace OwnerESpace => Aggregator.OwnerESpace;

        public virtual bool CanDisplayProperties => true;

        #endregion

        #region ITransaction Members

        public virtual object TransactionId => Id;

        public virtual object ParentTransactionId
        {
            get
            {
                // Gives "instanceId:key" for a flow, or "instanceId:" for any other ESpace. With
                // no owner ESpace the result is ":".
                return $"{OwnerESpace?.InstanceId}:{(OwnerESpace as object as AbstractFlow)?.Key}";
            }
        }

        /// <summary>
        /// This is called for any object creation in the presenter, not for inserting children indiscriminately.
        /// </summary>
        public virtual void OnAfterNewObjectChild(CommandResult cmdResult)
        {
           
        }
        #endregion

        /// <summary>
        /// Presenter ignores state element when collecting state from model.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        protected static bool ShouldPresenterStoreState(AbstractPresenter presenter)
        {
            return presenter.ShouldStoreState;
        }
        /// <summary>
        /// To be used for trigger event (send telemetry on demand)
        /// </summary>
        public virtual string LocationNameForTelemetry => GetType().Name;

        private bool ViewShouldBeHandledByNativeMenu(ShortcutKey key)
        {
            return ((ITopLevelPresenter)Aggregator).ShouldBeHandledByNativeMenu(key);
        }
    }
}
