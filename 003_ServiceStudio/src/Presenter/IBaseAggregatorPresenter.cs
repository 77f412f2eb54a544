using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Root presenter that owns the editors of one module and gets commands, drops and telemetry.
    /// </summary>
    public interface IBaseAggregatorPresenter : IDropTarget, PluginAPI.Model.IContext, IPresenter, IBasePresenter, IBaseTopLevelPresenter, ICommandTarget, ICustomTelemetryProvider
    {
        /// <summary>
        /// ActiveEditor is the editor with focus, while SelectedEditor is the one currently chosen.
        /// </summary>
        IEditorPresenter ActiveEditor { get; }

        IEditorPresenter SelectedEditor { get; }

        string DeveloperId { get; }

        /// <summary>
        /// A state taken here can later be passed to RestorePresenterState to restore layout and
        /// focus.
        /// </summary>
        IPresenterState GetPresenterState();
        void RestorePresenterState(IPresenterState state);
        void SetProblemInScaffolding(string scaffoldingErrorMessage);
        void ShowVerifyMessages();
    }
}
