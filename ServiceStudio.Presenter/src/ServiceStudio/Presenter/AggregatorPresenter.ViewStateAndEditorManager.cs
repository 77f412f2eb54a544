/*
 * Implements the aggregator's interface members mostly by forwarding to collaborators:
 * childPresenterManager for tree selection and guarded find commands, eSpaceInstanceContext and
 * eSpaceCloner for module state and saving, bottomPanePresenter for message panes, and
 * ViewImplementationProvider for dialog views. It also handles command-line requests, file-dialog
 * state and presenter state save and restore. The nested StandaloneEditorManager keeps two editor
 * lists, a busy counter updated with Interlocked, and a reentry flag. While that flag is set,
 * HandleCommandResult ignores results, and RunWithReentryGuard sets the flag for the duration of
 * an action.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.View;
#endregion

namespace ServiceStudio.Presenter {
  public partial class AggregatorPresenter: AbstractPresenter, IAggregatorDropTarget, IDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IBaseAggregatorPresenter, PluginAPI.Model.IContext, IPresenter, ITopLevelPresenter, IEditorPresenterHost, ITelemetryInteractionProvider {

    private static readonly Logger logger = new Logger(StringResources.LookupString(23382), Runtime.Instance, null, null);

    /// <summary>
    /// The find text goes in CommandCaption and the replacement in CommandName. The command runs
    /// through RunWithReentryGuard, which in StandaloneEditorManager makes HandleCommandResult
    /// return early while the action runs.
    /// </summary>
    void IBaseAggregatorPresenter.ReplaceText(AbstractObject obj, string textToFind, string textToReplace) {
      var findCommand = new FindCommandScope { Presenter = this, Target = obj, CommandCaption = textToFind, CommandName = textToReplace };
      childPresenterManager.RunWithReentryGuard(findCommand.ExecuteFindCommand);
    }
    void ITopLevelPresenter.RefreshInternalState() {
    }
    void ITopLevelPresenter.ResetServerSilentMode() {
      serverSilentModeOverride = null;
    }
    bool ITopLevelPresenter.ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey) {
      return topPanePresenter.ShouldBeHandledByNativeMenu(shortcutKey);
    }
    /// <summary>
    /// The view is refreshed first. The restore closure then runs through Runtime.SafeExecute with
    /// the presenter context instead of being called directly.
    /// </summary>
    void IBaseAggregatorPresenter.RestorePresenterState(IPresenterState state) {
      var restoreState = new RestoreStateClosure { Presenter = this, State3 = state };
      RefreshView();
      Runtime.SafeExecute(ExceptionType.RedirectOnRepeat, restoreState.RestoreState2, GetPresenterContext());
    }
    CommandResult IAggregatorPresenter.ExecuteESpaceCommand2(ESpace space) {
      return eSpaceInstanceContext.ResolveOpenESpaceResult(space);
    }
    /// <summary>
    /// Shares SaveESpace with TrySaveESpaceCopy. Here the hidden flag is always false and the
    /// produced bytes are handed back to the caller.
    /// </summary>
    bool IAggregatorPresenter.TryExportESpace(ESpace space, string query, out byte[] excel) {
      return eSpaceCloner.SaveESpace(space, query, false, out excel);
    }

    bool IAggregatorPresenter.TrySaveESpaceCopy(ESpace space, string query, bool hiddenFlag) {
      byte[] excel;
      // The bytes SaveESpace produces are discarded; only the success flag is returned.
      return eSpaceCloner.SaveESpace(space, query, hiddenFlag, out excel);
    }
    void IAggregatorPresenter.SelectESpaceTreePresenter(string treeId) {
      childPresenterManager.SetSelectedTreeId(treeId);
    }
    void IAggregatorPresenter.HandleChildEditorActivation(IEditorPresenter editor, bool byUser) {
      SetEditedPresenter(editor);
    }
    void IAggregatorPresenter.OverrideTitle(string title) {
      refreshController.SetPendingCaption(title);
    }

    /// <summary>
    /// When a command is running for ownerAggregator, this only checks that the command has not yet
    /// recorded undo operations. The action then runs immediately on the calling thread.
    /// </summary>
    void IAggregatorPresenter.SetOwnerAggregatorIn(IAggregatorPresenter ownerAggregator, Action action) {
      if(Command.IsInsideCommand(ownerAggregator)) {
        DebugExtensions.MustBeFalse(UndoManager.HasCurrentCommandPerformedOperations(ownerAggregator));
      }

      action();
    }

    void IBaseAggregatorPresenter.SetProblemInScaffolding(string scaffoldingErrorMessage) {

    }

    void IAggregatorPresenter.SetStatusMessage(string message) {

    }


    bool IBaseTopLevelPresenter.ShowLoginDialog() {
      // Casts LoginService to the identity login interface and opens the dialog with this
      // presenter as owner, null options and the default icon.
      return ((IIdentityLoginService)LoginService).ShowLoginDialog(this, null, null, null, default(Model.Icon));
    }

    void IBaseTopLevelPresenter.ShowIdentityError(IdentityServiceException e) {
      // The exception is reported to telemetry before the error message is shown.
      IdentityServiceTelemetry.ReportIdentityServiceException(e);
      LoginService.ShowIdentityServiceErrorMessage(this, e);
    }

    void IBaseAggregatorPresenter.ShowVerifyMessages() {
      bottomPanePresenter.SelectPane(bottomPanePresenter.VerifyMessagesPanePresenter.View);
    }

    void IAggregatorPresenter.SkipRestoreSavedStateIn(Action action) {
      eSpaceLoader.InvokeWrapped(action);
    }

    void IBaseAggregatorPresenter.StartStarsAnimation(AbstractObject obj) {
      var starsAnimation = new StarsAnimationClosure { Object = obj, Presenter = this };
      // Adding the stars target runs with silent error handling, so a failure is handled by the
      // runtime and not thrown to this caller.
      Safe.Action(starsAnimation.AddStarsTargetIfOwned).ExecuteWithSilentErrorHandling(StringResources.LookupString(23349), ExceptionType.RedirectOnRepeat, null, null);
    }
    string IAggregatorPresenter.TranslatePresenterId(string id) {
      return eSpaceInstanceContext.ApplyInstanceIdToIdentifier(id);
    }

    AbstractObject IAggregatorPresenter.TrySelectObjectInEditionInESpaceTree(bool activateAndBlink) {
      return childPresenterManager.GetAndSelectCurrentObject(activateAndBlink);
    }

    bool IAggregatorPresenter.TrySetPresenterState(IPresenterState state) {
      return eSpaceInstanceContext.TryRestoreState(state);
    }

    void IAggregatorPresenter.Undo(int count, bool clearRedoStack) {
      undoRedoHandler.TryUndo(count, clearRedoStack);
    }
    IToolsPresenter IAggregatorPresenter.ToolsPresenter {
      get {
        return toolsPresenter;
      }
    }

    IAggregatorView IAggregatorPresenter.View {
      get {
        return View;
      }
    }

    bool IAggregatorPresenter.ShouldLogRestoreStateCrashes {
      get {
        // Restore-state crashes are logged only while eSpaceInstanceContext reports it is
        // restoring.
        return eSpaceInstanceContext.IsRestoring;
      }
    }
    #region Show dialogs methods

    public T WithFileDialogOpen<T>(Func<T> showDialog) {
      // Calls must not nest: opening a second file dialog while one is open fails this check.
      DebugExtensions.MustBeFalse(fileDialogOpen);
      fileDialogOpen = true;

      try {
        // Listeners are notified after the flag is set, so they see fileDialogOpen as true.
        OnEnvironmentChanged2(EnvironmentChangeType.FileDialogOpenedOrClosed);
        return showDialog();
      } finally {
        // The flag is reset in finally, so a throwing or cancelled dialog still clears it and
        // sends a second notification.
        fileDialogOpen = false;
        OnEnvironmentChanged2(EnvironmentChangeType.FileDialogOpenedOrClosed);
      }
    }

    int IAggregatorPresenter.NewServerMessagesPane(ESpace space, string nodeId, int numberOfSteps) {
      var messagesPane = new MessagesPaneScope { Presenter = this };
      // A pane can be recycled only once: if the pane at the current id has recycling on, it is
      // switched off and reused. For example, with nextMessagesPaneId 3 and pane 3 recycling, the
      // call returns 3; a later call creates pane 4.
      if(serverMessagePanes.TryGetValue(this.nextMessagesPaneId, out var presenter) && presenter.UseMessageRecycling) {
        presenter.UseMessageRecycling = false;
        presenter.RecycleNumberOfSteps(numberOfSteps);
        return this.nextMessagesPaneId;
      }
      // New ids come from incrementing first, so each new pane gets the previous id plus one.
      this.nextMessagesPaneId++;
      messagesPane.Index = this.nextMessagesPaneId;
      messagesPane.MessagesPane = bottomPanePresenter.GetServerMessagesPanePresenter(space, messagesPane.Index, nodeId, numberOfSteps);
      // RemoveMessagesPane is hooked to Closed, so the pane can be removed from serverMessagePanes
      // when it closes.
      messagesPane.MessagesPane.Closed += messagesPane.RemoveMessagesPane;
      serverMessagePanes.Add(messagesPane.Index, messagesPane.MessagesPane);
      return messagesPane.Index;
    }

    IEnumerable<IView> ITopLevelPresenter.GetAllOwnedViews(bool includeAllDescendants) {
      // With includeAllDescendants the whole presenter subtree is walked; otherwise only direct
      // child presenters are used.
      IEnumerable<AbstractPresenter> descendants = includeAllDescendants
       ? PresenterExtensions.GetAllDescendants(this)
       : ChildPresenters;
      // Yields this aggregator's view first, then the top pane's view, then one view per selected
      // presenter.
      return ((IView)this.View).ToEnumerable().Concat(((ITopPaneViewModule)this.View.TopPaneView).View).Concat(descendants.Select(x => x.View));
    }

    public (IDialogPresenter, IDialogView, ViewInterfaceType) CreateDialog<ViewInterfaceType>(string id, string windowTitle) where ViewInterfaceType : IWebView {
      // The closure keeps the dialog presenter so ShowDialog can reach it when the web view raises
      // Activated. The presenter and both views are returned for the caller to fill.
      var dialogClosure = new DialogClosure<ViewInterfaceType> { Presenter = this };
      (IDialogWindowView, IDialogView, ViewInterfaceType) viewResult = ViewImplementationProvider.Instance.CreateDialogWindowView<ViewInterfaceType>(View, windowTitle, null);
      var dialogWindowView = viewResult.Item1;
      var dialogView = viewResult.Item2;
      ViewInterfaceType webView = viewResult.Item3;
      dialogClosure.DialogWindow = new StandaloneDialogPresenter(id, this, dialogWindowView);
      webView.Activated += dialogClosure.ShowDialog;
      return (dialogClosure.DialogWindow, dialogView, webView);
    }

    /// <summary>
    /// Same as CreateDialog, with the views created asynchronously.
    /// </summary>
    public async Task<(IDialogPresenter, IDialogView, ViewInterfaceType)> CreateDialogAsync<ViewInterfaceType>(string id, string windowTitle) where ViewInterfaceType : IWebView {
      var dialogClosure = new DialogClosure<ViewInterfaceType> { Presenter = this };
      (IDialogWindowView dialogWindowView, IDialogView dialogView, ViewInterfaceType webView) = await ViewImplementationProvider.Instance.CreateDialogWindowViewAsync<ViewInterfaceType>(View, windowTitle);
      // Same wiring as the synchronous version, done after the awaited view creation completes.
      dialogClosure.DialogWindow = new StandaloneDialogPresenter(id, this, dialogWindowView);
      webView.Activated += dialogClosure.ShowDialog;
      return (dialogClosure.DialogWindow, dialogView, webView);
    }

    (IGuidedTourDialogPresenter, IDialogView, IGuidedTourView) ITopLevelPresenter.CreateGuidedTourDialog2(string tourName, string windowTitle, bool closable) {
      (IGuidedTourDialogWindowView, IDialogView, IGuidedTourView) viewResult = ViewImplementationProvider.Instance.CreateGuidedTourDialogWindowView(View, windowTitle);
      // Unlike CreateDialog, no Activated handler is attached here; the tour presenter and views
      // are returned as created, with closable passed to the presenter.
      var dialogWindowView = viewResult.Item1;
      var dialogView = viewResult.Item2;
      var webView = viewResult.Item3;
      var presenter = new LegacyGuidedTourDialogPresenter(tourName, this, dialogWindowView, closable);
      return (presenter, dialogView, webView);
    }

    public IDialogPresenter CreateDialog(ViewHost view, string id, string windowTitle) {
      // Wraps an existing ViewHost. The id is passed both to view creation and to the dialog
      // presenter.
      var dialogWindowView = ViewImplementationProvider.Instance.CreateDialogWindowView(View, view, windowTitle, id);
      var presenter = new StandaloneDialogPresenter(id, this, dialogWindowView);

      return presenter;
    }
    #endregion
    void IAggregatorPresenter.DisplayMessageBanner(string message, MessageBannerType messageBannerType, string linkText, Action linkClicked, string messageSuffix, string buttonText, Action buttonClicked) { }
    bool ITopLevelPresenter.HandleCommandLineRequest(string[] args, bool executeSynchronously, bool forceExecution)
    {
      // A synchronous request always returns true, whatever the command-line result.
      if (executeSynchronously)
      {
        var commandLineResult = PresenterExtensions2.RunCommandLine(this, args, false);
        if (commandLineResult == CommandLineProcessor.Result.SUCCESSFUL)
        {
          return true;
        }
        else if (!hasClosed)
        {
          // After a failed run, an aggregator that is not already closing and has no root modules
          // left is closed, using a default token that cannot be cancelled.
          if (!closing && RootSpaces.IsEmpty())
          {
            TryCloseAggregator(false, default(System.Threading.CancellationToken));
          }
        }

        return true;
      }
      else if (forceExecution || OpenStandaloneEditorsAreEmpty())
      {
        View.RaiseCommandLineRequested(args);
        return true;
      }
      return false;
    }

    private bool OpenStandaloneEditorsAreEmpty() {
      return childPresenterManager.OpenStandaloneEditors.IsEmpty();
    }

    void ITopLevelPresenter.ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle) {
      View.ExecuteInContext(action, executeSynchronously, executeWhenTopLevelIsIdle);
    }

    Task ITopLevelPresenter.ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle) {
      return View.ExecuteInContext(action, executeWhenTopLevelIsIdle);
    }

    bool IEditorPresenterHost.CanCloseEditor(IEditorPresenter editor) {
      // Only standalone editors can be closed by this host; CloseEditor does nothing for any other
      // editor type.
      return editor is AbstractStandaloneEditorPresenter;
    }

    void IEditorPresenterHost.CloseEditor(IEditorPresenter editor) {
      (editor as AbstractStandaloneEditorPresenter)?.Close();
    }

    IEnumerable<TopMenu> ITelemetryInteractionProvider.GetTopMenus() {
      return TopPaneService.GetTopMenus(false, Runtime.Instance.DebugMode, Runtime.Instance.SupportMode);
    }

    IEnumerable<InteractionItem> ITelemetryInteractionProvider.GetInteractionItems(InteractionType type) {
      return GetTopPaneMenuItems(type);
    }

    public TelemetryParameters GetCustomTelemetry () {
      // Builds a new TelemetryParameters from the stored ones on each call.
      return new TelemetryParameters(this.telemetryParameters);
    }


    protected override bool InnerShouldStoreState {
      get { return true; }
    }

    protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor) {
      return new State(this, activeEditor);
    }

    [DebuggerNonUserCode]
    protected override AbstractPresenter RestoreState(IPresenterState state) {
      var restoreContext = new RestorePresenterStateContext { Presenter = this };
      restoreContext.State4 = (IAggregatorPresenterState)state;
      // The selected tree path is applied before the base restore runs.
      commandBarHost.SelectedPath = restoreContext.State4.SelectedTreeId;
      AbstractPresenter activeEditor = base.RestoreState(state);

      // The registered tree is looked up after the base restore. When none matches, node is null
      // and RegisterTree2 receives null for both tree and selection.
      IESpaceTreePresenter node = commandBarHost.SpaceTreePresenters.FirstOrDefault(restoreContext.IsRegisteredTreePresenter);
      RegisterTree2(node, node != null ? ((ITreeEditorPresenter<AbstractObject>)node).SelectedNodes : null);

      return activeEditor;
    }

    private IESpaceTreePresenter GetSelectedESpaceTree() {
      // Returns null when commandBarHost is null.
      return commandBarHost?.SpaceTreePresenter;
    }

    private bool IsBottomPaneOpen() {
      return bottomPanePresenter.IsOpen;
    }

    private LeftPaneState GetLeftPaneState() {
      return leftPanePresenter.LeftPaneVisibility;
    }

    private void ProcessPendingChanges() {
      // Tries to close the aggregator with a default token, which cannot be cancelled.
      TryCloseAggregator(false, default(System.Threading.CancellationToken));
    }

    private Pair<IDropTarget, DropTargetRelativeLocation> GetDropTarget(IDraggableObject draggedObject, object data) {
      // Always answers with this aggregator and the over-target location, whatever is dragged.
      return new Pair<IDropTarget, DropTargetRelativeLocation>(this, OverDropTargetRelativeLocation.Instance);
    }

    private void UpdateBottomPane() {
      this.View.UpdateBottomPaneVisibility();
    }

    private void ResetViewVisibility() {
      mainMenuManager.UpdateToolbar();
    }

    private void UpdateLeftPane(LeftPaneState state) {
      this.View.UpdateLeftPaneVisibility();
    }

    internal partial class StandaloneEditorManager : IPropertyEditPresenter {
      /// <summary>
      /// Back-reference used to reach the aggregator's change notifier, command bar host, view and
      /// closed state.
      /// </summary>
      private readonly AggregatorPresenter owner;
      private Guid commandRepeatId;
      /// <summary>
      /// Incremented and decremented with Interlocked; it holds the depth of RunWithBusyCounter
      /// calls currently running.
      /// </summary>
      private long activeOperationCount;
      /// <summary>
      /// While true, HandleCommandResult returns without processing. Only RunWithReentryGuard
      /// changes it.
      /// </summary>
      private bool isReentrantGuardSet;
      /// <summary>
      /// Exposed as OpenStandaloneEditors, which the aggregator checks before raising command-line
      /// requests.
      /// </summary>
      private readonly List<AbstractStandaloneEditorPresenter> modalEditors = new List<AbstractStandaloneEditorPresenter>();
      /// <summary>
      /// Exposed as ActiveStandaloneEditors and searched by FindEditorForProperty.
      /// </summary>
      private readonly List<AbstractStandaloneEditorPresenter> standaloneEditors = new List<AbstractStandaloneEditorPresenter>();
      /// <summary>
      /// Starts with a null target. A WeakReference does not keep its object alive.
      /// </summary>
      private WeakReference<AbstractObject> lastObjectRef = new WeakReference<AbstractObject>(null);

      /// <summary>
      /// Captures the object and property so Matches can serve as the FirstOrDefault predicate.
      /// </summary>
      private sealed class FindEditorClosure {
        public AbstractObject Object;
        public PropertyDescriptor Property;

        /// <summary>
        /// Matching is decided by IsPropertyInEdition for this object and property pair.
        /// </summary>
        internal bool Matches(AbstractStandaloneEditorPresenter editor) {
          return IsPropertyInEdition(editor, Object, Property);
        }
      }

      private sealed class ExecuteOnHostClosure {
        public Action Action;
        public StandaloneEditorManager Manager;

        /// <summary>
        /// Counted as a running operation, so tree refreshes asked for meanwhile are dropped.
        /// </summary>
        internal void Invoke() {
          Manager.RunWithBusyCounter(Action);
        }
      }

      /// <summary>
      /// Carries a command result into Runtime.SafeExecute and carries any exception back out.
      /// Exception stays null when ProcessCommandResult completes.
      /// </summary>
      private sealed class CommandResultClosure {
        public StandaloneEditorManager Manager;
        public CommandResult Result;
        public Exception Exception;

        /// <summary>
        /// Any exception is kept for the caller to rethrow; a module the result opens needs no
        /// further handling here.
        /// </summary>
        internal void Handle() {
          try {
            ESpace openedESpace = null;
            Manager.ProcessCommandResult(Result, ref openedESpace);
          } catch (Exception e) {
            Exception = e;
          }
        }
      }

      public StandaloneEditorManager(AggregatorPresenter owner) {
        this.owner = owner;
      }

      /// <summary>
      /// Returns the modalEditors list itself, not a snapshot, so callers see later additions and
      /// removals.
      /// </summary>
      public IEnumerable<AbstractStandaloneEditorPresenter> OpenStandaloneEditors {
        get {
          return modalEditors;
        }
      }

      public IEnumerable<AbstractStandaloneEditorPresenter> ActiveStandaloneEditors {
        get {
          return standaloneEditors;
        }
      }

      /// <summary>
      /// Returns the first standalone editor editing this object and property, or null when there
      /// is none.
      /// </summary>
      private AbstractStandaloneEditorPresenter FindEditorForProperty(AbstractObject obj, PropertyDescriptor property) {
        var filter = new FindEditorClosure { Object = obj, Property = property };
        return standaloneEditors.FirstOrDefault(filter.Matches);
      }

      public void RunWithBusyCounter(Action action) {
        // The decrement sits in finally, so a throwing action still lowers the count. Nested calls
        // stack: two nested calls give a count of 2 until the inner one returns.
        Interlocked.Increment(ref activeOperationCount);
        try {
          action();
        } finally {
          Interlocked.Decrement(ref activeOperationCount);
        }
      }

      void IPropertyEditPresenter.ExecuteDeferred(Action action) {
        RunWithBusyCounter(action);
      }

      public void RunWithReentryGuard(Action action) {
        // The previous value is saved and restored instead of being reset to false. In guard
        // inside guard, the inner exit leaves the flag true until the outer call ends.
        bool wasGuardSet = isReentrantGuardSet;
        isReentrantGuardSet = true;
        try {
          action();
        } finally {
          isReentrantGuardSet = wasGuardSet;
        }
      }

      public void ExecuteOnHost(Action action) {
        // The action does not run now. It is queued as a close action on the change notifier and,
        // when it runs, counts as a busy operation.
        var closure = new ExecuteOnHostClosure { Action = action, Manager = this };
        owner.changeNotifier.AddCloseAction(closure.Invoke);
      }

      public void SetSelectedTreeId(string treeId) {
        owner.commandBarHost.SelectedPath = treeId;
      }

      public void HandleCommandResult(CommandResult result) {
        var closure = new CommandResultClosure { Manager = this, Result = result };
        // Results arriving inside RunWithReentryGuard are dropped.
        if(isReentrantGuardSet) {
          return;
        }
        // Results arriving after the aggregator has closed or its view was disposed are also
        // dropped.
        if(owner.hasClosed || owner.View.IsDisposed) {
          return;
        }
        closure.Exception = null;
        // The closure catches the exception inside SafeExecute and stores it. It is rethrown here,
        // so the caller still receives it.
        Runtime.SafeExecute(ExceptionType.RedirectOnRepeat, closure.Handle, owner.GetPresenterContext());
        if(closure.Exception != null) {
          throw closure.Exception;
        }
      }
    }
  }
}
