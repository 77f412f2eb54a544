using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using ServiceStudio.Common.Observability;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Contract shared by top-level windows: context, publishing and custom telemetry.
    /// </summary>
    public interface ITopLevelPresenter : IContext, IBaseTopLevelPresenterWithPublishSupport, ICustomTelemetryProvider
    {
        ITopLevelView View { get; }

        /// <summary>
        /// The views of this presenter that can be captured as images for a feedback report: its
        /// own view when that one can be exported to an image.
        /// </summary>
        IEnumerable<IExportableToImageView> ScreenshotableContainers => View is IExportableToImageView exportable ? new[] { exportable } : Array.Empty<IExportableToImageView>();

        bool IsFixed { get; }

        /// <summary>
        /// Suppresses server notices until ResetServerSilentMode is called.
        /// </summary>
        bool ServerSilentMode { get; set; }

        ServerCommunicationsProvider ServerCommunicationsProvider { get; }

        ILoginService LoginService { get; }

        IGuidedAssistanceProvider GuidedAssistanceProvider { get; }

        IApplicationInformationService ApplicationInformationService { get; }

        void Activate();

        /// <summary>
        /// forceExecute defaults to false. executeSynchronously chooses whether the call blocks.
        /// </summary>
        bool HandleCommandLineRequest(string[] args, bool executeSynchronously, bool forceExecute = false);

        /// <summary>
        /// By default only directly owned views are returned; pass true to include all descendants.
        /// </summary>
        IEnumerable<IView> GetAllOwnedViews(bool includeAllDescendants = false);

        /// <summary>
        /// Runs the action in this presenter's context, optionally deferring it until the top level
        /// is idle.
        /// </summary>
        void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle);
        /// <summary>
        /// Task-returning form, so callers can await completion.
        /// </summary>
        Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle);

        bool ShouldBeHandledByNativeMenu(ShortcutKey shortcutKey);

        /// <summary>
        /// Keyboard interaction stays disabled only while the action runs.
        /// </summary>
        void DisableKeyboardInteractionsIn(Action action);

        /// <summary>
        /// Global refreshes are delayed only for the duration of the action.
        /// </summary>
        void DelayGlobalRefreshesIn(Action action);

        /// <summary>
        /// Runs showDialog while a file dialog counts as open and returns its result. Type is a
        /// generic parameter, not System.Type.
        /// </summary>
        Type WithFileDialogOpen<Type>(Func<Type> showDialog);

        /// <summary>
        /// Internal members are callable only within the defining assembly.
        /// </summary>
        internal void RefreshInternalState();

        internal bool CanHandleObjectKey(ObjectKey objectKey);

        IAggregatorWindow GetOwnerAggregatorWindow();

        void RefreshMainToolBar();

        void ResetServerSilentMode();

        /// <summary>
        /// Takes back the busy cursor that the view shows during slow operations, before a message
        /// asks for the user's attention; views that show no busy cursor have nothing to reset.
        /// </summary>
        void ResetBusyCursor()
        {
        }

        (IDialogPresenter dialogPresenter, IDialogView dialogView, ViewInterfaceType viewInterface) CreateDialog<ViewInterfaceType>(string presenterId, string windowTitle) where ViewInterfaceType : IWebView;
        /// <summary>
        /// Same tuple as CreateDialog, produced asynchronously.
        /// </summary>
        Task<(IDialogPresenter dialogPresenter, IDialogView dialogView, ViewInterfaceType viewInterface)> CreateDialogAsync<ViewInterfaceType>(string presenterId, string windowTitle) where ViewInterfaceType : IWebView;
        /// <summary>
        /// Always returns a guided-tour view; isModal controls modality.
        /// </summary>
        internal (IGuidedTourDialogPresenter dialogPresenter, IDialogView dialogView, IGuidedTourView guidedTourView) CreateGuidedTourDialog2(string presenterId, string windowTitle, bool isModal);
        /// <summary>
        /// Wraps an existing view host instead of creating a web view.
        /// </summary>
        IDialogPresenter CreateDialog(ViewHost view, string id, string windowTitle);

        /// <summary>
        /// Marks the very slow operation this top level is running; nested operations stack, and
        /// UnsetSlowOperation removes the latest one.
        /// </summary>
        void SetSlowOperation(VerySlowOperation operation) => TopLevelSlowOperations.Push(this, operation);

        void UnsetSlowOperation() => TopLevelSlowOperations.Pop(this);

        /// <summary>
        /// The innermost very slow operation running on this top level, or null.
        /// </summary>
        VerySlowOperation CurrentSlowOperation => TopLevelSlowOperations.Peek(this);

        /// <summary>
        /// Runs the operation under this top level's progress dialog, which nested bundling
        /// operations share; true when it ran to the end.
        /// </summary>
        bool DoOperationWithSharedProgressIndicator(VerySlowOperation operation, global::ServiceStudio.Common.ExecutionBehavior behavior) =>
            global::ServiceStudio.Presenter.Progress.AbstractProgressProvider.Instance.ShowProgressDialog(this, operation, behavior);

        /// <summary>
        /// As DoOperationWithSharedProgressIndicator, for an operation the user can cancel from the
        /// dialog; false when it was cancelled.
        /// </summary>
        bool DoCancellableOperationWithSharedProgressIndicator(VerySlowOperation operation, global::ServiceStudio.Common.ExecutionBehavior behavior) =>
            global::ServiceStudio.Presenter.Progress.AbstractProgressProvider.Instance.ShowProgressDialog(this, operation, behavior);
    }

    /// <summary>
    /// The very slow operations each top level is running, innermost last.
    /// </summary>
    internal static class TopLevelSlowOperations
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ITopLevelPresenter, Stack<VerySlowOperation>> Operations = new();

        internal static void Push(ITopLevelPresenter presenter, VerySlowOperation operation)
        {
            var stack = Operations.GetOrCreateValue(presenter);
            lock (stack)
            {
                stack.Push(operation);
            }
        }

        internal static void Pop(ITopLevelPresenter presenter)
        {
            if (!Operations.TryGetValue(presenter, out var stack)) return;
            lock (stack)
            {
                if (stack.Count > 0) stack.Pop();
            }
        }

        internal static VerySlowOperation Peek(ITopLevelPresenter presenter)
        {
            if (!Operations.TryGetValue(presenter, out var stack)) return null;
            lock (stack)
            {
                return stack.Count > 0 ? stack.Peek() : null;
            }
        }
    }
}
