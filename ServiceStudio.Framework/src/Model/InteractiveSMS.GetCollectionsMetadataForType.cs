/*
 * Returns, lazily and in a set order, the metadata of the interactive SMS node's collections that
 * can hold objects of a given type. The generic parameter named Type is compared with typeof by
 * exact equality against fixed lists of model classes and interfaces, so a subclass or implementer
 * that is not listed falls to the final branch instead of its base type's branch. Each branch
 * yields its own subset of seven shared collection metadata values taken from the base node
 * classes; one branch also yields the metadata collection. Because the method is an iterator, none
 * of the type checks run until a caller starts enumerating the result.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Common;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Represents an interactive SMS content
        /// </summary>
        public sealed partial class InteractiveSMS : Nodes.AbstractNonQueueSMSContentNode, Interfaces.ISMSDestination
        {
            #region Constructors
            /// <summary>
            /// InteractiveSMS constructor
            /// </summary>
            /// <param name="location">ApplicationLocation to create a new InteractiveSMSNode</param>
            public InteractiveSMS(ApplicationLocation location)
                : base(location)
            {
            }
            #endregion

            #region Collections Metadata
            /// <summary>
            /// Gets the metadata of the collections that may hold objects of the given type
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // Each enumeration reads these static members of the base node classes once into
                // locals, so every branch yields the same objects. Within any one branch a
                // collection appears at most once.
                var preparation = Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                var screenActions = Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                var smsPatterns = Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                var inputParameters = Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                var widgets = Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                var localVariables = Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                var links = AbstractNode.LinksCollectionMetadata;

                // The widest list covers nodes, queries, query parts and several object
                // interfaces, and maps them only to the two flow collections. Matching is exact,
                // so a type must be named here itself to take this branch. Example:
                // GetCollectionsMetadataForType<Nodes.If>() yields preparation, then
                // screenActions, then ends.
                if (typeof(Type) == typeof(AbstractNode)
                    || typeof(Type) == typeof(AbstractQueryRecord)
                    || typeof(Type) == typeof(Assignment)
                    || typeof(Type) == typeof(AttributeReference)
                    || typeof(Type) == typeof(AttributeSort)
                    || typeof(Type) == typeof(DataSetOperations.AddSource)
                    || typeof(Type) == typeof(DataSource)
                    || typeof(Type) == typeof(Filter)
                    || typeof(Type) == typeof(Flows.AbstractPreparationFlow)
                    || typeof(Type) == typeof(Interfaces.IAction)
                    || typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)
                    || typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)
                    || typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)
                    || typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)
                    || typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)
                    || typeof(Type) == typeof(Interfaces.ITableOperation)
                    || typeof(Type) == typeof(Interfaces.ITestableObject)
                    || typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)
                    || typeof(Type) == typeof(JoinCondition)
                    || typeof(Type) == typeof(Links.Condition)
                    || typeof(Type) == typeof(Nodes.AbstractContentNode)
                    || typeof(Type) == typeof(Nodes.AbstractDataSet)
                    || typeof(Type) == typeof(Nodes.AbstractExecuteAction)
                    || typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)
                    || typeof(Type) == typeof(Nodes.AbstractQuery)
                    || typeof(Type) == typeof(Nodes.AbstractSMSContentNode)
                    || typeof(Type) == typeof(Nodes.AbstractWebContentNode)
                    || typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)
                    || typeof(Type) == typeof(Nodes.AdvancedQuery)
                    || typeof(Type) == typeof(Nodes.Assign)
                    || typeof(Type) == typeof(Nodes.Comment)
                    || typeof(Type) == typeof(Nodes.DataSet)
                    || typeof(Type) == typeof(Nodes.End)
                    || typeof(Type) == typeof(Nodes.ErrorHandler)
                    || typeof(Type) == typeof(Nodes.ExcelToRecordList)
                    || typeof(Type) == typeof(Nodes.ForEach)
                    || typeof(Type) == typeof(Nodes.If)
                    || typeof(Type) == typeof(Nodes.JSONDeserialize)
                    || typeof(Type) == typeof(Nodes.JSONSerialize)
                    || typeof(Type) == typeof(Nodes.QueueBulkSMS)
                    || typeof(Type) == typeof(Nodes.QueueInteractiveSMS)
                    || typeof(Type) == typeof(Nodes.RaiseError)
                    || typeof(Type) == typeof(Nodes.RecordListToExcel)
                    || typeof(Type) == typeof(Nodes.SimpleQuery)
                    || typeof(Type) == typeof(Nodes.SMSDestination)
                    || typeof(Type) == typeof(Nodes.Start)
                    || typeof(Type) == typeof(Nodes.Switch)
                    || typeof(Type) == typeof(SimpleQueryRecord)
                    || typeof(Type) == typeof(Variables.AbstractQueryParameter)
                    || typeof(Type) == typeof(Variables.AdvancedQueryParameter)
                    || typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(AbstractVariable)
                    || typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    // Variables and objects with default values start with local variables, then
                    // input parameters, then screenActions before preparation. The flow order here
                    // is the reverse of the first branch.
                    yield return localVariables;
                    yield return inputParameters;
                    yield return screenActions;
                    yield return preparation;
                }
                else if (typeof(Type) == typeof(AbstractWidget)
                    || typeof(Type) == typeof(Interfaces.ICompositeWidget)
                    || typeof(Type) == typeof(Interfaces.IHtmlElementWidget)
                    || typeof(Type) == typeof(Interfaces.IIfWidget)
                    || typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)
                    || typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)
                    || typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)
                    || typeof(Type) == typeof(Interfaces.IWidget))
                {
                    // Widget types yield the widgets collection ahead of preparation and
                    // screenActions. The order differs between branches, so changing one branch
                    // leaves what the others yield untouched.
                    yield return widgets;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Argument)
                    || typeof(Type) == typeof(Interfaces.IInputParametersConsumer)
                    || typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)
                    || typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    // Arguments and the destination, input-parameter-consumer and type-conversion
                    // interfaces yield the SMS patterns collection first, then preparation and
                    // screenActions.
                    yield return smsPatterns;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)
                    || typeof(Type) == typeof(Interfaces.ISMSDestination))
                {
                    // Screen action flows and ISMSDestination, which this class itself implements,
                    // map only to the screen actions collection. Preparation is not yielded for
                    // them.
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination)
                    || typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)
                    || typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    // These three interfaces get the same two collections as the first branch, in
                    // reversed order: screenActions, then preparation.
                    yield return screenActions;
                    yield return preparation;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)
                    || typeof(Type) == typeof(Interfaces.IInputParameter)
                    || typeof(Type) == typeof(Interfaces.IParameter)
                    || typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Parameter interfaces and AbstractInputParameter start with input parameters.
                    // Unlike the AbstractVariable branch, local variables are not yielded here.
                    yield return inputParameters;
                    yield return screenActions;
                    yield return preparation;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields all eight collections. It
                    // puts MetadataCollectionMetadata first; that value is read inline because no
                    // other branch uses it.
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return smsPatterns;
                    yield return links;
                    yield return localVariables;
                    yield return inputParameters;
                    yield return preparation;
                    yield return screenActions;
                    yield return widgets;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)
                    || typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)
                    || typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // Change-tracking, typed and type-hierarchy objects get the same four
                    // collections as the AbstractVariable branch, but with preparation before
                    // screenActions.
                    yield return localVariables;
                    yield return inputParameters;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields all seven shared collections, starting with links
                    // and ending with SMS patterns. The metadata collection itself is left out.
                    yield return links;
                    yield return localVariables;
                    yield return inputParameters;
                    yield return widgets;
                    yield return preparation;
                    yield return screenActions;
                    yield return smsPatterns;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Objects whose properties are referred to by name get variables, input
                    // parameters and SMS patterns, then the flows. Widgets and links are excluded.
                    yield return localVariables;
                    yield return inputParameters;
                    yield return smsPatterns;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)
                    || typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    // Writable-name and IReferedByName objects add widgets to variables and
                    // parameters, and yield screenActions before preparation.
                    yield return localVariables;
                    yield return inputParameters;
                    yield return widgets;
                    yield return screenActions;
                    yield return preparation;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement skips local variables and widgets. It yields input
                    // parameters and SMS patterns, then preparation and screenActions.
                    yield return inputParameters;
                    yield return smsPatterns;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    // IWatchable has the same five collections as the writable-name branch, but
                    // preparation comes before screenActions.
                    yield return localVariables;
                    yield return inputParameters;
                    yield return widgets;
                    yield return preparation;
                    yield return screenActions;
                }
                else if (typeof(Type) == typeof(Links.Navigation))
                {
                    // Navigation links are mapped only to the links collection.
                    yield return links;
                }
                else if (typeof(Type) == typeof(SMSPattern))
                {
                    // SMSPattern objects are mapped only to the SMS patterns collection.
                    yield return smsPatterns;
                }
                else
                {
                    // Any other type reaches this branch, including an unlisted subclass of a
                    // listed type, and no element is yielded. The type is passed to AbstractObject
                    // for its own check, which runs only once the sequence is enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
        }
    }
}
