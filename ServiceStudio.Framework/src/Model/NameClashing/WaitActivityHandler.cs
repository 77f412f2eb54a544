/*
 * Wait activity names are checked against the names from the named process activity base. They are
 * also checked against names that GetAdditionalNamesToClash builds from activity element actions,
 * using the single pair of prefix "Close " (with a trailing space) and an empty suffix.
 */
using System.Linq;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WaitActivityHandler : AbstractNamedProcessActivityHandler<WaitActivityHandler, ProcessNodes.WaitActivity> {
        public override IEnumerable<string> GetNamesToNameClash(ProcessNodes.WaitActivity clashAgainst, AbstractObject parent) {
            // Derived names are looked up under clashAgainst.GetParent(), not under the parent
            // argument, and are appended after the base names.
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(GetAdditionalNamesToClash<AbstractActivityElementAction>(clashAgainst.GetParent(), AllActivityElementActionPrefixesAndSuffixes));
        }

        // NOTE: keep this order
        internal static readonly Pair<string, string>[] AllActivityElementActionPrefixesAndSuffixes = new Pair<string, string>[] { Pair.Create("Close ", string.Empty) };
    }
}
