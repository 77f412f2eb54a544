/*
 * Declares the presenter of a module tab: it loads, clones, saves and closes ESpace models, and it
 * owns the panes around them (module trees, bottom pane, properties, editors and status bar). It
 * also supplies undo/redo, menu and shortcut items. The tab takes on drop-target, telemetry,
 * publishing, plugin-context and top-level presenter roles through its base interfaces. Two
 * members have default bodies, so an implementer may leave them out. Many members are internal, so
 * only code in this assembly can implement or call them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.SerializedRunner;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using BridaNia.Telemetry;


namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Some members are declared by more than one of these bases. Those members,
    /// ServerCommunicationsProvider and Undo, are declared again below with new. That way a call
    /// made through this interface binds to one member and is not ambiguous.
    /// </summary>
    public interface IAggregatorPresenter :  IAggregatorPresenterWithPublishSupport, ICustomTelemetryProvider, IBaseAggregatorPresenter, IDropTarget, ServiceStudio.PluginAPI.Model.IContext, ITopLevelPresenter
    {
        event Action ActiveESpaceChanged;

        /// <summary>
        /// The name of the file (in RuntimeImplementation.AutoSavePath) that holds the last automatic
        /// save of the module, which can be imported again after a crash; null when there is none.
        /// </summary>
        string GeneratedErrorImportFilePath() => null;
        /// <summary>
        /// Carries the kind of change as an EnvironmentChangeType, the same type the internal
        /// OnEnvironmentChanged and NotifyEnvironmentChanged take.
        /// </summary>
        event Action<EnvironmentChangeType> EnvironmentChanged;
        string AutoSaveFilename { get; }

        IBottomPanePresenter BottomPanePresenter { get; }
        IEnumerable<IESpaceTreePresenter> ESpaceTreePresenters { get; }
        IToolsPresenter ToolsPresenter { get; }
        bool ShouldLogRestoreStateCrashes { get; }
        IStatusBarPresenter StatusBarPresenter { get; }

        bool IgnoreCheckConflict { get; }
        bool IsClosed { get; }
        bool IsClosing { get; }
        bool IsFileDialogOpen { get; }
        bool KeyboardInteractionsDisabled { get; }
        bool IsReservedForESpace { get; }
        /// <summary>
        /// Of these flags, only HasMergeUndo, MergeShouldNotOverrideOnNext1CP and
        /// HasOpenedActiveESpace have setters, so outside code can change only these three.
        /// </summary>
        bool HasMergeUndo { get; set; }
        bool MergeShouldNotOverrideOnNext1CP { get; set; }
        bool HasOpenedActiveESpace { get; set; }

        /// <summary>
        /// Modal and modeless standalone editors are listed separately;
        /// DisplayModalStandaloneEditor and DisplayStandaloneEditor are the matching obsolete entry
        /// points.
        /// </summary>
        IEnumerable<AbstractStandaloneEditorPresenter> ModalStandaloneEditorPresenters { get; }
        IEnumerable<AbstractStandaloneEditorPresenter> ModelessStandaloneEditorsPresenters { get; }
        IMultipleEditorsPresenter MultipleEditorsPresenter { get; }
        IPropertiesPresenter PropertiesPresenter { get; }
        IRightPanePresenter RightPanePresenter { get; }

        /// <summary>
        /// global:: makes ITreeNavigator resolve in the global namespace, so a type of the same
        /// name in an imported ServiceStudio namespace cannot take its place;
        /// HighlightingCacheManager below is qualified the same way.
        /// </summary>
        internal global::ITreeNavigator ExecutionContextState { get; }
        InteractionType ShortcutKeysInteractionType { get; }
        internal ISearchService SearchService2 { get; }
        ICompoundDataTypeTreeService CompoundDataTypeTreeService { get; }
        ICrudWrappersService CrudWrappersService { get; }
        ISerializedRunner SerializedRunner { get; }
        IAggregatorView View { get; }

        /// <summary>
        /// The server connection of the module tab. It is declared here too because the tab is reached both as
        /// a top-level presenter and as a publishing base top-level presenter, and both name this property.
        /// </summary>
        new ServerCommunicationsProvider ServerCommunicationsProvider => ((ITopLevelPresenter)this).ServerCommunicationsProvider;
        bool AllowDrop(AbstractPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult);
        /// <summary>
        /// There are three overloads. The second one returns an ESpace and also hands out a clone
        /// through its out parameter. The third takes an optional key, which defaults to null.
        /// </summary>
        ESpace CloneESpace(ESpace origin, bool systemEspace);
        ESpace CloneESpace(ESpace origin, bool askForNewFileName, bool transformSystemESpaceIntoUserESpace, out ESpace clone);
        ESpace CloneESpace(ESpace origin, ObjectKey newKey = null);
        /// <summary>
        /// Close comes in a plain form and a form that takes a CancellationToken; both report their
        /// outcome as a bool, while ForceClose and ForceCloseESpaces return nothing.
        /// </summary>
        bool Close();
        bool Close(CancellationToken token);
        bool CloseESpace(ESpace eSpace);
        bool CloseAggregatorAndESpace();
        /// <summary>
        /// ObsoleteAttribute without its error flag only makes calls compile with a warning, so
        /// existing callers still build.
        /// </summary>
        [Obsolete("Do not use this method. Use editor.Display() instead.")]
        void DisplayStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor);
        /// <summary>
        /// isTrueModal defaults to false and behavior defaults to null. Default values declared on
        /// an interface apply only to calls made through this interface type.
        /// </summary>
        [Obsolete("Do not use this method. Use editor.DisplayModal() instead.")]
        bool DisplayModalStandaloneEditor(AbstractStandaloneEditorPresenter standaloneEditor, bool isTrueModal = false, ExecutionBehavior behavior = null);
        void SetParent(AggregatorWindowPresenter presenter);

        /// <summary>
        /// Every optional argument defaults to an empty string or a null action. A call that passes
        /// only the message and type therefore sends empty link, suffix and button texts and no
        /// callbacks.
        /// </summary>
        void DisplayMessageBanner(string message, MessageBannerType messageBannerType, string linkText = "", Action linkClicked = null, string messageSuffix = "", string buttonText = "", Action buttonClicked = null);
        /// <summary>
        /// The override value is passed together with the action to run. This interface has no
        /// setter or reset call for it, and SetOwnerAggregatorIn and SkipRestoreSavedStateIn have
        /// the same shape.
        /// </summary>
        void ExecuteWithESpaceInstanceIdOverride(Guid instanceId, Action action);
        void EnsureESpaceTreeTabIsSelected(AbstractObject obj);
        void ForceClose();
        void ForceCloseESpaces();
        InteractionType MainMenuInteractionTypes { get; }
        Guid GetModalStandaloneEditorCommandRepeatId();
        IESpaceTreePresenter GetSelectedESpaceTreePresenter();
        IEnumerable<InteractionItem> GetUndoRedoItems(InteractionItemOrder undoOrder, InteractionItemOrder redoOrder, InteractionType interactionType);
        /// <summary>
        /// The public overload takes the bytes first. The internal overload further down also takes
        /// a path, recoverMode and eSpaceToClose. In both, isIsolated defaults to null and
        /// isMergeContext to false.
        /// </summary>
        ESpace LoadESpace(byte[] bytes, string initialLastSavePath, Action onErrorFeedback, bool silentUpgrade, bool forceModified, ESpace localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated = null, bool isMergeContext = false);
        void OnAfterDragDrop(IPresenter targetPresenter, DragInfo dragInfo, DropResult dropResult);
        ESpace OpenDownloadedESpace(ESpace eSpace);
        ESpace OpenESpace(ESpace eSpace);
        void Redo(int count);

        void SelectESpaceTreePresenter(string tab);
        void HandleChildEditorActivation(IEditorPresenter editor, bool byUser);
        void OverrideTitle(string title);
        void SetOwnerAggregatorIn(IAggregatorPresenter ownerAggregator, Action action);
        void SetStatusMessage(string message);

        void SkipRestoreSavedStateIn(Action action);
        string TranslatePresenterId(string id);
        AbstractObject TrySelectObjectInEditionInESpaceTree(bool activateAndBlink);
        bool TrySetPresenterState(IPresenterState state);
        /// <summary>
        /// new hides an Undo inherited from a base interface, and clearRedoStack defaults to false.
        /// Redo, by contrast, takes only a count.
        /// </summary>
        new void Undo(int count, bool clearRedoStack = false);
        void EvaluateOperationContext();
        bool ShouldWrapUndoOperationInVerySlowOperation();
        void CallOpenEditorRequested(AbstractObject obj, PropertyDescriptor prop);
        void CallOpenEditorRequested(object customData);
        event EventHandler<OpenEditorRequestedEventArgs> OpenEditorRequested;
        bool TryOpenElement(ObjectKey elementKey);

        /// <summary>
        /// The interface is public, but these internal members can be called and implemented only
        /// inside this assembly.
        /// </summary>
        internal void OnEnvironmentChanged(EnvironmentChangeType changeType);
        internal void NotifyEnvironmentChanged(EnvironmentChangeType changeType);
        internal void RefreshAfterLoad();
        internal void OnSelectedTabChanged(string tab);
        internal void HandleCommandComplete(CommandResult result);
        internal void OnESpaceClosed(ESpace eSpace);
        internal void ResetSelection();
        internal void SetIsolationState(bool? isIsolated);
        internal void CompleteInitialization();
        internal ESpace LoadESpace(string path, string initialLastSavePath, byte[] bytes, bool recoverMode, bool silentUpgrade, ESpace eSpaceToClose, Action onErrorFeedback, bool forceModified, ESpace localESpaceToCheckIPP, bool readOnlyMode, bool? isIsolated = null, bool isMergeContext = false);
        /// <summary>
        /// Each item list comes back as InteractionItem values. GetInteractionItems3 takes an
        /// InteractionType, the same type as MainMenuInteractionTypes and
        /// ShortcutKeysInteractionType.
        /// </summary>
        internal IEnumerable<InteractionItem> GetInteractionItems3(InteractionType interactionType);
        internal IEnumerable<InteractionItem> GetMainMenuItems2();
        internal IEnumerable<InteractionItem> GetShortcutItems();
        internal IEnumerable<InteractionItem> GetContextMenuItems2();
        internal int SaveESpaceInBrowser(ESpace eSpace, string path, int operationId);

        internal global::HighlightingCacheManager ServerSessionState { get; }
        internal void RefreshAllPresenters2();
        /// <summary>
        /// Looks up a server messages pane by the operation id that NewServerMessagesPane returns.
        /// </summary>
        internal IServerMessagesPanePresenter GetServerMessagesPanePresenter(int serverOperationId);
        /// <summary>
        /// Opens the messages pane of a new server operation and returns its id.
        /// </summary>
        internal int NewServerMessagesPane(ESpace space, string nodeId, int numberOfSteps);

        internal PTAEntryPointsList EntryPointsList { get; }
        internal TestTenantsManager TenantsManager { get; }
        internal CommandResult ExecuteESpaceCommand2(ESpace eSpace);
        /// <summary>
        /// The export reports success as a bool and hands the produced bytes out through its out
        /// parameter. TrySaveESpaceCopy has a silent flag that defaults to false.
        /// </summary>
        internal bool TryExportESpace(ESpace eSpace, string path, out byte[] bytes);
        internal bool TrySaveESpaceCopy(ESpace eSpace, string path, bool silent = false);
        internal void ClearPendingState();
        internal void ReleaseResources();
    }

    /// <summary>
    /// Internal state contract that adds a selected tree id and a compound data type tree presenter
    /// id to the base IPresenterState, the type TrySetPresenterState accepts.
    /// </summary>
    internal interface IAggregatorPresenterState : IPresenterState
    {
        string SelectedTreeId { get; }
        string RegisteredCompoundDataTypeTreePresenterId { get; }
    }
}
