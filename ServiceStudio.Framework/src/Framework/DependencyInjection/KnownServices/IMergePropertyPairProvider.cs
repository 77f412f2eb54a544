using System.Collections.Generic;
using ServiceStudio.Merge;
using ServiceStudio.Framework.Merge;

namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    /// <summary>
    /// Supplies extra property pairs to compare for a match. GetExtraProperties is for providers
    /// whose AppliesTo returned true.
    /// </summary>
    public interface IMergePropertyPairProvider
    {
        /// <returns>
        /// <c>True</c> if this merge properties provider should be used for
        /// the given pair. 
        /// </returns>
        bool AppliesTo(Match match);

        /// <summary>
        /// Pairs added on top of the standard ones.
        /// </summary>
        IEnumerable<PropertyPair> GetExtraProperties(Match match);
    }
}
