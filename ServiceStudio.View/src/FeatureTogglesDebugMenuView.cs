/*
 * Delegate returning the feature key/value pairs the debug menu starts with.
 */
namespace ServiceStudio.View {
	public delegate FeatureKeyValuePair[] FeatureTogglesDebugMenuViewGetInitialFeatureKeyValuePairsEventHandler();
}
