/*
 * Handles merge matches whose object is a Resource by reading the binary property pair for the
 * match and reporting its difference as one ResourcePropertyPair.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed class ResourcePropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,ResourcePropertyPairProvider>, IMergePropertyPairProvider
    {
        /// <summary>
        /// Only matches whose AnyObject is a Resource qualify, so other model objects never reach
        /// GetExtraProperties here.
        /// </summary>
        public bool AppliesTo(Match match)
        {
            return (match.AnyObject is Resource);
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            // A pair is always yielded, even when the binary content has no difference.
            PropertyPair propertyPair = ResourcePropertyPair.GetBinaryPropertyPair(match);
            // Only the binary pair's difference is kept; a new ResourcePropertyPair is built for
            // the same match.
            yield return new ResourcePropertyPair(match, propertyPair.Difference);
        }
    }
}
