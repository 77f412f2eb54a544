/*
 * Overrides the collection list of the InteractiveSMS node kind, with warning 109 off for the file
 * and restored at its end.
 */
#pragma warning disable 109

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;


namespace ServiceStudio.Model {
	public static partial class Nodes {

		
		public partial class InteractiveSMS : AbstractNonQueueSMSContentNode, ISMSDestination {


			public sealed partial class Kind : AbstractNonQueueSMSContentNodeKind<InteractiveSMS.Kind> {						
				#region Overrides

				#region Collections metadata

				/// <summary>
				/// Adds nothing of its own: the iterator yields each base entry in the base order,
				/// and an empty base gives an empty sequence. Nothing is read until a caller walks
				/// the sequence.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> CollectionMetadatas {
					get {
						foreach (CollectionMetadata metadata in base.CollectionMetadatas) {
							yield return metadata;
						}
					}
				}
				#endregion

				#endregion
								
			}
		}
	}
}
#pragma warning restore 109
