/*
 * Lists the collections a bulk SMS queueing node owns. The node builds on the shared SMS content
 * node base and is also a referer.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using System.Collections;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class Nodes {   
        #region Node Class: Queue Bulk SMS
        
        public sealed partial class QueueBulkSMS : AbstractQueueSMSContentNode, ServiceStudio.Model.Interfaces.IReferer {

        #region Metadata Definitions

/// <summary>
/// Yields nine collection metadata entries in a fixed order, from text resources to the MSISDN
/// list, which is the last collection added. Each enumeration runs the iterator again, so callers
/// that rely on position always see this same order.
/// </summary>
public static IEnumerable<CollectionMetadata> Metadata {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return PreparationCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield return MSISDNListCollectionMetadata;
            }
        }
#endregion
        }
        #endregion
    }
}
