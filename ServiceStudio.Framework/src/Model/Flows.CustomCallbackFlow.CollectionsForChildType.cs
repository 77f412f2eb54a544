/*
 * Maps the element type a caller asks about to the metadata of the collections in this custom
 * callback flow where elements of that type may be found, handed back as a lazily enumerated
 * sequence. The generic argument is compared against a fixed list of model types and interfaces,
 * and the first equal branch yields its own ordered subset of eight collection metadata
 * properties. A type with no branch yields nothing and is instead passed to
 * CheckIfTypeIsInTypesForESpaceElementSelector. Because the method is an iterator, none of the
 * comparisons or that call run until the caller starts enumerating the result. The
 * DebuggerNonUserCode attribute marks it as non-user code, so the debugger steps over it under
 * Just My Code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region ESpace Elements

        ///////////////////////////////////////////////////////////////////
        // ESpace elements
        ///////////////////////////////////////////////////////////////////

        public partial class CustomCallbackFlow : AbstractCustomActionFlow, IFlow, IFlowSignature, IObjectSignature, global::BridaNia.Model.IObject, BridaNia.Model.Logic.IAction, BridaNia.Model.Logic.IActionSignature, IPluginCallback
        {
            #region Properties

            ///////////////////////////////////////////////////////////////
            // Properties
            ///////////////////////////////////////////////////////////////

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Inside this method the generic parameter named Type hides System.Type, so
                // typeof(Type) is the closed type argument the caller supplied. Each test is exact
                // equality, not IsAssignableFrom. A type that only derives from or implements a
                // listed type, and has no branch of its own, matches none of them and falls
                // through to the final else. Once a branch is equal, the later branches are never
                // compared.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode, enumeration yields two items: the tree-shown node
                    // collection, then the not-shown one. A caller that stops after the first item
                    // only learns about shown nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // These are the same two collections as in the AbstractNode branch, but in the
                    // opposite order, not-shown first. Yield order is enumeration order, so
                    // swapping these lines changes which collection a caller reading only the
                    // first item receives.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // AbstractVariable yields five items: locals, inputs, outputs, then the shown
                    // and not-shown node collections. Custom properties, extended properties and
                    // the metadata collection are not part of the result.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Only the tree-shown node collection is yielded. ICompositeWidget,
                    // IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                    // IRecordCompositeWidget, IRecordListCompositeWidget and IWidget below give
                    // this same one-item result.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument yields both node collections with the shown one first, the same
                    // order used for AbstractNode.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // Assignment yields not-shown first. AttributeReference, AttributeSort,
                    // AddSource, DataSource, Filter, IDestination and several other node-related
                    // types below use this same order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    // CustomProperty yields three items: the custom properties collection, then
                    // input and output parameters. Neither node collection is included, unlike
                    // most branches in this method.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    // ExtendedProperty yields only the extended properties collection.
                    // IObjectThatMayContainJavaScript below gets the same single-item result.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow yields only the tree-shown nodes, as does IAction in
                    // the next branch.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    // ICustomObject yields exactly two items, inputs then outputs, with no node or
                    // variable collection.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter yields four items: the two parameter collections
                    // ahead of the two node collections. IParameter further down returns the same
                    // four in the same order.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // IInputParameter yields three items: inputs, shown nodes, not-shown nodes.
                    // Outputs are omitted. Variables.AbstractInputParameter below drops the
                    // not-shown collection as well, so the two requests give different counts, 3
                    // and 2.
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields all eight collections and
                    // the only one that includes MetadataCollectionMetadata. Enumerating it gives,
                    // in order: metadata, custom properties, extended properties, locals, inputs,
                    // outputs, shown nodes, not-shown nodes.
                    yield return MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    // Same single-item result as ExtendedProperty: only the extended properties
                    // collection.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName yields not-shown then shown, the order shared with
                    // IObjectWithDestinationProperty and IObjectWithWritableLabel below.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // These five items put both node collections before locals, inputs and
                    // outputs. IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable below yield the same set in
                    // the same order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields four items: locals, inputs, outputs, shown
                    // nodes. The not-shown node collection is left out, so a caller walking this
                    // list never reaches it.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields seven items, including custom and extended
                    // properties, with extended last. It does not include
                    // MetadataCollectionMetadata; only the IIntermediateObject branch yields that.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // This yields six items, the same as the IObjectWithMetadata branch minus the
                    // extended properties collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty yields five items. Not-shown nodes come first and
                    // shown nodes last, with the three variable collections in between.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // IReferenceableElement yields six items: custom and extended properties,
                    // inputs, outputs, then both node collections. Local variables are not
                    // included, unlike the IObjectWithChangeTracking group.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // AbstractContentNode yields only the shown nodes. AbstractSMSContentNode,
                    // AbstractWebContentNode, AbstractWebInteractiveContentNode and QueueBulkSMS
                    // below do the same.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // AbstractDataSet yields shown nodes first, while Nodes.DataSet below yields
                    // not-shown first. Because the match is exact, a request for DataSet uses its
                    // own branch and never reaches this one.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // From AdvancedQuery through Switch, each Nodes type yields not-shown then
                    // shown, except QueueBulkSMS, which yields shown only.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields one item, the shown nodes. QueueInteractiveSMS in the
                    // next branch yields two, with not-shown first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields two items, inputs then shown nodes.
                    // This is one fewer than the IInputParameter branch.
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Variables.AbstractOutputParameter yields a single item, the output
                    // parameters collection, with no node collection at all.
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The query parameter types (abstract, advanced and simple) each yield
                    // not-shown then shown, matching SimpleQueryRecord above.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Here typeof(Type) is passed as a runtime System.Type object. Any value
                    // returned is discarded and nothing is yielded, so if the call returns
                    // normally the caller gets an empty sequence. Since this is an iterator body,
                    // the call only runs on the first MoveNext, not when the method is invoked.
                    // Any exception it throws therefore surfaces at enumeration time.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }

            }

            #endregion
        }

        #endregion
    }
}
