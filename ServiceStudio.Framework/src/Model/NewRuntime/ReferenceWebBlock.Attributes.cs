/*
 * Maps a model element type, given as the generic argument, to the collection metadata entries of
 * this reference web block that relate to that type. The single method is a lazy iterator. It
 * compares the argument against a fixed chain of types and yields one to five static metadata
 * entries for the first exact match. An unlisted type yields nothing and is passed to a check on
 * AbstractObject instead. Nothing is cached between calls, so each enumeration walks the chain
 * again from the top.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IReferenceWebBlock, ServiceStudio.Model.Interfaces.IObjectWithJsMvc
    {
        // Because this is an iterator, calling it only creates the sequence. None of the
        // comparisons, and not the fallback check either, run until a caller starts enumerating.
        // The type parameter is named Type, so inside this method typeof(Type) is the generic
        // argument, not System.Type. Each branch yields distinct fields, so one argument never
        // gets the same entry twice.
        private static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
        {
            // Each test is exact type equality, not assignability. A class deriving from
            // AbstractActionSignature, or one that only implements a listed interface, does not
            // match that branch and falls to the final else unless it is itself listed. Every
            // listed type appears once, so at most one branch can match.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
            {
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                // IInputOrOutputParameter, IInputParameter and IParameter are separate branches
                // that yield the same pair in the same order: input parameters first, then custom
                // events.
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // IIntermediateObject gets the widest answer. Enumerating
                // GetCollectionsMetadataFor<IIntermediateObject>() gives five entries in this
                // order: style sheet, JavaScript, on-render JavaScript, reference widgets, then
                // custom events.
                yield return StyleSheetCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                // The order of these three entries differs between branches. Here custom events
                // comes before reference widgets, while the IObjectWithPropertiesReferedByName and
                // IObjectWithWritableName branches below yield reference widgets before custom
                // events. Code that depends on position rather than on the entry itself would see
                // different orders for these types.
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                // IObjectWithMetadata gets both JavaScript entries and custom events, but no
                // reference widgets or input parameters entry.
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                // The style sheet entry is yielded by three branches: AbstractStyleSheet,
                // IIntermediateObject and this one.
                yield return InputParametersCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
            {
                // NRWebWidgets.ReferenceCustomWidget is matched as a concrete class. Any other
                // widget class not named here reaches the fallback even though AbstractWidget and
                // IWidget are listed above.
                yield return ReferenceWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                // The three input-parameter classes are handled differently.
                // AbstractInputParameter yields input parameters and custom events,
                // ReferenceGenericInputParameter below yields only custom events, and
                // ReferenceSerializableInputParameter yields only input parameters. Because
                // matching is exact, a ReferenceSerializableInputParameter argument never picks up
                // the custom events entry from the AbstractInputParameter branch.
                yield return InputParametersCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter))
            {
                yield return CustomEventsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return InputParametersCollectionMetadata;
            }
            else
            {
                // Reached for any generic argument not listed above. The type is handed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and if that call
                // returns, the sequence ends with no entries. Because of the lazy iteration, this
                // call happens on the first MoveNext, not when GetCollectionsMetadataFor itself is
                // called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
