/*
 * Extends the reference activity name clash with the names implied by action signatures under the
 * same parent, using the prefix/suffix pairs defined for conditional starts.
 */
using System.Collections.Generic;
using static ServiceStudio.Model.Flows;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Conditional Start objects
    /// </summary>
    public sealed class ReferenceConditionalStartHandler : AbstractReferenceActivityHandler<ReferenceConditionalStartHandler, ReferenceConditionalStart>
    {
        public override IEnumerable<string> GetNamesToNameClash(ReferenceConditionalStart clashAgainst, AbstractObject parent)
        {
            // Appends the base result to the implied names. Targets that are
            // AbstractActivityElementAction are skipped, and the remaining names are stripped with
            // ConditionalStartHandler's pairs.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(GetAdditionalNamesToClash<AbstractActivityElementAction>(clashAgainst.GetParent(), ConditionalStartHandler.AllActivityElementActionPrefixesAndSuffixes));
        }
    }
}
