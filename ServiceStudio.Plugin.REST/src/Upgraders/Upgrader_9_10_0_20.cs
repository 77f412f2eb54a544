/*
 * Upgrades structure attributes to model version 9.10.0.20. Only attributes whose descriptor GUID
 * matches RestStructureAttributeDescriptor are changed. For these, the value kept under the old
 * "Original Name" property is copied into the NameInJSON property.
 */
using System;
using ServiceStudio.Plugin.REST;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.REST.Upgraders {
    class Upgrader_9_10_0_20 : AbstractUpgrader<Upgrader_9_10_0_20, ICustomStructureAttribute> {

        /*======================================= ICustomObjectUpgrader ========================================*/

        public override Version Version => new Version(9, 10, 0, 20);

        /*======================================= AbstractUpgrader ========================================*/

        protected override void ExecuteUpgrade(ICustomStructureAttribute attribute) {
            // The GUID comparison limits the move to REST structure attributes; other custom
            // structure attributes pass through unchanged.
            if (attribute != null &&
                attribute.GetCustomObjectDescriptor().GetGuid() == RestStructureAttributeDescriptor.Instance.GetGuid()) {
                MoveJSONProperties(attribute);
            }
        }


        /*======================================= private operations ========================================*/
        private readonly static StringProperty OldOriginalNameProperty = new StringProperty(
            "Original Name",
            "Original Name");

        /// <summary>
        /// Reads the value through a StringProperty built only for this upgrade, with the old
        /// property name.
        /// </summary>
        private void MoveJSONProperties(ICustomStructureAttribute attribute) {
            var originalName = OldOriginalNameProperty.GetValue(attribute);

            // A null or empty old name leaves NameInJSON as it was. The old value is read but not
            // cleared here.
            if (!string.IsNullOrEmpty(originalName)) {
                RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(attribute, originalName);
            }
        }
    }
}
