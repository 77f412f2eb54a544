/*
 * Guided tour event extended with the presenter context and command result that came with it.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.Commands;
using ServiceStudio.Presenter;

namespace ServiceStudio.GuidedTourFramework.Model
{
    public interface IGuidedTourModelEvent : IGuidedTourEvent
    {
        PresenterContext PresenterContext { get; }
        CommandResult CommandResult { get; }
    }
}
