/*
 * Maps a requested model type to the WebBlock collection metadata entries associated with it, and
 * returns them as a lazily evaluated sequence. Each branch compares typeof(Type) for exact
 * equality against one class or interface. The first match yields that branch's fixed entries in a
 * set order, then stops. A type with no branch yields nothing, after being passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Several entries are static members
 * reached through base node classes, so the same metadata object can be returned for many
 * unrelated type arguments.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode
        {
            /// <summary>
            /// The new modifier hides an inherited static GetMetadataFor, so which version runs
            /// depends on the class named at the call site, as with any static member. Because this
            /// is an iterator, none of the checks run until the sequence is enumerated. Matching
            /// uses ==, not IsAssignableFrom, so a subclass or implementer gets nothing unless it
            /// has its own branch. For example, GetMetadataFor&lt;IWidget&gt;() and
            /// GetMetadataFor&lt;WebWidgets.Button&gt;() each yield the widgets entry through
            /// separate branches.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> GetMetadataFor<Type>() where Type: global::ServiceStudio.PluginAPI.Model.IModelObject
            {
                // Each single-entry branch pairs one yield with yield break, so a matched type
                // never falls through to later checks or to the fallback call at the end.
                if (typeof(Type) == typeof(AbstractActionSignature)) { yield return CustomEventsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractStyleSheet)) { yield return AbstractWebContentNode.StyleSheetCollectionMetadata; yield break; }
                // AbstractVariable yields five entries in this order: local variables, input
                // parameters, reference parameters, custom runtime properties, valid runtime
                // property. Callers enumerating the result see them in exactly this sequence.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    // ReferenceParametersCollectionMetadata is qualified with WebBlock itself,
                    // while the other entries are reached through the base classes that declare
                    // them. All are static, so the same instances come back on every call.
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                // The widgets entry answers the widget base class and, further down, most widget
                // interfaces and concrete widget classes. This list is the only route by which a
                // widget type reaches it.
                if (typeof(Type) == typeof(AbstractWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) { yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata; yield break; }
                // Both the abstract screen action flow type and WebScreenAction resolve to the
                // screen actions entry. Because matching is exact, each type argument needs its
                // own branch to reach it.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) { yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Flows.WebScreenAction)) { yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata; yield break; }
                // IAction yields four entries: preparation, screen actions, on-submit action,
                // custom events. Preparation is first, so a consumer taking only the first element
                // of the sequence gets preparation, not screen actions.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // The interfaces from here to the end of the interface block resolve mostly to the
                // widgets entry alone. The exceptions are those answering with action, parameter
                // or event collections.
                if (typeof(Type) == typeof(IAjaxRefreshTarget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IClientSideDestination)) { yield return CustomEventsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICompositeWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomEvent)) { yield return CustomEventsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomEventsConsumer)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomObject)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IDestination, IExecutableWebDestination, IExecutableWebDestinationWithNoOutputs,
                // IInputParametersProvider and IWebDestination all yield the same pair: screen
                // actions, then custom events. Changing one does not change the others.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) { yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IExecutableWebDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // This branch duplicates the executable destination branch above. Since comparison
                // is exact, the two interfaces do not share a result unless both are listed.
                if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IInputOrOutputParameter, IInputParameter, IParameter and
                // Variables.AbstractInputParameter each yield only the input parameters entry.
                // Local variables and reference parameters are not returned for them.
                if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParameter)) { yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break; }
                // IInputParametersConsumer resolves to widgets, not to input parameters. Only
                // IInputParametersProvider, two branches later, returns action-related
                // collections.
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only branch that yields MetadataCollectionMetadata.
                // It is also one of only two branches, with IObjectWithMetadata, that yield the
                // on-render JavaScript entry. Its four entries are metadata, style sheets,
                // JavaScript, on-render JavaScript.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield break;
                }
                // IObjectThatMayContainJavaScript yields widgets before JavaScript. Unlike
                // IIntermediateObject, it does not include style sheets or on-render JavaScript.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IObjectWithChangeTracking yields ten entries. It leaves out the links, valid
                // runtime property, on-render JavaScript and custom events entries that
                // IObjectWithMetadata includes.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields only local variables and input parameters, in
                // that order. Reference parameters and runtime properties are not part of its
                // result.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata gives the widest result, thirteen entries. It is one of only
                // two branches, with Links.Navigation, that yield LinksCollectionMetadata, and
                // that entry comes first.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName, IObjectWithTypeProperty and IWatchable each
                // yield the same six entries in the same order. They are the AbstractVariable set
                // with widgets inserted second.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableName and IReferedByName each yield eight entries. That is the
                // six-entry set above, plus screen actions after input parameters and custom
                // events at the end.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IParameter resolves to input parameters only, even though reference parameters
                // are returned separately under IReferenceParameter. A caller asking for
                // IParameter therefore does not see the reference parameters entry.
                if (typeof(Type) == typeof(IParameter)) { yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRecordCompositeWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRecordListCompositeWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferableWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IReferedByName keeps the same order as IObjectWithWritableName. Keeping both
                // lists identical keeps their enumeration results interchangeable.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields seven entries: style sheets first, no local
                // variables and no screen actions. This differs from the IReferedByName result
                // despite the similar name.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IReferenceParameter is the single-entry route to
                // WebBlock.ReferenceParametersCollectionMetadata. Every other route to that entry
                // returns it alongside variables or widgets.
                if (typeof(Type) == typeof(IReferenceParameter)) { yield return WebBlock.ReferenceParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceParametersConsumer)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // ITreeElementWithTypeHierarchyRoot yields the same five entries, in the same
                // order, as the AbstractVariable branch. It includes no widgets entry.
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IWatchable duplicates the six-entry result of IObjectWithTypeProperty. Editing
                // one list does not update the other.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // IWebDestination repeats the destination pair of screen actions followed by
                // custom events.
                if (typeof(Type) == typeof(IWebDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // IWidget and IWidgetWithVariables both resolve to widgets only. The variables in
                // IWidgetWithVariables do not pull in the local variables entry.
                if (typeof(Type) == typeof(IWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWidgetWithVariables)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // Links.Navigation yields only the links entry. It is the other branch, besides
                // IObjectWithMetadata, that returns LinksCollectionMetadata.
                if (typeof(Type) == typeof(Links.Navigation)) { yield return AbstractNode.LinksCollectionMetadata; yield break; }
                // The class Variables.AbstractInputParameter is matched separately from the
                // IInputParameter interface. Exact comparison does not link a class to the
                // interfaces it implements.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break; }
                // WebBlockCustomEvent and ICustomEvent both yield the custom events entry, through
                // separate branches.
                if (typeof(Type) == typeof(WebBlockCustomEvent)) { yield return CustomEventsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebStyleSheet)) { yield return AbstractWebContentNode.StyleSheetCollectionMetadata; yield break; }
                // From here on, concrete and abstract widget classes are matched one by one, each
                // to the widgets entry alone. A widget class absent from this list falls through
                // to the final call and yields nothing.
                if (typeof(Type) == typeof(IAbstractTable)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.Button)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // The Model. prefix only changes how the name is written. The check is still exact
                // equality with that single type.
                if (typeof(Type) == typeof(Model.WebWidgets.ComboBox)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.Container)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.EditRecord)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.Image)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.Input)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(WebWidgets.InputFilename)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.Link)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.ListBox)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.ListRecords)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.Placeholder)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.ShowRecord)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Model.WebWidgets.TableRecords)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // This is the last widget class in the list. A type argument such as a subclass of
                // WebBlockInstance does not match here and continues to the fallback.
                if (typeof(Type) == typeof(Model.WebWidgets.WebBlockInstance)) { yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break; }
                // Reached only when enumeration passes every branch without a match. The check
                // runs once, when the caller first advances the enumerator, and the sequence then
                // ends with no elements unless that call throws.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
