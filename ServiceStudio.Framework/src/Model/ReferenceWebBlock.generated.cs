/*
 * Answers, for a type given as a generic argument, which of ReferenceWebBlock's collection
 * metadata entries to walk, with one exact-type branch per known type. Enumeration goes through
 * the chain of checks until one type matches. It then yields that branch's entries in written
 * order and stops. When no branch matches, the type is passed to
 * CheckIfTypeIsInTypesForESpaceElementSelector. The using aliases bind IInputParameter, IParameter
 * and IWidget to the ServiceStudio.Model.Interfaces definitions, so the typeof tests compare
 * against those types.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model;

public sealed partial class ReferenceWebBlock: AbstractReferenceWebBlock, IFlowNodeSignature, IObjectSignature, IBlockSignature, IUIFlowNodeSignature, IWebBlockSignature, IWebFlowNodeSignature {
    /// <summary>
    /// As an iterator, the body runs only when the result is enumerated, so neither the type checks
    /// nor the final call happen at the call site. Each typeof comparison is exact equality, not
    /// assignability. A class that implements IWidget, passed as Type, does not match the IWidget
    /// branch and falls through to the final call. For example,
    /// GetCollectionMetadataToReferences&lt;IWidget&gt;() yields just
    /// ReferenceWidgetsCollectionMetadata.
    /// </summary>
    public static IEnumerable<CollectionMetadata> GetCollectionMetadataToReferences<Type>() {
        // The yield break after each branch's entries keeps a matched type from reaching the final
        // call.
        if (typeof(Type) == typeof(AbstractActionSignature)) {
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(AbstractStyleSheet)) {
            yield return StyleSheetCollectionMetadata;
            yield break;
        }
        // For example, AbstractVariable yields five entries: the four parameter and
        // runtime-property collections followed by CustomEventsCollectionMetadata.
        if (typeof(Type) == typeof(AbstractVariable)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // Widget-related types map to ReferenceWidgetsCollectionMetadata alone, including the
        // interface branches further down such as IIfWidget, IPlaceholderWidget and IWidget.
        if (typeof(Type) == typeof(AbstractWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IAction)) {
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ICustomEvent)) {
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ICustomObject)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IHtmlElementWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIfWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IInlineExpressionWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // IInputOrOutputParameter, IInputParameter and IParameter give the same two entries, input
        // parameters then custom events.
        if (typeof(Type) == typeof(IInputOrOutputParameter)) {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IInputParameter)) {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IInputParametersProvider)) {
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // IIntermediateObject is the one type here that yields script, style sheet, render script,
        // widget and event collections together, five entries in total.
        if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return JavaScriptCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // Both the JavaScript-related type and the change-tracking type yield only the JavaScript
        // collection, not OnRenderJavascriptCollectionMetadata.
        if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
            yield return JavaScriptCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
            yield return JavaScriptCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // This list adds OnRenderJavascriptCollectionMetadata to the JavaScript collection, unlike
        // the two single-entry branches above.
        if (typeof(Type) == typeof(IObjectWithMetadata)) {
            yield return JavaScriptCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // The branches for IObjectWithPropertiesReferedByName, IObjectWithWritableName,
        // IReferedByName and IWatchable yield the same six entries in the same order. Any change
        // to one of these lists has to be judged for each type on its own.
        if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // This list is the six-entry list above without ReferenceWidgetsCollectionMetadata,
        // matching the AbstractVariable and ITreeElementWithTypeHierarchyRoot lists.
        if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IObjectWithWritableName)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IParameter)) {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IPlaceholderWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferedByName)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // IReferenceElement yields the longest list here, seven entries. It is the only type that
        // adds StyleSheetCollectionMetadata to the parameter and widget collections.
        if (typeof(Type) == typeof(IReferenceElement)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // A reference parameter type looks only at ReferenceParametersCollectionMetadata, not at
        // the input parameter collection.
        if (typeof(Type) == typeof(IReferenceParameter)) {
            yield return ReferenceParametersCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IServerPlaceholderWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // This list and the IUserVisibleReferenceElement list match the IReferenceElement list
        // except that they leave out ValidRuntimePropertyCollectionMetadata and
        // StyleSheetCollectionMetadata.
        if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // IWatchable gets the same six entries as IReferedByName.
        if (typeof(Type) == typeof(IWatchable)) {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IWidget)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // The abstract input parameter type yields both input parameters and custom events.
        // Because matching is exact, its concrete subtypes below do not inherit this list.
        if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        // ReferenceGenericInputParameter yields only custom events, while
        // ReferenceSerializableInputParameter yields only input parameters, so the two concrete
        // types split what their abstract base covers.
        if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter)) {
            yield return CustomEventsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter)) {
            yield return InputParametersCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IAbstractTable)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // The concrete web widget types, web block instance, image and placeholder, each map to
        // ReferenceWidgetsCollectionMetadata alone.
        if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
        }
        // Reached only when Type equals none of the types tested above. The sequence ends with no
        // entries once this call returns.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
}
