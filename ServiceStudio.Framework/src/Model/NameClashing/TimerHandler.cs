/*
 * Timer names are checked against other timers under the parent and against names that
 * GetAdditionalNamesToClash builds from the eSpace's timer actions. That call uses a single prefix
 * and suffix pair: the prefix Wake with an empty suffix.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing {
    public sealed class TimerHandler : ObjectWithAbstractElementActionSignaturesAbstractHandler<TimerHandler, Timer> {
        public override IEnumerable<string> GetNamesToNameClash(Timer clashAgainst, AbstractObject parent) {
            List<string> ret = new List<string>(NameClashHandler.GetAllNamesInsideObjOfType<Timer>(parent, clashAgainst));
            // Timer actions are looked up in the owning eSpace, not in the parent, so derived
            // names from anywhere in the eSpace count.
            ret.AddRange(GetAdditionalNamesToClash<AbstractTimerAction>(clashAgainst.OwnerESpace, AllTimerActionPrefixesAndSuffixes));

            return ret;
        }

        // NOTE: keep this order
        static readonly Pair<string, string>[] AllTimerActionPrefixesAndSuffixes = new Pair<string, string>[] { Pair.Create("Wake", string.Empty)};
    }
}
