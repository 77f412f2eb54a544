/*
 * Lists the child collections a Decision node exposes and hands them out lazily in a fixed order.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Processes;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using BridaNia;
using ServiceStudio.Import;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class Decision : AbstractNamedProcessActivity, IDecisionNode, INodeWithFlow
        {

            /// <summary>
            /// The type argument is never examined, so every instantiation yields the same four
            /// collections in this order: text resources, metadata, flow, then links. The member
            /// hides the inherited one of the same name through new.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> ChildrenCollectionMetadata<Type>() {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return AbstractProcessActivity.MetadataCollectionMetadata;
                yield return FlowCollectionMetadata;
                yield return LinksCollectionMetadata;
            }
        }

    }
}
