/*
 * Adds scope entries and collection metadata to the conditional start, decision and end process
 * nodes. Each scope entry class yields runtime properties that the node exposes through its scope,
 * and each Kind class yields the collections the node carries. Decision declares links, metadata
 * and flow collections, while End declares only links and metadata.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Undo;
using BridaNia.Model.Processes.Nodes;
using SSProcessActivity = ServiceStudio.Model.ProcessNodes.AbstractProcessActivity;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Properties;
using BridaNia.Model.Processes;
using ServiceStudio.Model.PropertyDescriptors;
using ConditionalStart = ServiceStudio.Model.ProcessNodes.ConditionalStart;
using Decision = ServiceStudio.Model.ProcessNodes.Decision;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model {
	public static partial class ProcessNodes {

		public sealed partial class ConditionalStart : AbstractNamedProcessActivity, IConditionalStartNode, ITriggerWithFiltersOwner {
			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {

			}

			private partial class ConditionalStartScopeEntry : AbstractNamedProcessActivityScopeEntry {
				public override IEnumerable<ScopeEntry> Entries {
					get {
						// StartedBy gets its type through a delegate that asks the owner node for
						// it using the current context, whereas StartedInstant is fixed to
						// DateTime.
						yield return new RuntimeProperty(this, context, "StartedBy", true, () => Owner.GetStartedByType(context));
						yield return new RuntimeProperty(this, context, "StartedInstant", true, TypeKind.DateTime);
					}
				}
			}
		}

		public sealed partial class Decision : AbstractNamedProcessActivity, IDecisionNode, ServiceStudio.Model.Interfaces.INodeWithFlow {
                public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {


				/// <summary>
				/// The sequence is produced lazily on each enumeration, in this order: links,
				/// activity metadata, then flow.
				/// </summary>
				internal static IEnumerable<CollectionMetadata> CollectionMetadatas {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractProcessActivity.MetadataCollectionMetadata;
						yield return FlowCollectionMetadata;
					}
				}

			}

			private partial class DecisionScopeEntry : AbstractNamedProcessActivityScopeEntry {
				public override IEnumerable<ScopeEntry> Entries {
					get {
						// A decision exposes only one runtime property of its own, the DateTime
						// ClosedInstant.
						yield return new RuntimeProperty(this, context, "ClosedInstant", true, TypeKind.DateTime);
					}
				}
			}
		}

		public sealed partial class End : AbstractProcessActivity, IEndNode {

			public sealed partial class Kind : AbstractProcessActivityKind<Kind> {

				/// <summary>
				/// Unlike Decision, End has no flow collection, so only links and activity metadata
				/// are listed.
				/// </summary>
				internal static IEnumerable<CollectionMetadata> CollectionMetadatas {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractProcessActivity.MetadataCollectionMetadata;
					}
				}

			}
		}
	}
}
