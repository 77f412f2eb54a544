/*
 * Given a model type, works out which child collections of the OnBeginWebRequest system event can
 * hold elements of that type, and returns the metadata objects that describe those collections.
 * The public GetCollectionMetadata passes through whatever the shared generic
 * GetCollectionMetadata<OnBeginWebRequest>() produces. GetSpecificCollectionMetadata<Type> is a
 * lazy iterator that depends only on its generic argument and reads no instance state. Each branch
 * compares the type by exact identity and ends after its yields, and only a type matching no
 * branch reaches the final selector check. The metadata it yields are read through the type names
 * AbstractFlow, AbstractStandaloneActionFlow and AbstractSystemAction, so every instance gets the
 * same objects.
 */
namespace ServiceStudio.Model {
  #nullable enable
  using static ServiceStudio.Model.Flows;
  #pragma warning disable 109
  public static partial class SystemActions {
    [MetaClass(Description="Event triggered when there is a request to my web service or web block.")] [MetaMetaClass(typeof(MetaMetaClassOnBeginWebRequest))] public sealed partial class OnBeginWebRequest: AbstractSystemServerAction, BridaNia.Model.Logic.ISystemEvent {
      #pragma warning restore 109
      /// <summary>
      /// Builds a bare instance through the parameterless constructor. Because it is static and
      /// declared new, a call made through a base class name reaches the base member, so callers
      /// must name OnBeginWebRequest to get this type.
      /// </summary>
      public static new OnBeginWebRequest __CreateInstanceForRecreation() {
        return new OnBeginWebRequest();
      }
      /// <summary>
      /// Wraps the generic call in its own iterator, so nothing is fetched until the caller
      /// enumerates, and each enumeration starts the inner sequence again. Being new rather than
      /// override, it is chosen only when the reference's static type is OnBeginWebRequest.
      /// </summary>
      public new System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionMetadata() {
        // Passing OnBeginWebRequest as the type argument applies the shared generic routine to
        // this concrete class. Items pass through unchanged and in the same order.
        foreach (var c in GetCollectionMetadata<OnBeginWebRequest>()) {
          yield return c;
        }
      }
      /// <summary>
      /// As an iterator, none of these checks run at the call; they run on the first MoveNext.
      /// Matching is by exact type identity, so a class derived from, say, Nodes.If never falls
      /// into the If branch and gets nothing unless it has its own branch. Every branch yields in
      /// one fixed order: nodes shown, nodes not shown, local variables, input parameters, output
      /// parameters, structures, leaving out the entries that do not apply.
      /// </summary>
      internal new System.Collections.Generic.IEnumerable<CollectionMetadata> GetSpecificCollectionMetadata<Type>() {
        // The record, structure and type bases, together with IDataSource and IRecordType, all map
        // only to the structures collection, so a lookup for any of them yields exactly one item.
        if (typeof(Type) == typeof(AbstractNamedRecord)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        // Generic node types yield both node collections, shown first and then not shown, so a
        // search by AbstractNode covers both node lists of the flow.
        if (typeof(Type) == typeof(AbstractNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractRecord)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractSerializableType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractStructure)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractURLSerializableType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        // Variables span three collections, and callers see them in the order local, input,
        // output. For example, AbstractVariable yields three items, while AbstractInputParameter
        // further down yields only the input collection.
        if (typeof(Type) == typeof(AbstractVariable)) {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        // IDestination yields only the not-shown node collection. IObjectWithDestinationProperty,
        // IObjectWithCalculatedName and the goto and execute-action node bases give the same
        // single answer.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // IIntermediateObject is the only branch that yields the metadata collection; no other
        // type in this method reaches it.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return AbstractFlow.MetadataCollectionMetadata;
          yield break;
        }
        // This interface yields only the shown node collection, unlike most node interfaces here,
        // which yield both.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Broad interfaces like this one yield all six collections. A search for
        // IObjectWithChangeTracking therefore visits nodes, variables, parameters and structures,
        // in that order.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        // Yields four items: the not-shown nodes plus the three variable collections. It leaves
        // out the shown nodes and structures.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        // A label lookup yields only the not-shown nodes and never reaches variables or
        // structures, while IObjectWithWritableName just below yields all six collections.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        // IParameter and IInputOrOutputParameter give the same two collections, inputs before
        // outputs, while IInputParameter narrows this to inputs only.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
          yield break;
        }
        // Yields both parameter collections but not local variables, unlike
        // IObjectWithDefaultValue above, which also yields the local variables first.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Yields five collections, every one except structures. The order matches
        // ITreeElementWithTypeHierarchyRoot and IObjectWithPropertiesReferedByName.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        // The content node bases yield only the shown node collection, while most concrete nodes
        // below, such as Assign, If and Start, yield only the not-shown one. Each type is placed
        // by its own branch, not by its base class's.
        if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Each concrete node class needs its own single-entry branch, because exact matching means
        // it cannot take the answer given for an abstract base above.
        if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.Assign)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.Comment)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.DataSet)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.End)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.ForEach)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.If)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // QueueBulkSMS maps to the shown node collection, while QueueInteractiveSMS maps to the
        // not-shown one. Changing either branch changes where a lookup for that node type
        // searches.
        if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.RaiseError)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.Start)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Nodes.Switch)) {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The parameter bases split by direction: input parameters go to the input collection and
        // output parameters to the output collection, one item each.
        if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
          yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)) {
          yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
          yield break;
        }
        #pragma warning disable 436
        // Reached only when no branch matched. If the check returns normally, the sequence ends
        // empty, meaning this event declares no collection for the type. Any exception it raises
        // shows up during enumeration, not at the call, because this runs inside the iterator.
        ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        #pragma warning restore 436
    }
    }
  }
}
