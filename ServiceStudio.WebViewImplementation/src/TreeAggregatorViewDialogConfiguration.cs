/*
 * A dialog configuration for the tree aggregator that adds no settings of its own to the base.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class TreeAggregatorViewDialogConfiguration : DialogConfiguration
    {
        public TreeAggregatorViewDialogConfiguration()
        {
        }
    }
}
