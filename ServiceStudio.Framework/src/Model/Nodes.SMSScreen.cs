/*
 * Reports which child collections of an SMS screen node can hold elements of a requested model
 * type, as a lazily evaluated sequence of collection metadata. The single generic method tests the
 * type argument against a fixed table of model classes and interfaces, one after another, by exact
 * type identity. At the first match it yields that type's collections and stops. The collections
 * come from the screen's base node classes, plus a permissions collection read from SMSScreen
 * itself. A type that matches no branch yields nothing here and is handed to a shared check on
 * AbstractObject instead.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        #region SMSScreen

        public sealed partial class SMSScreen : AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestinationWithUrl, ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks
        {
            /// <summary>
            /// This is an iterator method, so its body runs only as the caller enumerates the
            /// result, and each new enumeration starts again from the first test. The type
            /// parameter is named Type, which hides System.Type inside the body, so every
            /// typeof(Type) below means the type argument. The tests use ==, so only the exact
            /// listed type matches. A class derived from Nodes.Assign, for example, does not reuse
            /// Assign's answer; it falls through to the final check. The order inside a branch is
            /// the order callers receive.
            /// </summary>
            [DebuggerNonUserCode] // Making debugging a bit easier
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // *** Extension Point: Extend AbstractObject.GetCollectionsThatMayHaveChildrenOfType<Type>() to add new child nodes ***
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the sequence has two entries, the preparation collection
                    // and then the screen actions collection. Both metadata objects are read from
                    // AbstractNonQueueSMSContentNode.
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // The yield break ends the sequence at the match. Without it, control would
                    // run through every later test, each of which is false for AbstractNode, and
                    // reach the AbstractObject check at the end after the two results were already
                    // yielded.
                    yield break;
                }
                // AbstractQueryRecord gets the same two-entry answer as AbstractNode, in the same
                // order: preparation first, screen actions second.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // The preparation collection is yielded first here, so a caller that stops
                    // after one element sees only it.
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AbstractVariable is the first branch with four entries: local variables, input
                // parameters, screen actions and then preparation, so Count() on the result is 4.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // The local variables metadata is read from AbstractContentNode and the input
                    // parameters metadata from AbstractSMSContentNode. Each collection's metadata
                    // is taken from the class it is read from here, not copied onto SMSScreen.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    // In this branch preparation comes after screen actions, the reverse of the
                    // AbstractNode branch. Code that relies on position must account for this.
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // AbstractWidget is the first branch to include the widgets collection, and it is
                // listed first, ahead of preparation and screen actions.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // The widgets metadata is read from AbstractSMSContentNode, the same class
                    // that supplies the input parameters metadata.
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Argument adds the SMS patterns collection ahead of preparation and screen
                // actions, giving three entries.
                if (typeof(Type) == typeof(Argument))
                {
                    // SMS patterns metadata comes from AbstractNonQueueSMSContentNode, alongside
                    // preparation and screen actions.
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Assignment yields only the preparation and screen actions pair.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AttributeReference gets the same preparation-then-screen-actions pair.
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AttributeSort matches only when the type argument is exactly AttributeSort, and
                // then yields the same pair.
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The nested type DataSetOperations.AddSource is compared like any other, by its
                // full identity, and yields preparation and screen actions.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // DataSource yields the same two collections as the query-related branches around
                // it.
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Filter gets the preparation and screen actions pair.
                if (typeof(Type) == typeof(Filter))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Flows.AbstractPreparationFlow yields both the preparation and the screen actions
                // collections, not only preparation.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Flows.AbstractScreenActionFlow is narrower than the preparation flow case: its
                // sequence has just one entry, the screen actions collection.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Because the test is exact, IAction matches only when the type argument is the
                // interface itself; a class implementing it is tested against its own branch, if
                // one exists.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget, like the other widget interfaces below, yields widgets, then
                // preparation, then screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IDestination yields screen actions before preparation, the reverse of most
                // two-entry branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget has the same reversed order as IDestination: screen
                // actions, then preparation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IHtmlElementWidget gets the three-entry widget answer: widgets, preparation,
                // screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IIfWidget gets the same three widget-related entries in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IInlineExpressionWidget repeats the widget answer of three entries.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter lists input parameters first, followed by screen actions
                // and then preparation. No local variables entry is yielded for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IInputParameter gives exactly the same three entries, in the same order, as
                // IInputOrOutputParameter.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer yields SMS patterns, preparation and screen actions,
                // the same set as Argument.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IInputParametersProvider yields only the screen actions and preparation pair, in
                // that order, without SMS patterns.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject has the widest answer: all nine collections this method ever
                // yields. Enumerating it returns nine entries, starting with the metadata
                // collection and ending with widgets.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // The metadata collection from AbstractContentNode is yielded only in this
                    // branch, so IIntermediateObject is the only type argument that reaches it.
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    // Permissions is the only metadata here read from SMSScreen itself. It appears
                    // only in the IIntermediateObject and IObjectWithMetadata branches.
                    yield return SMSScreen.PermissionsCollectionMetadata;
                    // The links metadata is read from ServiceStudio.Model.AbstractNode rather than
                    // from one of the Nodes base classes.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName gets the same two-entry answer.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields four entries: local variables, input
                // parameters, preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // This is the same set as AbstractVariable, but here preparation comes before
                    // screen actions.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue matches AbstractVariable in both set and order: local
                // variables, input parameters, screen actions, preparation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty yields SMS patterns, preparation and screen
                // actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache yields only the preparation and screen actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields eight entries: every collection from the
                // IIntermediateObject branch except the metadata collection, in a different order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Links is the first entry here, whereas in the IIntermediateObject branch it
                    // comes fourth.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    // Permissions is last in this branch's sequence.
                    yield return SMSScreen.PermissionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName yields five entries: local variables, input
                // parameters, SMS patterns, preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeConversions yields SMS patterns, preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty yields the four variable-related entries, with
                // preparation before screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields just the preparation and screen actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableName yields five entries: local variables, input parameters,
                // widgets, screen actions and preparation. It covers both variables and widgets.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IParameter yields input parameters, screen actions and preparation, the same as
                // IInputParameter.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IRecordCompositeWidget yields the three widget-related entries.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IRecordListCompositeWidget yields the same three widget-related entries as
                // IRecordCompositeWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IReferedByName yields the same five entries, in the same order, as
                // IObjectWithWritableName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields input parameters, SMS patterns, preparation and
                // screen actions, four in all. It has no local variables or widgets entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ISMSDestination yields a single entry, screen actions. IDestination, by
                // contrast, also yields preparation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ITableOperation yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ITestableObject yields the same pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ITreeElementWithTypeHierarchyRoot yields the four variable-related entries:
                // local variables, input parameters, preparation, screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ITypeSuggestionsProvider yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IWatchable yields five entries: local variables, input parameters, widgets,
                // preparation and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IWidget yields widgets, preparation and screen actions, like the concrete
                // AbstractWidget branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // JoinCondition yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Links.Condition yields preparation and screen actions. Unlike Links.Navigation,
                // it yields no links collection.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Links.Navigation yields only the links collection; none of the flow collections
                // are listed for it.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractContentNode yields preparation and screen actions. SMSScreen's own
                // base class names are tested here too, as possible child types.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractDataSet yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractExecuteAction yields the same pair.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractGoToDestinationNode yields the same pair.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractQuery yields preparation and screen actions. Its concrete forms
                // AdvancedQuery and SimpleQuery have branches of their own further down.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractSMSContentNode yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractWebContentNode yields the same pair.
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractWebInteractiveContentNode yields the same pair.
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AdvancedQuery yields preparation and screen actions. It is matched here
                // and does not fall back to the AbstractQuery branch.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Assign yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Comment yields the same pair.
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.DataSet yields the same pair, as does AbstractDataSet above.
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.End yields preparation and screen actions.
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ErrorHandler yields the same pair.
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ExcelToRecordList yields the same pair.
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ForEach yields the same pair.
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Worked case: with Nodes.If as the type argument, enumeration fails every earlier
                // test, matches here, yields preparation and then screen actions, and stops, so
                // Count() is 2.
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.JSONDeserialize yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.JSONSerialize yields the same pair.
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.QueueBulkSMS yields the same pair.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.QueueInteractiveSMS yields the same pair.
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.RaiseError yields the same pair.
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.RecordListToExcel yields the same pair.
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.SimpleQuery yields preparation and screen actions.
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.SMSDestination yields both preparation and screen actions, whereas the
                // ISMSDestination interface branch yields only screen actions.
                if (typeof(Type) == typeof(Nodes.SMSDestination))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Start yields the preparation and screen actions pair.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Switch yields the same pair.
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord yields the same pair.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // SMSPattern yields only the SMS patterns collection, one entry.
                if (typeof(Type) == typeof(SMSPattern))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractInputParameter yields input parameters, screen actions and
                // preparation, the same as the IInputParameter interface branch.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractQueryParameter yields only preparation and screen actions,
                // with no input parameters entry.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Variables.AdvancedQueryParameter yields the same pair as AbstractQueryParameter.
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Variables.SimpleQueryParameter yields the same pair as AbstractQueryParameter.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return Nodes.AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Control reaches this call only when no branch matched, because every branch ends
                // with yield break. The sequence then ends with no elements unless this call
                // throws. It runs only when the caller enumerates this far, not when the method is
                // first called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        #endregion
    }
}
