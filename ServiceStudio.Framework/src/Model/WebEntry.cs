/*
 * Implements the IFlowNode interface members for a web entry node. It exposes the node's metadata
 * as a sequence, returns its text resources or an empty list, and creates new metadata objects
 * through the model factory with this node as their parent.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using NRNodes = ServiceStudio.Model.Nodes;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebEntry : AbstractNode, BridaNia.Model.IFlowNode
        {
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
			{
				// The wrapper receives a delegate for Metadata rather than the collection itself,
				// and uses an identity conversion for its items.
				get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, (c) => c); }
			}
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
			{
				// Returns an empty sequence when TextResources is null or has no Resources.
				get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
			}
			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				// Passes this node as the parent, null for the second argument, and managedBy as
				// the only extra constructor value.
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
        }
    }
}
