/*
 * Lists the collection metadata of a web screen action through a static iterator, so each
 * enumeration walks the same sequence again from the start.
 */
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI.Model;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, BridaNia.Model.UI.Web.IScreenAction
        {
            private static IEnumerable<CollectionMetadata> AllCollectionsMetadata
            {
                // Yields seven items in fixed order: text resources, input and output parameters,
                // local variables, both node collections, then metadata.
                get { yield return TextResourcesCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return MetadataCollectionMetadata; }
            }
        }
    }
}
