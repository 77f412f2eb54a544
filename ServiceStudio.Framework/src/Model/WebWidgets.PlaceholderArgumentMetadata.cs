/*
 * Supplies metadata for the PlaceholderArgument widget: the property descriptors it exposes, the
 * collection metadata that answers a query keyed by a type argument, and the order in which its
 * child objects are walked. Every member here is an iterator, so no work happens until a caller
 * enumerates the result. A caller that stops early still runs the cleanup in GetChildObjects.
 * GetCollectionMetadata and GetChildObjects override base widget members, so code that walks the
 * model generically reaches these answers through virtual calls.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
    public sealed partial class PlaceholderArgument:AbstractServerWebWidget, IServerPlaceholderArgumentWidget, IPlaceholderArgumentWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument, BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget
    {
        /// <summary>
        /// Yields a single descriptor, PlaceholderPropertyDescriptor, so enumerating this property
        /// always produces exactly one item; exposing another property would need another yield
        /// here.
        /// </summary>
        public IEnumerable<PropertyDescriptor> PropertyDescriptors
        {
            get {
                yield return PlaceholderPropertyDescriptor;
            }
        }

        /// <summary>
        /// Matches the type argument by exact equality with typeof, not by assignability, so a type
        /// that only derives from or implements a listed type falls through to the final else. Each
        /// matching branch yields exactly one metadata entry, and the chain stops at the first
        /// match. For example, GetCollectionMetadata&lt;WebWidgets.Button&gt;() yields
        /// ChildWidgetsCollectionMetadata once, while
        /// GetCollectionMetadata&lt;IIntermediateObject&gt;() yields
        /// AbstractNonReferenceWidget.MetadataCollectionMetadata. The generic parameter is named
        /// Type, so inside this method that name means the parameter, not System.Type.
        /// </summary>
        public override IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>() {

            // Branch order does not change any result, because every test is an exact match and no
            // type is listed twice; a new type can be inserted anywhere in the chain.
            if (typeof(AbstractWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IAjaxRefreshTarget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(ICompositeWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(ICustomEventsConsumer) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(ICustomObject) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IHtmlElementWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IIfWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IInlineExpressionWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IInputParametersConsumer) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IIntermediateObject) == typeof(Type)) {
                // IIntermediateObject is the only listed type answered with the metadata
                // collection from AbstractNonReferenceWidget instead of the child-widget
                // collection. A caller asking with that type therefore receives the metadata
                // entry, not the children entry.
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            } else
            if (typeof(IObjectThatMayContainJavaScript) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithCalculatedName) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithChangeTracking) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithMetadata) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithPropertiesReferedByName) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithTypeProperty) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IObjectWithWritableName) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IPlaceholderWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IRecordCompositeWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IRecordListCompositeWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IReferableWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IReferedByName) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IReferenceableElement) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IReferenceParametersConsumer) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IServerPlaceholderWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IServerWebBlockInstanceWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IValidationWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IWatchable) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IWebBlockInstanceWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(IWidgetWithVariables) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.AbstractSingleRecordTable) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.AbstractSubmitWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.AbstractWebBlockInstance) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Button) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.ComboBox) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Container) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.CustomWidget) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.EditRecord) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Image) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.InlineExpression) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Input) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.InputFilename) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Link) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.ListBox) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.ListRecords) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.Placeholder) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.ShowRecord) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.TableRecords) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else
            if (typeof(WebWidgets.WebBlockInstance) == typeof(Type)) {
                yield return WebWidgets.PlaceholderArgument.ChildWidgetsCollectionMetadata;
            } else {
                // An unlisted type yields nothing from this method and is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Because the method
                // is an iterator, that call runs only once the caller starts enumerating, not when
                // GetCollectionMetadata is invoked.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

        }

        /// <summary>
        /// Produces every object returned by aawg() first, in that sequence's order, and then the
        /// placeholder as the last item if one is set. A caller counting children gets the aawg()
        /// count plus one when _placeholder is non-null, or just that count otherwise.
        /// </summary>
        public override IEnumerable<AbstractObject> GetChildObjects()
        {
            {
                // The enumerator is driven by hand inside try/finally so that Dispose runs both
                // when the loop ends normally and when the consumer abandons the outer iteration
                // early. Disposing the outer iterator executes this finally block.
                IEnumerator<AbstractObject> this_internal1_enumerator = aawg().GetEnumerator();
                try {
                    while (this_internal1_enumerator.MoveNext()) {
                        AbstractObject childObject = this_internal1_enumerator.Current;
                        yield return childObject;
                    }
                } finally {
                    // If GetEnumerator returned null, MoveNext throws inside the try block, and
                    // this check keeps the finally block from throwing a second exception on
                    // Dispose.
                    if (this_internal1_enumerator != null) { this_internal1_enumerator.Dispose(); }
                }
            }
            // A null _placeholder adds nothing, so an argument without a placeholder reports only
            // the aawg() items.
            if (_placeholder != null) {
                // The field is reached through the IObject interface, and its AsAbstractObject
                // value is what gets yielded, which keeps the sequence typed as AbstractObject.
                yield return ((IObject)_placeholder).AsAbstractObject;
            }
        }

        /// <summary>
        /// Yields an empty sequence, not null, so callers can enumerate it directly; this widget
        /// contributes no custom reference key entries.
        /// </summary>
        public override IEnumerable<string> CustomReferenceKey {
            get {
                yield break;
            }
        }
    }
}
}
