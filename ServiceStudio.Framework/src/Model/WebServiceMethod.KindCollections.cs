/*
 * Declares which collections a web service method's kind exposes. Its Collections property yields,
 * in order, the nodes shown and not shown in the tree, the metadata, and the flow exception
 * handler collection.
 */
using System.Collections.Generic;

using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        [TrackableObject]
        [ContextMenu(typeof(WebMethodContextMenu))]
        [LifecyclePipeline("Element Lifecycle")]
        [LifecyclePipeline("Web Flow Lifecycle")]
        [LifecyclePipeline("Consumed Element Lifecycle")]
        [LifecyclePipeline("Method Lifecycle")]
        public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow<WebServiceMethod.Kind>, global::ServiceStudio.Model.Interfaces.IInputParametersProvider, global::ServiceStudio.Model.Interfaces.IReferedByName
        {
            public sealed partial class Kind : AbstractStandaloneActionFlowKind<Kind>
            {
                /// <summary>
                /// The getter is an iterator, so every enumeration yields the same four metadata
                /// objects in the same order. No list is stored between calls.
                /// </summary>
                public IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        // The exception handler collection is last. Unlike the process kind's
                        // list, this list has no parameter, callback, action or entity entries.
                        yield return FlowExceptionHandlerCollectionMetadata;
                    }
                }
            }
        }
    }
}
