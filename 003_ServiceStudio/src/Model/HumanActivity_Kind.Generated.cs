using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.UserSettings;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	partial class ProcessNodes
	{

		partial class HumanActivity
		{

			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
			{

				/// <summary>
				/// A human activity carries the most child collections of the three nodes: output
				/// parameters, callbacks, actions, permissions, event filters and arguments, on top
				/// of the links and metadata every activity has. Only collections are overridden
				/// here, so its property list comes from the base kind.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> GetCollections()
				{
					// Links and metadata come first, in the same order as in the other node kinds.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ActivityOutputParametersCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ActivityCallbacksCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ActivityActionsCollectionMetadata;
					yield return ProcessNodes.HumanActivity.PermissionsCollectionMetadata;
					yield return ProcessNodes.HumanActivity.EventFiltersCollectionMetadata;
					// Arguments comes last here, as it does in the execute-process kind.
					yield return ProcessNodes.HumanActivity.ArgumentsCollectionMetadata;
				}
			}
		}
	}
}
