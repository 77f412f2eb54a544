/*
 * Answers, for FlowExceptionHandlingFlow, which of its child collections can hold objects of a
 * given type, as a lazily evaluated sequence of CollectionMetadata. The generic overload compares
 * its type argument for exact equality against a fixed chain of types. On the first match it
 * yields the matching collections and stops, so a derived type that is not itself in the chain
 * matches nothing. The non-generic overload ignores its argument and yields all five collections.
 * Both are static and declared new, hiding base members of the same name, so which one runs
 * depends on the class a caller names.
 */
using System;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Common;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class FlowExceptionHandlingFlow : AbstractClientExceptionHandlingFlow, IOnExceptionAction
        {

            /// <summary>
            /// Here Type names the generic parameter, not System.Type, so typeof(Type) is the
            /// caller's type argument. Because the body is an iterator, no comparison runs until
            /// the caller starts enumerating, and each call walks the chain from the top. Example:
            /// GetCollectionsMetadataOfType&lt;IObjectWithTypeProperty&gt;() passes the earlier
            /// branches, then yields the not-shown nodes collection and local variables, two items
            /// in all.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> GetCollectionsMetadataOfType<Type>()
            {
                // Each branch yields its collections in the order written, node collections before
                // local variables where both appear. It ends with yield break, so later branches
                // are never reached. AbstractNode may sit in either node collection.
                if (typeof(Type) == typeof(AbstractNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // Local variables are yielded here and in several interface branches below, such
                // as IObjectWithDefaultValue and IWatchable.
                if (typeof(Type) == typeof(AbstractVariable)) { yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDestination)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IIntermediateObject is the only type in the chain that maps to the metadata
                // collection, and it maps to nothing else.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // Three-item branches like this one list every collection except metadata;
                // IObjectWithChangeTracking yields shown nodes, then not-shown nodes, then local
                // variables.
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithLicensedCache)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableLabel)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRefreshQueryTarget)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITestableObject)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield break; }
                // From here on, node classes are listed by their Nodes or NRNodes nested names.
                // The content-node kinds map only to the collection of nodes shown in the tree.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Abstract data sets and queries can be in either node collection, while the
                // concrete DataSet, AdvancedQuery and SimpleQuery classes below map only to the
                // not-shown collection.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Assign)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Comment)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.DataSet)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.End)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ForEach)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.If)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // The two SMS queue nodes differ: QueueBulkSMS maps to the shown-in-tree
                // collection, and QueueInteractiveSMS on the next line maps to the not-shown one.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) { yield return NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RaiseError)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Start)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Switch)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.WebDestination)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // NRNodes types are compared the same way as Nodes types. Because the test is
                // exact type equality, a subclass of JavascriptNode would not match this branch.
                if (typeof(Type) == typeof(NRNodes.JavascriptNode)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent)) { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // Reached only when no branch matched. The type is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and after that call
                // returns the sequence ends with no items, for example for string or any other
                // type absent from the chain.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The parameter is never read, so every call yields the same five collections in the
            /// same order. That includes text resources, which the generic overload never returns.
            /// Here Type is System.Type, since no type parameter shadows it.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> GetCollectionsMetadataOfType(Type type)
            {
                // Each field is reached through an explicit class name (AbstractObject,
                // AbstractStandaloneActionFlow or AbstractFlow), rather than unqualified as in the
                // generic overload.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                // Metadata is yielded last, so the sequence always has exactly five items and is
                // never empty.
                yield return AbstractFlow.MetadataCollectionMetadata;
            }
        }
    }
}
