using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model {
    public static partial class Flows {

        #region ServiceAPIMethod

#if STUDIO
        public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod {
#else
        [BridaNiaExtension]
        public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod {
#endif

            #region Collection Metadata

            public static new IEnumerable<CollectionMetadata> CreateCollections<Type>() {

                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                } else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return OutputParametersCollectionMetadata;
                } else {
#if !STUDIO
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
#endif
                }
            }

            #endregion
        }

        #endregion
    }
}
