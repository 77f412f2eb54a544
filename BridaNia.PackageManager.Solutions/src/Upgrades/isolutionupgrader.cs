using System.Collections.Generic;

#region General Information
/*
 * Description: Interface to be implemented by each class with upgrading functionality
 */
#endregion

using System.Xml.Linq;

namespace BridaNia.PackageManager.Solutions.Upgrades
{
    /// <summary>
    /// Defines an OSP upgrader
    /// </summary>
    interface ISolutionUpgrader
    {
        /// <summary>
        /// Upgrades from an old manifest to a new one
        /// </summary>
        void Upgrade(XDocument manifest, System.Collections.Generic.IList<SolutionItem> solutionItems);
    }
}
