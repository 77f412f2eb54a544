/*
 * Defines the model event that guided tours receive after a command completes, holding the
 * presenter context the command ran in and its result; ModelEventTracker fills the settable class.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.Commands;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.GuidedTourFramework.Model
{
    public interface IGuidedTourModelEvent : IGuidedTourEvent
    {
        PresenterContext PresenterContext { get; }
        CommandResult CommandResult { get; }
    }
}

namespace ServiceStudio.GuidedTourFramework.Events
{
    public class GuidedTourModelEvent : IGuidedTourModelEvent
    {
        public PresenterContext PresenterContext { get; set; }
        
        public CommandResult CommandResult { get; set; }
    }
}
