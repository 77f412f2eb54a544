/*
 * Lists the collections of the ApplicationPhone node kind: everything its base kind reports,
 * followed by the node's own Metadata collection. Warning 109 (a member marked new that hides
 * nothing) is turned off for this file and restored at its end.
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

		
		public partial class ApplicationPhone : AbstractNode, IServerScreenFlowNode {


			public sealed partial class Kind : AbstractNodeKind<ApplicationPhone.Kind> {						
				#region Overrides

				#region Collections metadata

				protected override IEnumerable<CollectionMetadata> CollectionMetadatas {
					get {
						// Inherited entries are yielded first, and lazily, so callers see them
						// ahead of the node's own.
						foreach (CollectionMetadata metadata in base.CollectionMetadatas) {
							yield return metadata;
						}
						
						yield return ApplicationPhone.MetadataCollectionMetadata;
					}
				}
				#endregion

				#endregion
								
			}
		}
	}
}
#pragma warning restore 109
