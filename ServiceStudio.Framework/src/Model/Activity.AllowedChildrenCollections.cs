/*
 * Lists, in a fixed order, the three child collection kinds an Activity may hold: nodes shown in
 * the eSpace tree, nodes not shown there, and local variables.
 */
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Activity : AbstractActivityNodeAction
        {


            #region Public Static Properties

            /// <summary>
            /// Each enumeration runs the iterator afresh and yields the same three metadata
            /// objects, so callers that rely on collection order see this order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllowedChildrenCollections
            {
                get
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
            }

            #endregion
        }
    }
}
