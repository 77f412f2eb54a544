/*
 * Exposes the email screen's metadata and text resources through the IFlowNode interface by
 * adapting the node's own collections to the interface's sequence types.
 */
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using static ServiceStudio.Model.Nodes;
using BridaNia.Model;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using System.Linq;
using BridaNia.Model.UI;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using System.Resources;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
	{
		
		public sealed partial class EmailScreen : AbstractWebContentNode, global::ServiceStudio.PluginAPI.Model.UI.IEmailScreen
		{

			#region Nested IFlowNode

			/// <summary>
			/// Each read builds a new wrapper that is handed a delegate to Metadata rather than its
			/// current value, and whose element conversion is identity.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata => new global::ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

			/// <summary>
			/// When TextResources is null, this yields an empty sequence, so callers never receive
			/// null.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();


			#endregion
		}
			
	}
	
}
