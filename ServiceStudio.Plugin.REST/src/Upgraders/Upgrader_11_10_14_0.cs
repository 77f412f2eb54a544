/*
 * Upgrades a custom action to model version 11.10.14.0. Actions that have a sample test value get
 * it replaced by the default value of SampleRequestProperty.
 */
using System;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST.Upgraders {
    class Upgrader_11_10_14_0 : AbstractUpgrader<Upgrader_11_10_14_0, ICustomAction> {

        /*======================================= ICustomObjectUpgrader ========================================*/

        public override Version Version => new Version(11, 10, 14, 0);

        /*======================================= AbstractUpgrader ========================================*/

        protected override void ExecuteUpgrade(ICustomAction action) {
            // Actions that are null or have no stored sample test value are left untouched.
            if (action != null && RestActionDescriptor.SampleTestValuesProperty.GetValue(action) != null) {
                upgradeTestValues(action);
            }
        }

        /*======================================= private methods ========================================*/
        private void upgradeTestValues(ICustomAction action) {
            RestActionDescriptor.SampleTestValuesProperty.SetValue(action, RestActionDescriptor.SampleRequestProperty.DefaultValue);
        }
    }
}
