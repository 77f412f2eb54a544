/*
 * Extends the named process activity rule for human activities with names built from the activity
 * element actions under the activity's parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// HumanActivity name clashes
	/// </summary>
	/// <date>2012.02.06</date>
	/// <process>Model ESpace</process>
	public sealed class HumanActivityHandler :
        AbstractNamedProcessActivityHandler<HumanActivityHandler, HumanActivity> {
        /// <summary>
        /// Holds the single pair of "Close " and String.Empty; set once in the static constructor,
        /// which the runtime runs before the type is first used.
        /// </summary>
        public static readonly Pair<string, string>[] AllActivityElementActionPrefixesAndSuffixes;

        #region Constructor
        static HumanActivityHandler() {
            AllActivityElementActionPrefixesAndSuffixes =
                new Pair<string, string>[] {
                Pair.Create("Close ", String.Empty)           
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The base names are followed lazily by the extra names, with no sorting or removal of
        /// duplicates; the activity's own parent is searched, not the parent argument.
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(HumanActivity clashAgainst, AbstractObject parent) {
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(GetAdditionalNamesToClash<AbstractActivityElementAction>(clashAgainst.GetParent(), AllActivityElementActionPrefixesAndSuffixes));
        }
        #endregion
    }
}
