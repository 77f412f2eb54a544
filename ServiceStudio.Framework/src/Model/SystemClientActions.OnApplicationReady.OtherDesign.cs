// Left out of the build (see ServiceStudio.Framework.csproj): the branches of
// SystemClientActions.OnApplicationReady.GetCollectionsThatMayHaveChildrenOfType<Type>() (SystemClientActions.OnApplicationReady.cs)
// that name element kinds of another generator design (widget flows, data-type indexes, data-structure update
// flows: AbstractWidgetFlow, IWidgetFlow, ExecuteServerActionRecordJavascriptFlow, AbstractDataType*, declared
// nowhere). Moved here from that method unchanged; the built method keeps every branch of a type that exists.
namespace ServiceStudio.Model {
	public static partial class SystemClientActions {
		public sealed partial class OnApplicationReady {
			private static System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeOtherDesign<Type>() {
				if (typeof(Type) == typeof(AbstractDataStructureUpdateFlow)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractDataType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractDataTypeIndex)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractDataTypeIndexAttribute)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractWidgetFlow)) {
					yield return AbstractFlow.ErrorHandlersCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					// Widget flows add Records to the standalone action flow list, giving six
					// collections.
					yield return Flows.AbstractWidgetFlow.RecordsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ExecuteServerActionRecordJavascriptFlow)) {
					yield return AbstractFlow.ErrorHandlersCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// This flow kind has the widget flow's six collections plus Javascripts from
					// Flows.AbstractPreparationFlow, giving seven.
					yield return Flows.AbstractPreparationFlow.JavascriptsCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractWidgetFlow.RecordsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetFlow)) {
					yield return AbstractFlow.ErrorHandlersCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractWidgetFlow.RecordsCollectionMetadata;
					yield break;
				}
			}
			// Cut from the AbstractFlow and AbstractStandaloneActionFlow branches of the built list in
			// SystemClientActions.OnApplicationReady.cs, where each stood first: the error handler collection of this design's flows,
			// which no flow of the built design holds (AbstractFlow declares Metadata and the two node collections only).
			//	yield return AbstractFlow.ErrorHandlersCollectionMetadata;
			//	yield return AbstractFlow.ErrorHandlersCollectionMetadata;
		}
	}
}
