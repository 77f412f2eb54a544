/*
 * Lets an upgrader be switched off by a boolean feature flag, looked up through a fixed map from
 * upgrader key to feature key.
 */
using System.Collections.Generic;

using ServiceStudio.Common.FeatureManagement;

namespace BridaNia.ServiceStudio.FeatureManagement
{
	public static class FlexibleUpgraders
	{
		public static bool IsDisabled(string upgraderFeatureKey)
		{
            bool isDisabled = false;
            
            // Keys not in the map are never disabled.
            if(upgradeMap.TryGetValue(upgraderFeatureKey, out var featureKeyToEvaluate))
            {
                isDisabled = !FeaturesProvider.GetValue<bool>(featureKeyToEvaluate);
            }
            return isDisabled;

		}

        private static Dictionary<string, string> upgradeMap = new Dictionary<string, string>()
        {
            {"TypeComparerCaseForIntegerAndLongIdentifiers", "1e15d9dd-cca4-56f3-b8e1-3731372b0120"}
        };
    }
}
