/*
 * Names the states a list update can report, plus None.
 */
namespace ServiceStudio.Plugin.ScreenTemplates
{
    public enum UpdateListStatus
    {
        Checking,
        Updating,
        Updated,
        Refreshing,
        UpdateError,
        None
    }
}
