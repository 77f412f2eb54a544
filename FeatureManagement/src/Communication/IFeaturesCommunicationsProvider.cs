/*
 * Contract for fetching a toggle set for a user and context; project and environment are optional.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FeatureManagement.Communication
{
    public interface IFeaturesCommunicationsProvider
    {
        Task<FeatureToggleSet> GetFeaturesList(string userKey, Dictionary<string, string> context, string project = null, string environment = null);
    }
}
