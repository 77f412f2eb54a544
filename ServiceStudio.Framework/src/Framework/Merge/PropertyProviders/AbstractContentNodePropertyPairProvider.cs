/*
 * Adds the content-node summary property to matches whose object is a content node from either the
 * Nodes or the NRNodes model namespace.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Merge;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    public sealed class AbstractContentNodePropertyPairProvider : DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider, AbstractContentNodePropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return match.AnyObject is ServiceStudio.Model.Nodes.AbstractContentNode || match.AnyObject is ServiceStudio.Model.NRNodes.AbstractContentNode;
        }

        /// <summary>
        /// Runs as an iterator, so the work happens only when the result is enumerated.
        /// </summary>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            var difference = DifferenceType.None;
            foreach(Match childMatch in AbstractContentNodePropertyPair.GetMatches(match))
            {
                // For example, one widget changed locally and another changed on the foreign side
                // yields both flags. If no widget child differs, nothing is yielded.
                difference |= childMatch.Difference;
            }

            if(difference != DifferenceType.None)
            {
                yield return new AbstractContentNodePropertyPair(match, difference);
            }
        }
    }
}
