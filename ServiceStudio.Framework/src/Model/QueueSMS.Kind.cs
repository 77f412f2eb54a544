/*
 * Lists, in a private property of the QueueSMS kind, the metadata for its child collections, which
 * here is the single MSISDN collection.
 */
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

			    private System.Collections.Generic.IEnumerable<CollectionMetadata> Children2
                {
                    get
                    {
                        // The sequence is lazy, so this metadata is read again on every
                        // enumeration.
                        yield return QueueSMS.MSISDNCollectionMetadata;
                    }
                }

			}
		}
	}
}
