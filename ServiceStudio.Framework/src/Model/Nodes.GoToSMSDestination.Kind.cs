/*
 * Reports the collections of the GoToSMSDestination node kind by passing through every entry of
 * its base kind and then adding one more. Warning 109 is turned off for the file and back on after
 * it.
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

		
		public partial class GoToSMSDestination : AbstractGoToDestinationNode, ISMSDestination {


			public sealed partial class Kind : AbstractGoToDestinationNodeKind<GoToSMSDestination.Kind> {						
				#region Overrides

				#region Collections metadata

				protected override IEnumerable<CollectionMetadata> CollectionMetadatas {
					get {
						foreach (CollectionMetadata metadata in base.CollectionMetadatas) {
							yield return metadata;
						}
						
						// The added entry is the static one declared on
						// AbstractGoToDestinationNode, not one defined on GoToSMSDestination
						// itself.
						yield return AbstractGoToDestinationNode.MetadataCollectionMetadata;
					}
				}
				#endregion

				#endregion
								
			}
		}
	}
}
#pragma warning restore 109
