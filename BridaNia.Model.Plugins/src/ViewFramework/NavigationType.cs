/*
 * Normal navigation, or a step back or forward through history.
 */
namespace BridaNia.Model.Plugins.ViewFramework
{
    public enum NavigationType
    {
        Normal,
        HistoryBack,
        HistoryForward
    }
}
