/*
 * State of one guided tour run. The tour, its type and its start time are read-only, while the
 * dialog presenter, view, parent presenter, actions and validations managers, running flag and
 * current step can be set.
 */
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using System;

namespace ServiceStudio.GuidedTourFramework.Model
{
    public interface IGuidedTourSession
    {
        IGuidedTourDialogPresenter GuidedTourDialogPresenter { get; set; }
        IGuidedTourView GuidedTourView { get; set; }
        IGuidedTour GuidedTour { get; }
        ITopLevelPresenter ParentPresenter { get; set; }
        IGuidedTourActionsManager ActionsManager { get; set; }
        IGuidedTourValidationsManager ValidationsManager { get; set; }
        bool IsRunning { get; set; }
        IGuidedTourStep CurrentStep { get; set; }
        DateTime StartTime { get; }
        GuidedTourType GuidedTourType { get; }
        /// <summary>
        /// Handlers receive the session itself as the argument.
        /// </summary>
        event Action<IGuidedTourSession> OnCurrentStepEndingValidationSuccessful;

        /// <summary>
        /// Dispose is declared directly rather than through IDisposable, so a using statement
        /// cannot release a session.
        /// </summary>
        void Dispose();
    }
}
