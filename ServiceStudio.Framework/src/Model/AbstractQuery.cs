/*
 * Gives query nodes the IFlowNode members for metadata and text resources. Metadata is exposed as
 * an IMetadata view over Metadata, a query without text resources yields an empty sequence, and
 * new metadata is created under this query through the model factory with the given name and
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using Action = System.Action;
using C5;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractQuery :
            AbstractNode,
            IFlowNode,
            IQueryInstanceProvider,
            IInputParametersProvider,
            ITestableObject,
            IObjectWithWritableName,
            IObjectWithTypeDependentOnRecordDefinition,
            ITypeSuggestionsProvider,
            IWatchable,
            IRefreshQueryTarget
        {
            ISequence<IMetadata> IFlowNode.Metadata
            {
                // The view is given a getter for Metadata rather than the current sequence, with
                // an identity conversion to IMetadata.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, (c) => c); }
            }

            IEnumerable<ITextResource> IFlowNode.TextResources
            {
                get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            T IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
        }
    }
}
