/*
 * Three flow kinds each list the collection metadata that describes their flow, by chaining static
 * sequences from their base types into one lazily built sequence. Each Kind override is a C#
 * iterator that yields every entry of each source in turn, in a fixed order. The service API
 * method and user action kinds yield six groups, ending with local variables and input and output
 * parameters. The web preparation kind yields only the first three groups.
 */
using System;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using NetReflected = System.Diagnostics.CodeAnalysis.SuppressMessageAttribute;

using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Commands;

namespace ServiceStudio.Model
{
	[CLSCompliant(false)]
	public static partial class Flows
	{
		#region Classes

		#region ServiceAPIMethod

		#region ServiceAPIMethod Class

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod
		{

		#region Kind Subclass

		#pragma warning disable 0660, 0661
			public sealed partial class Kind : AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>
			{
				/// <summary>
				/// Yields the groups in this order: nodes shown in the eSpace tree, nodes not shown
				/// there, metadata, local variables, input parameters and output parameters.
				/// Callers that depend on position rely on this order.
				/// </summary>
				public override IEnumerable<CollectionMetadata> FlowCollectionMetadata
				{
					// As an iterator getter, nothing is read until the result is enumerated. Each
					// new enumeration starts over and reads every static source again, so it sees
					// their contents at that moment.
					get
					{
						// An empty source yields nothing and the iterator moves on to the next
						// group.
						foreach (CollectionMetadata elementType in AbstractFlow.NodesShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractFlow.MetadataCollectionMetadata)
						{
							yield return elementType;
						}

						// Local variables come from the standalone action flow base, not from
						// AbstractFlow.
						foreach (CollectionMetadata elementType in AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata)
						{
							yield return elementType;
						}

						// Both parameter groups are taken from the service API method base type.
						foreach (CollectionMetadata elementType in AbstractServiceAPIMethod.InputParametersCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractServiceAPIMethod.OutputParametersCollectionMetadata)
						{
							yield return elementType;
						}
					}
				}


			#pragma warning restore 0660, 0661
			}
		#endregion


	}
		#endregion
		#endregion

		#region UserAction

		#region UserAction Class

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public sealed partial class UserAction : AbstractUserAction
		{

		#region Kind Subclass

		#pragma warning disable 0660, 0661
			public sealed partial class Kind : AbstractUserActionKind<UserAction.Kind>
			{
				/// <summary>
				/// Same six groups in the same order as the service API method kind, but the
				/// parameter groups come from AbstractUserAction.
				/// </summary>
				public override IEnumerable<CollectionMetadata> FlowCollectionMetadata
				{
					get
					{
						foreach (CollectionMetadata elementType in AbstractFlow.NodesShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractFlow.MetadataCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractUserAction.InputParametersCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractUserAction.OutputParametersCollectionMetadata)
						{
							yield return elementType;
						}
					}
				}


			#pragma warning restore 0660, 0661
			}
		#endregion


	}
		#endregion
		#endregion

		#region ScreenPreparation

		#region Web ScreenPreparation

		#region Web ScreenPreparation Class

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public sealed partial class WebPreparation : AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation
		{

		#region Kind Subclass

		#pragma warning disable 0660, 0661
			public sealed partial class Kind : AbstractScreenPreparationFlowKind<WebPreparation.Kind>
			{
				/// <summary>
				/// Stops after the three AbstractFlow groups, so no local variable or parameter
				/// metadata appears for this kind.
				/// </summary>
				public override IEnumerable<CollectionMetadata> FlowCollectionMetadata
				{
					get
					{
						foreach (CollectionMetadata elementType in AbstractFlow.NodesShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						foreach (CollectionMetadata elementType in AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata)
						{
							yield return elementType;
						}

						// Example: if the three sources hold 2, 1 and 1 entries, a caller receives
						// 4 items, the two tree-shown ones first and this group's entry last.
						foreach (CollectionMetadata elementType in AbstractFlow.MetadataCollectionMetadata)
						{
							yield return elementType;
						}
					}
				}


			#pragma warning restore 0660, 0661
			}
		#endregion


	}
		#endregion
		#endregion
		#endregion
	}
	#endregion
}
