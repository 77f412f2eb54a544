/*
 * Extends the named process activity rule for conditional starts with extra names built from the
 * activity element actions under the start's parent.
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
	/// ConditionalStart name clashes
	/// </summary>
	/// <date>2012.06.28</date>
    ///  <process>Business Processes</process>
	public sealed class ConditionalStartHandler : AbstractNamedProcessActivityHandler<ConditionalStartHandler,ConditionalStart> {

        /// <summary>
        /// Holds the single pair of "Start " and String.Empty passed to GetAdditionalNamesToClash;
        /// filled once by the static constructor before the type is first used.
        /// </summary>
        public static readonly Pair<string, string>[] AllActivityElementActionPrefixesAndSuffixes;

        static ConditionalStartHandler() {
            AllActivityElementActionPrefixesAndSuffixes = 
                new Pair<string, string>[] {
                Pair.Create("Start ", String.Empty)           
            };
        }

        /// <summary>
        /// The base names come first and the extra names are appended lazily, with duplicates kept;
        /// the start's own parent is searched, not the parent argument.
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(ConditionalStart clashAgainst, AbstractObject parent) {           
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(GetAdditionalNamesToClash<AbstractActivityElementAction>(clashAgainst.GetParent(), AllActivityElementActionPrefixesAndSuffixes));
        }

    }

}
