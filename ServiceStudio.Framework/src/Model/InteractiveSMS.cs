/*
 * Reports, for a requested child type, which of this node's collections may hold children of that
 * type. The type argument is tested against a fixed chain of exact type matches, and the matching
 * branch yields collection metadata in its own order. Being an iterator, the method does no work
 * until a caller starts enumerating, and it repeats the tests on each new enumeration. The tests
 * compare Type objects for equality, not assignability, so a type reaches collections only if it
 * is named in a branch. Any other type goes to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and nothing is yielded for it.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.PluginAPI.DragDrop;
using System.Xml.Serialization;
using ServiceStudio.Model.Interfaces;
using System.Diagnostics;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;
using System.Security;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class InteractiveSMS : AbstractNonQueueSMSContentNode, ISMSDestination, IScreenFlowNodeWithLabeledNavigationLinks, IServerScreenFlowNode
        {
            #region Collection getters

            /// <summary>
            /// Gets an IEnumerable with the CollectionMetadata of the collections what might contain
            /// children of the type specified.
            /// </summary>
            /// <typeparam name="Type">Type of child object</typeparam>
            /// <returns>IEnumarable with the CollectionMetadata</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic parameter is named Type, so typeof(Type) here means the caller's
                // type argument, not System.Type. Each test is an equality check on Type objects.
                // A call with a subclass of AbstractNode fails this test and reaches collections
                // only if that subclass is named in a later branch. The DebuggerNonUserCode
                // attribute on the method makes a debugger with Just My Code enabled step over
                // this long chain.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // Asking for AbstractNode returns only the two flow collections and not Links.
                    // Links is yielded only for Navigation and for the interfaces whose branch
                    // names it.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Each yield hands one item to the caller and pauses the iterator. A caller
                    // that takes only the first element, for example with First(), never resumes
                    // it, so this second yield never runs for that caller.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    // AbstractQueryRecord and the SimpleQueryRecord branch much further down give
                    // the same two items in the same order, so both record types are offered only
                    // the flow collections.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Once a branch has matched and its last yield returns, the iterator finishes
                    // and no later else-if test is evaluated for that call. The cost of a call
                    // therefore grows with how far down the chain its type's branch sits.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // For AbstractVariable, an enumeration yields four items in this order:
                    // LocalVariables, InputParameters, ScreenActions, Preparation. The two flow
                    // collections come in the reverse of the widget order below, so a caller that
                    // stops at the first flow collection gets a different one depending on the
                    // requested type.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    // With InputParameters second, a caller that reads only the first item for
                    // AbstractVariable gets LocalVariables. IInputParameter, further down, puts
                    // InputParameters first.
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // This four-item sequence matches the IObjectWithDefaultValue branch item for
                    // item. IObjectWithChangeTracking, IObjectWithTypeProperty and
                    // ITreeElementWithTypeHierarchyRoot yield the same four collections, but they
                    // end with ScreenActions instead of Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    // Each widget type listed here (AbstractWidget, IWidget, ICompositeWidget,
                    // IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                    // IRecordCompositeWidget, IRecordListCompositeWidget) returns the same three
                    // collections in the same order, with Widgets first. No branch covers
                    // sub-interfaces, so a new widget interface needs its own branch to reach any
                    // of them.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    // Preparation follows Widgets here, so a search that goes in order visits the
                    // widget tree before either flow.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Widgets is reached through AbstractSMSContentNode, while the two flows are
                    // reached through AbstractNonQueueSMSContentNode. Every yield in this method
                    // names its metadata through one of these two types or through
                    // AbstractContentNode or AbstractNode.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    // Argument, IInputParametersConsumer, IObjectWithDestinationProperty and
                    // IObjectWithTypeConversions put SMSPatterns first, then Preparation and
                    // ScreenActions. SMSPatterns is searched only for types whose branch names it,
                    // so a type left out of those branches is never looked for in the patterns.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    // The two flows follow SMSPatterns in the usual Preparation-then-ScreenActions
                    // order, so for Argument the patterns collection is offered before either
                    // flow.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Argument ends with three items. Assignment, in the next branch, drops
                    // SMSPatterns and keeps only the two flow collections.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
                    // From here on, most listed types give the same result: two items, Preparation
                    // then ScreenActions. Any branch that differs is noted where it appears.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Assignment here and Nodes.Assign further down are separate types with
                    // separate branches. Both give Preparation then ScreenActions, but because
                    // matching is exact, neither branch covers the other.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference))
                {
                    // AttributeReference is offered Preparation and then ScreenActions. Because
                    // matching is exact, this branch serves no type derived from
                    // AttributeReference.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // A full enumeration for AttributeReference yields exactly 2 items, so
                    // counting the result gives 2. The same count holds for every branch below
                    // that names only Preparation and ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort))
                {
                    // AttributeSort, like AttributeReference, is offered no LocalVariables,
                    // InputParameters or Widgets; only the two flow collections are named as
                    // possible holders.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Enumerating this branch to the end gives 2 items, in the same order as the
                    // AbstractNode branch at the top.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    // AddSource is matched under its full DataSetOperations name. A type with the
                    // same short name in another namespace would not equal it and would fall
                    // through to the final else.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSource))
                {
                    // DataSource gives the same sequence as the AbstractDataSet and DataSet
                    // branches further down: Preparation, then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // DataSource is looked for in Preparation first, so a caller that stops at its
                    // first hit may never reach ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Filter))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Filter, like JoinCondition and AttributeSort, repeats the two-item pair.
                    // Each pair is a separate copy, so changing the common order means editing
                    // every such branch.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow is offered Preparation first, so a search that stops
                    // at its first hit for this type checks Preparation before ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // A full enumeration for AbstractPreparationFlow yields 2 items, while the
                    // AbstractScreenActionFlow branch just below yields 1.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractScreenActionFlow))
                {
                    // AbstractScreenActionFlow yields only ScreenActions, while
                    // AbstractPreparationFlow above yields both flow collections. A call for this
                    // type therefore never looks in Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction is tested as an exact interface type. A concrete action class passed
                    // as the type argument does not match this branch, even if it implements
                    // IAction.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // ICompositeWidget yields exactly what the AbstractWidget branch yields. The
                    // three yields are copied into each widget branch rather than shared, so a
                    // change to the widget collections must be repeated in all of them.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Ending with ScreenActions, ICompositeWidget gets 3 items, one more than the
                    // flow-only pair that most branches return.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination puts ScreenActions before Preparation. IDownloadAndOpenTarget,
                    // IInputParametersProvider, IInputOrOutputParameter, IInputParameter,
                    // IParameter and AbstractInputParameter use that same reversed order.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // IDestination gets no Widgets, SMSPatterns, Links or parameter collections.
                    // Only the two flows are offered, ScreenActions first.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // With ScreenActions yielded first, a search for IDownloadAndOpenTarget that
                    // stops at its first match looks in ScreenActions before Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // IHtmlElementWidget gives the same three collections as the other widget
                    // branches, Widgets first; LocalVariables and InputParameters are not offered.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Like every widget branch, IIfWidget ends with ScreenActions. None of these
                    // branches uses the reversed ScreenActions-then-Preparation order.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    // IInlineExpressionWidget is offered Widgets and the two flows, 3 items in
                    // all, and no parameter or variable collection.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // The parameter types put InputParameters first and never include
                    // LocalVariables. Local variables are searched only for types whose branch
                    // names LocalVariablesCollectionMetadata.
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // InputParameters is the only parameter collection named anywhere in this
                    // method. IInputOrOutputParameter is offered it plus the two flows, 3 items,
                    // and nothing else.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // Three items; IParameter further down yields this exact sequence.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // IInputParametersConsumer is offered SMSPatterns and the flows, but not
                    // InputParameters. IInputParametersProvider, in the next branch, gets only the
                    // two flows, in reversed order and without SMSPatterns.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the widest case and the only branch that yields all
                    // eight collections, including Metadata, which no other branch returns. A full
                    // enumeration gives 8 items: Metadata, SMSPatterns, Links, LocalVariables,
                    // InputParameters, Preparation, ScreenActions, Widgets.
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    // SMSPatterns is second, right after Metadata, so for IIntermediateObject the
                    // patterns are offered before Links and before any variable or parameter
                    // collection.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    // Links is reached through AbstractNode and is yielded by just three branches:
                    // this one, IObjectWithMetadata and Navigation. A caller gets it third here,
                    // first for IObjectWithMetadata, and as the only item for Navigation.
                    yield return AbstractNode.LinksCollectionMetadata;
                    // LocalVariables sits fourth of eight, after Links, so an in-order search for
                    // IIntermediateObject visits three collections before reaching it.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    // InputParameters is fifth of eight here. In every branch where LocalVariables
                    // also appears, LocalVariables comes directly before InputParameters.
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // Widgets comes last here, after both flows, while IObjectWithMetadata places
                    // it before them. The two branches share collections but not their order.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // IObjectWithCalculatedName gets 2 items, while IObjectWithWritableName
                    // further down gets 5; the two interfaces are answered independently.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking yields the same four collections as
                    // IObjectWithDefaultValue below, but with Preparation before ScreenActions,
                    // where the next branch has them the other way round.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // ITreeElementWithTypeHierarchyRoot and IObjectWithTypeProperty yield this
                    // exact four-item sequence too.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // Four items for IObjectWithDefaultValue. A search that stops at its first hit
                    // checks LocalVariables, then InputParameters, then ScreenActions, and only
                    // then Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields seven collections: the eight of
                    // IIntermediateObject without Metadata. The order also differs, with Links
                    // first and SMSPatterns last.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // Widgets sits fourth, after the two parameter-like collections and before
                    // both flows.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // SMSPatterns is yielded last, after both flows. Every other branch that names
                    // SMSPatterns puts it before Preparation and ScreenActions: second in
                    // IIntermediateObject, third in IObjectWithPropertiesReferedByName, and first
                    // in Argument and its group.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // IObjectWithPropertiesReferedByName includes SMSPatterns but not Widgets.
                    // IObjectWithWritableName and IReferedByName do the opposite: they include
                    // Widgets but not SMSPatterns.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // SMSPatterns is the third of five items here, after LocalVariables and
                    // InputParameters and ahead of both flows.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // IObjectWithTypeConversions starts with SMSPatterns, while
                    // IObjectWithTypeProperty in the next branch starts with LocalVariables and
                    // has no SMSPatterns at all.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Four items, with Preparation before ScreenActions; no Widgets are offered
                    // for IObjectWithTypeProperty.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // IObjectWithWritableLabel gets only the two flows, while
                    // IObjectWithWritableName in the next branch gets five collections, Widgets
                    // among them.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName and IReferedByName return the same five collections
                    // in the same order, and neither includes SMSPatterns or Links.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // Widgets is third here. IWatchable also puts it third, but it then lists
                    // Preparation before ScreenActions, whereas this branch lists ScreenActions
                    // first.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // IRecordCompositeWidget and IRecordListCompositeWidget are separate exact
                    // matches with identical three-item results.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // This branch and IObjectWithWritableName are separate copies of one five-item
                    // list, so editing one leaves the other unchanged.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement returns four collections, with InputParameters first.
                    // It omits LocalVariables, Widgets and Links, so only elements in these four
                    // collections are found for this type.
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // SMSPatterns is second, so for IReferenceableElement the patterns collection
                    // is offered right after InputParameters and before the flows.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
                {
                    // ISMSDestination yields only ScreenActions. Preparation is not searched for
                    // this type, unlike most other branches.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // ITableOperation, and ITestableObject in the next branch, both get the common
                    // Preparation-then-ScreenActions pair.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // ITreeElementWithTypeHierarchyRoot starts with LocalVariables and
                    // InputParameters, but unlike IWatchable further down it does not include
                    // Widgets.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // ITypeSuggestionsProvider is offered only the two flows, like ITableOperation
                    // and ITestableObject above.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // IWatchable returns five collections: local variables, input parameters,
                    // widgets and both flows. It leaves out SMSPatterns, Links and Metadata.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // Widgets follows the two parameter-like collections, so an in-order search
                    // for IWatchable visits LocalVariables, InputParameters and Widgets before any
                    // flow.
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // IWidget gives the same three items as AbstractWidget. A type that implements
                    // IWidget but is not named in a branch falls to the final else.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // JoinCondition, like Condition just below, is offered only the two flows.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Navigation))
                {
                    // Navigation is the only type that returns Links alone, with no flow
                    // collection searched. Condition, also in the Links namespace, returns the two
                    // flow collections and not Links.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // AbstractContentNode as a type argument is offered only the two flows, not
                    // SMSPatterns or Widgets.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // AbstractExecuteAction gets the common pair. A subclass of it reaches no
                    // collection unless it is named in its own branch.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    // AbstractGoToDestinationNode is offered the flows in the common order, not
                    // the reversed order used for IDestination.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // The query node types (AbstractQuery, AdvancedQuery, SimpleQuery) and their
                    // parameter and record types return only the two flow collections. They are
                    // never looked for among local variables or input parameters.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // AbstractSMSContentNode, through which Widgets and InputParameters are named,
                    // is itself offered only the two flows when used as the type argument.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // AbstractWebContentNode and AbstractWebInteractiveContentNode are matched
                    // separately, with identical two-item results.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // AdvancedQuery repeats the two-item result of AbstractQuery. The base branch
                    // above does not cover it, because the test is equality.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // End is offered Preparation then ScreenActions, the same as Start further
                    // down; neither node type is looked for in Links.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    // ErrorHandler and RaiseError are separate exact matches, and both yield
                    // Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // ExcelToRecordList and RecordListToExcel, further down, give the same
                    // sequence: Preparation, then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // JSONDeserialize and JSONSerialize are separate exact matches with the same
                    // two items.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS and QueueInteractiveSMS are searched for only in the two flow
                    // collections, never in SMSPatterns or Widgets.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // QueueInteractiveSMS is answered separately from this node's own type.
                    // InteractiveSMS has no branch here, so a call with it falls to the final
                    // else.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SMSDestination))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // The Nodes.SMSDestination class and the ISMSDestination interface get
                    // different answers: the class is offered both flows, Preparation first, while
                    // the interface branch yields ScreenActions alone.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Switch, If and ForEach all get this same two-item pair.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.SMSPattern))
                {
                    // SMSPattern maps only to its own collection. Patterns are never looked for in
                    // the flows, in Widgets or in Links.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // AbstractInputParameter gives the same three collections, in the same order,
                    // as IInputParameter. The query parameter types below do not include
                    // InputParameters at all.
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    // AbstractInputParameter, a class under Variables, is answered separately from
                    // the IInputParameter interface, even though both start with InputParameters.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // This branch ends with Preparation. IReferenceableElement, which also starts
                    // with InputParameters, ends with ScreenActions instead.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    // AdvancedQueryParameter and SimpleQueryParameter below need their own
                    // branches even though AbstractQueryParameter is listed, because the test is
                    // equality.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    // This is the last listed type. Any type not named in a branch above,
                    // including a subclass of a listed type, falls through to the final else and
                    // produces an empty sequence if the check there returns.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    // Because this is an iterator, the check in the final else runs on the first
                    // MoveNext, not when the method is called. For a type named in no branch, the
                    // returned enumerable is created without any check. Counting it then runs the
                    // check, and if the check returns normally the count is 0, so any exception it
                    // raises appears at enumeration time.
                    yield return ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                }
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }
    }
}
