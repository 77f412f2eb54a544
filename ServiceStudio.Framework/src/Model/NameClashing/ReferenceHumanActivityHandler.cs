/*
 * Extends the reference activity name clash with the names implied by action signatures under the
 * same parent, using the human activity prefix/suffix pairs.
 */
using System.Collections.Generic;
using static ServiceStudio.Model.Flows;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Human Activity objects
    /// </summary>
    public sealed class ReferenceHumanActivityHandler : AbstractReferenceActivityHandler<ReferenceHumanActivityHandler, ReferenceHumanActivity>
    {
        public override IEnumerable<string> GetNamesToNameClash(ReferenceHumanActivity clashAgainst, AbstractObject parent)
        {
            // Appends the base result to the implied names. Targets that are
            // AbstractActivityElementAction are skipped, and the remaining names are stripped with
            // HumanActivityHandler's pairs.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(GetAdditionalNamesToClash<AbstractActivityElementAction>(clashAgainst.GetParent(), HumanActivityHandler.AllActivityElementActionPrefixesAndSuffixes));
        }
    }
}
