/*
 * Declares which child collections a CustomCallbackFlow has, by listing collection metadata taken
 * from its base flow classes.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
	public static partial class Flows {
		public partial class CustomCallbackFlow : AbstractCustomActionFlow, IPluginCallback {
			/// <summary>
			/// Hides the inherited static property with new, so the list used depends on the static
			/// type named. Each enumeration lazily yields the same nine entries: text resources,
			/// then the custom properties, input, output and extended collections, local variables,
			/// and finally the flow's node and metadata collections.
			/// </summary>
			new public static IEnumerable<CollectionMetadata> CollectionsMetadata {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}
		}
	}
}
