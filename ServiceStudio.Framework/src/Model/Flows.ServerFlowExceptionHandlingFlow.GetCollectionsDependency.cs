/*
 * Answers, for a given model type, which collections of a server exception-handling flow are tied
 * to it, as an array of collection metadata. The public static method passes the type to
 * lazyCollectionDependencyLists.GetDependency, along with a delegate that picks an array by exact
 * type and a fixed array naming five collections. The delegate has a separate branch for each of a
 * set of node classes, interfaces and abstract bases. For any other type it runs a type check on
 * AbstractObject and yields null. Whatever GetDependency returns is handed back unchanged, so
 * callers see whatever that helper makes of the delegate result and the fixed array.
 */
namespace ServiceStudio.Model {
	using System;
	using System.Collections.Generic;

	using BridaNia.RuntimeCommon;
	using BridaNia.Model;
	using BridaNia.ObjectKeys;
	using BridaNia.Internal.Db;
	using BridaNia.Model.UI;
	using BridaNia.Model.Logic;
	using BridaNia.Model.Extensions;

	using ServiceStudio.PluginAPI;
	using ServiceStudio.PluginAPI.DragDrop;

	using ServiceStudio.Serialization;
	using ServiceStudio.Model;
	using static ServiceStudio.Model.Variables;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Undo;
	using ServiceStudio.ServerCommunications;
	using ServiceStudio.Import;
	using ServiceStudio.Commands;
	using ServiceStudio.CopyPaste;
	using ServiceStudio.DragDrop;

	using BridaNia.ObjectKeys;
	using BridaNia.Internal.Db;
	using ServiceStudio.ExpressionParser;

	using ServiceStudio.Model.Interfaces;

	#region Flows Namespace

	public static partial class Flows{



		#region ServerFlowExceptionHandlingFlow definition

		public sealed partial class ServerFlowExceptionHandlingFlow : Flows.AbstractServerExceptionHandlingFlow {

			#region Methods

			/// <summary>
			/// The result is exactly the array GetDependency returns, with no filtering or copying
			/// added here. A type that is not listed below reaches the fallthrough at the end of
			/// the delegate if the delegate is run for it.
			/// </summary>
			public static CollectionMetadata[] GetCollectionsDependency (Type type) {
				// Three arguments are passed: the queried type, a delegate that builds the array
				// for that type, and a fixed array of five collections. Those five are text
				// resources, local variables, nodes shown and not shown in the tree, and metadata.
				// The fixed array is the only place text resources appear, because no branch of
				// the delegate returns them.
				CollectionMetadata[] dependentCollections = lazyCollectionDependencyLists.GetDependency(type, delegate () { 
					// Each test compares with == against a typeof, so it matches only that exact
					// Type. A subclass or implementing class of a listed type does not match its
					// base's branch unless it has its own. A null type fails every test and falls
					// through to the end, and each matching branch builds a new array on every
					// run.
					if (type == typeof(AbstractNode)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(AbstractVariable)) {
						// Abstract variables map only to local variables. Apart from
						// IObjectWithDefaultValue, this is the only branch that names local
						// variables alone.
						return new CollectionMetadata[] {
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IDestination)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IDownloadAndOpenTarget)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IInputParametersConsumer)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IInputParametersProvider)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IIntermediateObject)) {
						// IIntermediateObject is the only branch that returns the metadata
						// collection, and it returns nothing else.
						return new CollectionMetadata[] {
							AbstractFlow.MetadataCollectionMetadata
						};
					} else if (type == typeof(INodeWithFlowInNameUsedInReference)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IObjectWithCalculatedName)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IObjectWithChangeTracking)) {
						// Change tracking spans all three of nodes shown, nodes not shown and
						// local variables. The metadata, refered-by-name, writable-name,
						// type-hierarchy-root and watchable branches return the same three.
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IObjectWithDefaultValue)) {
						return new CollectionMetadata[] {
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IObjectWithDestinationProperty)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IObjectWithLicensedCache)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IObjectWithMetadata)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IObjectWithPropertiesReferedByName)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IObjectWithTypeProperty)) {
						// Objects with a type property leave out the nodes shown in the tree but
						// keep local variables. No other branch pairs those two collections.
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IObjectWithWritableLabel)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IObjectWithWritableName)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IReferedByName)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(IRefreshQueryTarget)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(ITestableObject)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(ITreeElementWithTypeHierarchyRoot)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(ITypeSuggestionsProvider)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(IWatchable)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
							LocalVariablesCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractContentNode)) {
						// Content nodes map only to the nodes shown in the tree, as do the SMS,
						// web and interactive web variants and QueueBulkSMS. Most concrete node
						// classes further down map only to the nodes not shown.
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractDataSet)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractExecuteAction)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractGoToDestinationNode)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractQuery)) {
						// AbstractQuery gets both node collections, while SimpleQuery and
						// AdvancedQuery each get only the nodes not shown, since exact-type
						// matching keeps them from sharing this branch.
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractSMSContentNode)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractWebContentNode)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AbstractWebInteractiveContentNode)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.AdvancedQuery)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.Assign)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.Comment)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.DataSet)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.End)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.ErrorHandler)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.ExcelToRecordList)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.ForEach)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.If)) {
						// Tracing typeof(Nodes.If): every earlier test fails and this one matches.
						// The delegate then returns a one-element array holding only the not-shown
						// nodes collection, and the later branches are never checked.
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.JSONDeserialize)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.JSONSerialize)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.QueueBulkSMS)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.QueueInteractiveSMS)) {
						// QueueInteractiveSMS maps to the nodes not shown in the tree, unlike
						// QueueBulkSMS just above, which maps to the nodes shown.
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.RaiseError)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.RecordListToExcel)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.SimpleQuery)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.Start)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.Switch)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					} else if (type == typeof(Nodes.WebDestination)) {
						return new CollectionMetadata[] {
							AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata
						};
					}
					// Reached only when no branch matched. The type is passed to
					// AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector before null is
					// returned, so every unmatched type, including null, goes through that check.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
					// Null here means the delegate names no collections for the type; what follows
					// from that is decided by GetDependency.
					return null;

				}, new CollectionMetadata[] {
					AbstractObject.TextResourcesCollectionMetadata,
					AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata,
					AbstractFlow.NodesShownInESpaceTreeCollectionMetadata,
					AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata,
					AbstractFlow.MetadataCollectionMetadata
				});
				return dependentCollections;
				

			}

			#endregion

		}

		#endregion


		#region ServiceAPIMethod definition


		#endregion

	}

	#endregion


}
