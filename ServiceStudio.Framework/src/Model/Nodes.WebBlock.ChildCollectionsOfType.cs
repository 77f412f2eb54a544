/*
 * Reports, for a WebBlock, which of its child collections may hold children of a given model type,
 * as a sequence of CollectionMetadata objects. The single iterator method tests the generic type
 * argument against a fixed list of types by exact equality, one if-block per type, and yields that
 * type's metadata objects in a fixed order before stopping. Some metadata values are statics
 * reached through AbstractWebContentNode, Nodes.AbstractContentNode or AbstractNode, and others
 * are named unqualified. A type argument with no branch yields nothing itself and reaches a call
 * to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector with that type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Common;
using BridaNia.Model.UI;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using static global::ServiceStudio.Model.WebWidgetEvents;
using WebBlock = ServiceStudio.Model.Nodes.WebBlock;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock
        {

            /// <summary>
            /// This is an iterator, so its body does not run when the method is called; it runs
            /// only when the returned sequence is first enumerated, and it starts again from the
            /// top on each new enumeration. Inside the method the generic parameter is named Type,
            /// which hides System.Type, so every typeof(Type) below is the caller's type argument
            /// and not System.Type. DebuggerNonUserCode lets a debugger using Just My Code step
            /// over the body. The override is sealed, and WebBlock is sealed too, so no subclass
            /// can change this answer.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch compares Type objects with ==, so it matches one exact type only. A
                // type argument that derives from or implements a listed type but is not itself
                // listed matches no branch. Because matching is exact, at most one branch applies
                // to a call, so the order of these if-blocks changes no result. A second block
                // testing a type already tested above it would never run. The method takes no
                // instance argument; the answer depends only on the closed type argument.
                if (typeof (Type) == typeof (AbstractActionSignature))
                {
                    // For AbstractActionSignature the only candidate is
                    // CustomEventsCollectionMetadata. Interfaces.IClientSideDestination,
                    // Interfaces.ICustomEvent and WebBlockCustomEvent further down get the same
                    // one-element answer.
                    yield return CustomEventsCollectionMetadata;
                    // yield break ends the sequence right after this branch's items. Without it,
                    // control would run on through the remaining tests, none of which can match,
                    // and reach the final CheckIfTypeIsInTypesForESpaceElementSelector call, which
                    // in this method only unmatched types reach. Each branch below closes with the
                    // same statement.
                    yield break;
                }
                
                // AbstractNode, and many node, query and flow types below, yield the same three
                // items in this order: PreparationCollectionMetadata,
                // ScreenActionsCollectionMetadata, OnSubmitActionCollectionMetadata. Later
                // comments call this the three-item set. Enumerating for AbstractNode gives
                // exactly three elements. No widgets, local variables or stylesheet metadata is
                // offered for this type.
                if (typeof (Type) == typeof (AbstractNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // AbstractQueryRecord gets the three-item set. Matching is exact, so this entry
                // stands on its own: the AbstractNode entry above does not answer for
                // AbstractQueryRecord, whatever the relation between the two types.
                if (typeof (Type) == typeof (AbstractQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Stylesheets are looked for only in
                // AbstractWebContentNode.StyleSheetCollectionMetadata, reached through its
                // qualified name. WebStyleSheet near the end gets the same one-element answer.
                if (typeof (Type) == typeof (AbstractStyleSheet))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                
                // AbstractVariable yields nine items. Worked count: 1 LocalVariables, 2
                // InputParameters, 3 ReferenceParameters, 4 CustomRuntimeProperties, 5
                // ValidRuntimeProperty, 6 ScreenActions, 7 OnSubmitAction, 8 CustomEvents, 9
                // Preparation. Preparation comes last here although it leads the three-item set,
                // so the order of elements differs from branch to branch. Widgets and StyleSheet
                // metadata are not part of this answer.
                if (typeof (Type) == typeof (AbstractVariable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                
                // AbstractWidget yields four items:
                // AbstractWebContentNode.WidgetsCollectionMetadata first, then the three-item set.
                // The same four items in the same order are given for Argument, ICompositeWidget,
                // IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                // IInputParametersConsumer, IObjectWithCalculatedName, IObjectWithTypeConversions,
                // IRecordCompositeWidget, IRecordListCompositeWidget and IWidget.
                if (typeof (Type) == typeof (AbstractWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Argument has its own entry with the same four-item answer as AbstractWidget,
                // with WidgetsCollectionMetadata first, because no type is answered through
                // another type's entry.
                if (typeof (Type) == typeof (Argument))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Assignment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (AttributeReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (AttributeSort))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // CustomEventHandler, like CustomProperty and ExtendedProperty below it, is looked
                // for only in the widgets collection. The sequence has exactly one element,
                // AbstractWebContentNode.WidgetsCollectionMetadata, and none of the three-item
                // set.
                if (typeof (Type) == typeof (CustomEventHandler))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (CustomProperty))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // DataSetOperations.AddSource is a nested type named through its containing type,
                // and it gets the three-item set. Exact matching means this nested type needs an
                // entry of its own.
                if (typeof (Type) == typeof (DataSetOperations.AddSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (DataSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (ExtendedProperty))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Filter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // For Flows.AbstractPreparationFlow all three members of the three-item set are
                // yielded. Flows.AbstractScreenActionFlow, tested next, yields only
                // ScreenActionsCollectionMetadata. For example, enumerating for
                // AbstractPreparationFlow gives 3 elements, and enumerating for
                // AbstractScreenActionFlow gives 1.
                if (typeof (Type) == typeof (Flows.AbstractPreparationFlow))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Flows.AbstractScreenActionFlow))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                // Flows.WebScreenAction gets the same single ScreenActions result as
                // AbstractScreenActionFlow. It is listed on its own because each type is matched
                // only by its own entry.
                if (typeof (Type) == typeof (Flows.WebScreenAction))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                // Interfaces.IAction yields the three-item set plus CustomEventsCollectionMetadata
                // as a fourth element. Custom events are therefore offered for IAction, but not
                // for the plain node types that get only the three-item set.
                if (typeof (Type) == typeof (Interfaces.IAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IAjaxRefreshTarget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IClientSideDestination))
                {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ICompositeWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ICustomEvent))
                {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ICustomEventsConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ICustomObject))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // Interfaces.IDestination yields four items: ScreenActions and CustomEvents first,
                // then Preparation and OnSubmitAction. Compare IClientSideDestination above, which
                // gets only custom events, and IWebDestination and the two
                // IExecutableWebDestination interfaces, which get ScreenActions and CustomEvents
                // only.
                if (typeof (Type) == typeof (Interfaces.IDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IDownloadAndOpenTarget gets the three members of the three-item set in another
                // order (ScreenActions, Preparation, OnSubmitAction) and no CustomEvents.
                if (typeof (Type) == typeof (Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Both executable web destination interfaces get exactly two items,
                // ScreenActionsCollectionMetadata and then CustomEventsCollectionMetadata. This is
                // the same answer as Interfaces.IWebDestination further down.
                if (typeof (Type) == typeof (Interfaces.IExecutableWebDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IIfWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // The parameter types share a five-item answer: InputParametersCollectionMetadata
                // first, then ScreenActions, CustomEvents, Preparation and OnSubmitAction.
                // IInputParameter, IParameter and Variables.AbstractInputParameter get the same
                // list in the same order. ReferenceParametersCollectionMetadata is not in it;
                // Interfaces.IReferenceParameter has its own entry below.
                if (typeof (Type) == typeof (Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IInputParametersProvider gets the same four items, in the same order, as
                // IDestination. Unlike IInputParametersConsumer, it gets no
                // WidgetsCollectionMetadata and does not include
                // InputParametersCollectionMetadata.
                if (typeof (Type) == typeof (Interfaces.IInputParametersProvider))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Interfaces.IIntermediateObject has the largest answer in this method: fourteen
                // items. It is the only branch that yields
                // Nodes.AbstractContentNode.MetadataCollectionMetadata. Of all the metadata values
                // named in this method, ReferenceParametersCollectionMetadata is the only one it
                // leaves out. Preparation sits eighth here, so callers that stop early see a
                // different prefix than for smaller answers.
                if (typeof (Type) == typeof (Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // IIntermediateObjectWithCommands gets only the widgets collection, far fewer than
                // IIntermediateObject's fourteen. Each interface is answered by its own entry,
                // whatever the relation between the two interfaces.
                if (typeof (Type) == typeof (Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IObjectThatMayContainJavaScript gets two items: WidgetsCollectionMetadata and
                // JavaScriptCollectionMetadata. OnRenderJavascriptCollectionMetadata is not among
                // them; only IIntermediateObject and IObjectWithMetadata yield it.
                if (typeof (Type) == typeof (Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithChangeTracking yields eleven items. Compared with IObjectWithMetadata
                // below, it adds ReferenceParametersCollectionMetadata and leaves out
                // LinksCollectionMetadata, ValidRuntimePropertyCollectionMetadata and
                // OnRenderJavascriptCollectionMetadata (13 − 3 + 1 = 11).
                if (typeof (Type) == typeof (Interfaces.IObjectWithChangeTracking))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithDefaultValue yields six items: LocalVariables, InputParameters,
                // ScreenActions, OnSubmitAction, CustomEvents and Preparation. It gets no widgets,
                // no reference parameters and neither runtime property collection.
                if (typeof (Type) == typeof (Interfaces.IObjectWithDefaultValue))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithDestinationProperty gets the same four members as AbstractWidget, but
                // WidgetsCollectionMetadata comes last instead of first.
                if (typeof (Type) == typeof (Interfaces.IObjectWithDestinationProperty))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IObjectWithLicensedCache))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithMetadata yields thirteen items and, despite its name, not
                // MetadataCollectionMetadata. It is one of three types that yield
                // AbstractNode.LinksCollectionMetadata; the other two are IIntermediateObject and
                // Links.Navigation.
                if (typeof (Type) == typeof (Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithPropertiesReferedByName, IObjectWithTypeProperty and IWatchable get
                // the same ten items in the same order: local variables, widgets, input
                // parameters, reference parameters, both runtime property collections, then
                // Preparation, ScreenActions, OnSubmitAction and CustomEvents. None of them gets
                // stylesheet, JavaScript or links metadata.
                if (typeof (Type) == typeof (Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IObjectWithTypeProperty))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithWritableLabel gets only the three-item set, unlike
                // IObjectWithWritableName just below, which gets ten items.
                if (typeof (Type) == typeof (Interfaces.IObjectWithWritableLabel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IObjectWithWritableName, and IReferedByName further down, yield the same ten
                // collections as IObjectWithPropertiesReferedByName in another order.
                // ScreenActions moves up to fourth, CustomEvents comes eighth, and Preparation and
                // OnSubmitAction come last.
                if (typeof (Type) == typeof (Interfaces.IObjectWithWritableName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IPlaceholderWidget is looked for only in the widgets collection.
                // IServerPlaceholderWidget and WebWidgets.Placeholder get the same one-element
                // answer through their own entries.
                if (typeof (Type) == typeof (Interfaces.IPlaceholderWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IReferableWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // IReferenceableElement yields ten items: the set given to IReferedByName with
                // StyleSheet metadata in place of LocalVariables, led by StyleSheet and Widgets.
                if (typeof (Type) == typeof (Interfaces.IReferenceableElement))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Interfaces.IReferenceParameter is the only type whose whole answer is
                // ReferenceParametersCollectionMetadata.
                if (typeof (Type) == typeof (Interfaces.IReferenceParameter))
                {
                    yield return ReferenceParametersCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IReferenceParametersConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // IRefreshQueryTarget gets the three-item set, while the Nodes.RefreshQuery node
                // further down gets only ScreenActionsCollectionMetadata.
                if (typeof (Type) == typeof (Interfaces.IRefreshQueryTarget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IServerPlaceholderWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ITableOperation))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ITestableObject))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // ITreeElementWithTypeHierarchyRoot yields nine items: the IObjectWithTypeProperty
                // list without WidgetsCollectionMetadata, with the remaining order unchanged.
                if (typeof (Type) == typeof (Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.ITypeSuggestionsProvider))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IValidationWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IWatchable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IWebBlockInstanceWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // Interfaces.IWebDestination gets ScreenActions and CustomEvents.
                // Nodes.WebDestination further down is a separate entry with a different answer,
                // Preparation and ScreenActions, so each name has to be checked at its own branch.
                if (typeof (Type) == typeof (Interfaces.IWebDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Interfaces.IWidgetWithVariables))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (JoinCondition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Links.Condition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Links.Navigation is looked for only in AbstractNode.LinksCollectionMetadata.
                // Links.Condition above gets the three-item set and no links metadata.
                if (typeof (Type) == typeof (Links.Navigation))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                
                // Nodes.AbstractContentNode gets the three-item set, although its own static
                // metadata for local variables and metadata is yielded by other branches.
                if (typeof (Type) == typeof (Nodes.AbstractContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (AbstractDataSet))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractExecuteAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractGoToDestinationNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractQuery))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractSMSContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractWebContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.AdvancedQuery))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Nodes.AjaxRefresh yields only ScreenActionsCollectionMetadata.
                // Nodes.RefreshQuery, NRNodes.TriggerEvent, Variables.AbstractOutputParameter,
                // Flows.AbstractScreenActionFlow and Flows.WebScreenAction get the same single
                // answer.
                if (typeof (Type) == typeof (Nodes.AjaxRefresh))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.Assign))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.Comment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.DataSet))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Nodes.Download yields two items, Preparation and ScreenActions, with no
                // OnSubmitActionCollectionMetadata. Nodes.WebDestination gets the same pair in the
                // same order.
                if (typeof (Type) == typeof (Nodes.Download))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                // Nodes.End gets the full three-item set. Worked trace: enumerating
                // GetCollectionsThatMayHaveChildrenOfType<Nodes.End>() fails every test above,
                // matches here, yields Preparation, ScreenActions and OnSubmitAction, and then
                // stops. The fallback call at the end is not reached.
                if (typeof (Type) == typeof (Nodes.End))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.ErrorHandler))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.ExcelToRecordList))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.ForEach))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.If))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.JSONDeserialize))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.JSONSerialize))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // The two SMS queue nodes, like Nodes.AbstractSMSContentNode above, get the
                // three-item set, each through its own entry.
                if (typeof (Type) == typeof (Nodes.QueueBulkSMS))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.QueueInteractiveSMS))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.RaiseError))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.RecordListToExcel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.RefreshQuery))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.SimpleQuery))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.Start))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.Switch))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Nodes.WebDestination))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                // NRNodes.TriggerEvent comes from another nested container and is matched by its
                // own exact type. It gets only ScreenActions metadata.
                if (typeof (Type) == typeof (NRNodes.TriggerEvent))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (ReferenceParameterArgument))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (SimpleQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                // Variables.AbstractOutputParameter gets ScreenActions metadata only, while
                // Variables.AbstractInputParameter above gets the five-item parameter answer that
                // starts with InputParametersCollectionMetadata.
                if (typeof (Type) == typeof (Variables.AbstractOutputParameter))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                
                // The query parameter types (AbstractQueryParameter, AdvancedQueryParameter,
                // SimpleQueryParameter) each get the three-item set through separate entries.
                if (typeof (Type) == typeof (Variables.AbstractQueryParameter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Variables.AdvancedQueryParameter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (Variables.SimpleQueryParameter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebBlockCustomEvent))
                {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebStyleSheet))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                
                // The two widget event types, AbstractSubmitWidgetOnClickEvent and OnNotify, are
                // looked for only in the widgets collection and get none of the flow-related
                // metadata.
                if (typeof (Type) == typeof (WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgetEvents.OnNotify))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // IAbstractTable is named through the nested WebWidgetInterfaces container inside
                // Interfaces. Its answer is the widgets collection alone.
                if (typeof (Type) == typeof (Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.AbstractSingleRecordTable))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.AbstractSubmitWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.AbstractWebBlockInstance))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // Each concrete widget type from here to the end is answered only with
                // WidgetsCollectionMetadata, not with the four-item AbstractWidget answer. For
                // example, Button gives 1 element and AbstractWidget gives 4. Because matching is
                // exact, a widget type needs its own line here to get any answer.
                if (typeof (Type) == typeof (WebWidgets.Button))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.ComboBox))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.Container))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.CustomWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.EditRecord))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.Image))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.InlineExpression))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.Input))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.InputFilename))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.Link))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.ListBox))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.ListRecords))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.Placeholder))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.ShowRecord))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                if (typeof (Type) == typeof (WebWidgets.TableRecords))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                
                // WebWidgets.WebBlockInstance is the last tested type. Like
                // AbstractWebBlockInstance and IWebBlockInstanceWidget, it gets only the widgets
                // collection.
                if (typeof (Type) == typeof (WebWidgets.WebBlockInstance))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                // Control reaches this call only when no branch matched the type argument, since
                // every matching branch ends with yield break. The method yields no element for
                // such a type, and this call runs with it only when the caller starts enumerating,
                // not when the method is invoked.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
