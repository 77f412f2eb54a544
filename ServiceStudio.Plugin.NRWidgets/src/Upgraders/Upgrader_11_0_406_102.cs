using System;

namespace ServiceStudio.Plugin.NRWidgets.Upgraders
{
    /// <summary>
    /// This upgrader runs for Image widgets in models older than 11.0.406.102.
    /// </summary>
    internal class Upgrader_11_0_406_102 : PluginAPI.AbstractUpgrader<Upgrader_11_0_406_102, Image>
    {
        public override Version Version
        {
            get
            {
                return new Version(11, 0, 406, 102);
            }
        }

        protected override void ExecuteUpgrade(Image image)
        {
            // The Image widget refreshes its own properties from its current type.
            image.UpdatePropertiesBasedOnType();
        }
    }
}
