using System.Collections.Generic;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class QueueSMS : AbstractQueueSMSContentNode
		{
			public sealed partial class Kind
			{
			    /// <summary>
			    /// The order of these entries is part of the node's definition, so append new
			    /// collections at the end rather than inserting them.
			    /// </summary>
			    public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
			    {
			        get
			        {
			            // Inherited collections come first, from the most derived base down to
			            // AbstractNode, followed by the collection this class declares itself.
			            yield return AbstractObject.TextResourcesCollectionMetadata;
			            yield return AbstractQueueSMSContentNode.PreparationCollectionMetadata;
			            yield return AbstractQueueSMSContentNode.ArgumentsCollectionMetadata;
			            yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
			            yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
			            yield return AbstractContentNode.LocalVariablesCollectionMetadata;
			            yield return AbstractContentNode.MetadataCollectionMetadata;
			            yield return AbstractNode.LinksCollectionMetadata;
			            yield return QueueSMS.MSISDNCollectionMetadata;
			        }
			    }

			    /// <summary>
			    /// This lists only the MSISDN collection and is not read anywhere in the code
			    /// shown.
			    /// </summary>
			    private System.Collections.Generic.IEnumerable<CollectionMetadata> Children2
                {
                    get
                    {
                        yield return QueueSMS.MSISDNCollectionMetadata;
                    }
                }

			}
		}
	}
}
