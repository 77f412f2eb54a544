/*
 * Declares the contract for a feature toggle debug menu. An event supplies the initial feature
 * key-value pairs, and GetPendingUpdates returns an array of pairs.
 */
namespace ServiceStudio.View
{
    public interface IFeatureTogglesDebugMenuViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IFeatureTogglesDebugMenuView View { get; }

        event FeatureTogglesDebugMenuViewGetInitialFeatureKeyValuePairsEventHandler GetInitialFeatureKeyValuePairs;

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        FeatureKeyValuePair[] GetPendingUpdates();
    }
}
