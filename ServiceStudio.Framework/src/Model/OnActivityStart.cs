/*
 * Lists the collection metadata that an OnActivityStart flow exposes, reusing three entries
 * defined on AbstractFlow.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnActivityStart : AbstractProcessCallback
        {
            #region " Collections "

            /// <summary>
            /// Declared new static, so it hides rather than overrides the base Collections; the
            /// iterator is lazy and yields the same three entries in the same order on each
            /// enumeration.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> Collections
            {
                get
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            #endregion

        }
    }
}
