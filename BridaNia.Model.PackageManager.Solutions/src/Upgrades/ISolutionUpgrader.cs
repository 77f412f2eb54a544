/*
 * Contract for steps that rewrite a manifest in place, given the package's solution items.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace BridaNia.Model.PackageManager.Solutions.Upgrades {
    interface ISolutionUpgrader {
        void Upgrade(XDocument manifest, IList<SolutionItem> solutionItems);
    }
}
