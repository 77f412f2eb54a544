using System.Collections.Generic;
using BridaNia.ObjectKeys;
using C5;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        [ContextMenu(typeof(WebFlowContextMenu))]
        [TrackableObject]
        [LifecyclePipeline("Element Lifecycle")]
        [LifecyclePipeline("Screen Lifecycle")]
        [LifecyclePipeline("Web Flow Lifecycle")]
        [LifecyclePipeline("Roles Lifecycle")]
        [LifecyclePipeline("UI Interface Lifecycle")]
        [LifecyclePipeline("Broken References Lifecycle")]
        public sealed partial class WebFlow : AbstractServerScreenFlow<WebFlow.Kind>
        {
            #region Kinds

            public new sealed partial class Kind : AbstractServerScreenFlowKind<WebFlow.Kind>
            {
                /// <summary>
                /// Child collections of a web screen flow. They are the same four, in the same
                /// order, as an exposed web method, so keep the two lists aligned when one changes.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        // Tree-shown nodes come first, then hidden nodes, metadata and the
                        // exception handler. Enumeration is lazy, so each read of the property
                        // yields the entries again.
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return FlowExceptionHandlerCollectionMetadata;
                    }
                }
            }

            #endregion
        }
    }
}
