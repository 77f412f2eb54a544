/*
 * Maps a model type, given as the generic argument, to the collection metadata entries that web
 * screens list for that type, returned as a lazily evaluated sequence. The method is an iterator:
 * each branch compares the type argument for equality with one class or interface, yields one or
 * more static metadata members declared on WebScreen or on its base node classes, and ends with
 * yield break. The comparison is exact equality, not assignability, so a subclass or an
 * implementing type matches only when it has its own branch. When no branch matches, enumeration
 * reaches a call to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector with the type and
 * then ends with no items. No state is kept, and the same static metadata member is returned for
 * many different type arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Internal.Db;
using SkiaSharp;
using BridaNia.ObjectKeys;

using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Represents a web screen.
        /// </summary>
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode,
            BridaNia.Model.UI.Web.IWebScreen,
            ServiceStudio.Model.Interfaces.IWebScreen,
            ServiceStudio.PluginAPI.Model.UI.IWebScreen,
            ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            //////////////////////////////////////////////////////////////////////////////
            //// collections metadata
            //////////////////////////////////////////////////////////////////////////////
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Inside this method the name Type means the generic parameter, not System.Type,
                // so every typeof(Type) here is the caller's type argument. The body is deferred:
                // none of these comparisons runs until the caller starts enumerating, and calling
                // the method without enumerating its result runs no test and never reaches the
                // final check. Every type tested here appears in a single branch, so reordering
                // the branches changes only how many comparisons run before a match, not what is
                // yielded.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    // Each yield break ends the iterator right after a match. Without it, control
                    // would go on testing the remaining branches, none of which can match the same
                    // type, and would then reach the final check call even though a match was
                    // already found.
                    yield break;
                }
                // AbstractVariable yields two entries, local variables first and input parameters
                // second, so a caller sees the entries in the order they are listed here. Example:
                // enumerating GetCollectionsMetadata<AbstractVariable>() gives
                // LocalVariablesCollectionMetadata, then InputParametersCollectionMetadata, then
                // stops.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // Only the exact type AbstractWidget matches here. Concrete widget classes such as
                // Button or Container do not inherit this branch through equality, which is why
                // each of them has a branch of its own further down that yields the same widgets
                // entry.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // ExtendedProperty is the only concrete class mapped to the extended properties
                // member declared on WebScreen itself rather than on a base node class.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Preparation flows map to the preparation collection alone; they are kept apart
                // from screen action flows, which map to a different member in the next branches.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // AbstractScreenActionFlow and WebScreenAction both yield the screen actions
                // entry. Both branches are needed because equality does not follow inheritance:
                // asking with WebScreenAction would otherwise fall through every test and end
                // empty.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.WebScreenAction))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IAction spans both flow collections and yields preparation before screen
                // actions, so for this argument the sequence has exactly two items in that order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // This run of interface branches each yields only the widgets entry. Each
                // interface is tested on its own because an interface type argument matches only
                // the branch that names it exactly.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // The destination interfaces below yield only the screen actions entry, not the
                // preparation entry, unlike IAction above, so a caller asking by a destination
                // interface never sees the preparation collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IExecutableWebDestination and IExecutableWebDestinationWithNoOutputs are tested
                // separately and give the same single entry; asking with one never matches the
                // other's branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter, IInputParameter and, further down, IParameter and
                // AbstractInputParameter all map to the input parameters entry alone, so none of
                // them yields local variables, unlike AbstractVariable.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // The input parameters consumer interface maps to widgets, while the provider
                // interface in the next branch maps to screen actions; the two are not
                // interchangeable despite the similar names.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject yields five entries: metadata, style sheets, JavaScript,
                // permissions and extended properties, in that order. It is the only branch that
                // yields MetadataCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.WebScreen.PermissionsCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Three entries come back here in the order widgets, JavaScript, extended
                // properties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Change tracking yields seven entries, covering local variables, style sheets,
                // widgets, input parameters, JavaScript, preparation and screen actions, in that
                // order; it leaves out links, permissions and extended properties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields the longest sequence in the method, ten entries, and
                // is one of only two branches that yield the links entry. Its items are the seven
                // change tracking entries in the same relative order, with links placed first and
                // permissions and extended properties appended last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // LinksCollectionMetadata is declared on AbstractNode, not on the content node
                    // classes the other entries come from.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return Nodes.WebScreen.PermissionsCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Properties referred by name, type property and writable name give local
                // variables, widgets and input parameters in that order; only the writable name
                // branch adds screen actions as a fourth entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IParameter maps to input parameters alone, matching the other parameter
                // interfaces above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IReferedByName yields the same four entries in the same order as
                // IObjectWithWritableName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Referenceable elements yield style sheets, widgets, input parameters and
                // extended properties, leaving out local variables and screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return Nodes.WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // ITreeElementWithTypeHierarchyRoot, and IWatchable below it, return the
                // variable-holding entries; IWatchable also includes widgets between local
                // variables and input parameters.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IWebDestination maps to screen actions only, in line with the other destination
                // interfaces.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Links.Navigation is the second branch that yields the links entry, and here it
                // is the only item.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter gets input parameters only, while its listed parent
                // AbstractVariable also gets local variables; equality keeps the two results
                // apart.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // WebStyleSheet needs its own branch even though AbstractStyleSheet is tested
                // first, since an exact-type test on the base class does not match the subclass.
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // IAbstractTable is named through WebWidgetInterfaces here, a different nested
                // scope from the Interfaces members tested above, and it yields the widgets entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // From here to the last branch each concrete or abstract widget class yields the
                // single widgets entry. A widget class that is not listed gets no entry from this
                // method, even if it derives from AbstractWidget.
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Example: GetCollectionsMetadata<WebWidgets.Button>() runs the equality tests in
                // order until this one matches, yields WidgetsCollectionMetadata once, and then
                // stops without reaching the final check.
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // WebBlockInstance is tested apart from AbstractWebBlockInstance and
                // IWebBlockInstanceWidget; each of the three yields the same widgets entry only
                // when named exactly.
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch above matched, and only when the caller enumerates
                // that far. Its result is not used; once it returns, the iterator ends, so an
                // unmatched type argument gives an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
