/*
 * Supplies no same-type objects for a mobile application, so the inherited same-type rule never
 * gets another application to compare with.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Mobile Application name clashing
	/// </summary>
	/// <date>2012.03.13</date>
    /// <process>Model ESpace</process>
    public sealed class ApplicationPhoneHandler : UniqueObjectNameOfSameTypeAbstractHandler<ApplicationPhoneHandler, ApplicationPhone> {

        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(ApplicationPhone clashAgainst, AbstractObject parent) {
            return Enumerable.Empty<AbstractObject>();
        }

    }



}
