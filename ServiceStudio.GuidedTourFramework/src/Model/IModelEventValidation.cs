/*
 * Contract for a validation that is notified of guided tour model events.
 */
namespace ServiceStudio.GuidedTourFramework.Model
{
    internal interface IModelEventValidation
    {
        void OnModelEventReceived(IGuidedTourModelEvent modelEvent);
    }
}
