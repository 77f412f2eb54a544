/*
 * Declares the presenter that aggregates the others, the one IPresenter.Aggregator returns. It
 * joins the drop-target, command-target, plugin-context and top-level presenter roles. It also
 * tracks the active and selected editors and the active and opened e-spaces, and raises
 * ESpaceLoaded.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter {

    public interface IBaseAggregatorPresenter : IDropTarget, PluginAPI.Model.IContext, IPresenter, IBasePresenter, IBaseTopLevelPresenter, ICommandTarget, ICustomTelemetryProvider
    {
        IEditorPresenter ActiveEditor { get; }

        IEditorPresenter SelectedEditor { get; }

        string DeveloperId { get; }

        ESpace ActiveESpace { get; }

        IEnumerable<ESpace> OpenedESpaces { get; }

        event Action<ESpace> ESpaceLoaded;

        void ReplaceText(AbstractObject obj, string textToFind, string textToReplace);

        /// <summary>
        /// Draws the user's attention to obj (e.g. a newly created element).
        /// </summary>
        void StartStarsAnimation(AbstractObject obj);

        /// <summary>
        /// This method pairs with RestorePresenterState: the state it returns can be handed back to
        /// restore the presenter tree recorded in ChildPresentersState.
        /// </summary>
        IPresenterState GetPresenterState();
        void RestorePresenterState(IPresenterState state);
        void SetProblemInScaffolding(string scaffoldingErrorMessage);
        void ShowVerifyMessages();
    }
}
