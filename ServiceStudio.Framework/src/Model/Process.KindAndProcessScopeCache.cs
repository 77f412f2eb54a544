/*
 * Supplies the Process flow's kind-level metadata and its scope-cache types. The Kind reports
 * which node kind serves as the go-to destination inside a process flow, and lists the collection
 * metadata that a process holds, in a fixed order. The scope cache only hands the flow and scope
 * context to its base. The scope entry adds nothing of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.IO;

using BridaNia.Internal.Db;

using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API.V1;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Runtime;
using System.Net.Http;
using System.Collections;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        [ContextMenu(typeof(ProcessContextMenu))]
        [TrackableObject]
        [LifecyclePipeline("Element Lifecycle")]
        [LifecyclePipeline("Process Lifecycle")]
        [LifecyclePipeline("Referenced Roles Lifecycle")]
        [LifecyclePipeline("Broken References Lifecycle")]
        public sealed partial class Process : AbstractFlowWithScope<Process.Kind>, ITriggerOwner
        {
            #region Kinds

            public new sealed partial class Kind : AbstractFlowWithScopeKind<Kind>
            {
                /// <summary>
                /// Every process flow reports the same shared singleton kind for
                /// ProcessFlowGoToDestination nodes.
                /// </summary>
                public override Nodes.AbstractGoToDestinationNodeKind GoToDestinationNodeKind { get { return Model.Nodes.ProcessFlowGoToDestination.Kind.Instance; } }
                /// <summary>
                /// The getter is an iterator, so each enumeration reruns the yields and builds no
                /// cached list. Consumers receive the entries in exactly the order they are
                /// yielded.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        // Parameter collections follow the node and metadata entries. The
                        // process-specific callbacks, actions and entities come last.
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return ProcessCallbacksCollectionMetadata;
                        yield return ProcessActionsCollectionMetadata;
                        yield return ProcessEntitiesCollectionMetadata;
                    }
                }
            }
            #endregion

            private partial class ProcessScopeCache : AbstractFlowWithScopeScopeCache
            {
                /// <summary>
                /// The process and context go unchanged to the base constructor, and no state is
                /// kept here.
                /// </summary>
                public ProcessScopeCache(Process flow, Scope.Context context): base(flow, context)
                { }
            }

            private partial class ProcessScopeEntry : AbstractFlowWithScopeScopeEntry
            {
            }
        }
    }
}
