/*
 * Answers, for a given element type, which child collections of a web block instance can hold
 * elements of that type, as a lazily enumerated sequence of collection metadata. A single generic
 * iterator tests the type argument against a fixed list of classes and interfaces by exact type
 * equality, yields the matching collections in a set order and stops. The placeholder-arguments
 * collection appears in every matched case. Argument, reference-parameter, notify-event,
 * custom-event-handler and metadata collections are added only for the types that can live in
 * them. A type that matches nothing is handed to a check in AbstractObject and yields an empty
 * sequence.
 */
namespace ServiceStudio.Model {
    using ServiceStudio;




    using ServiceStudio.Model;




    using ServiceStudio.Model.HtmlModel;

    using ServiceStudio.Model.Interfaces;


    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

    using static global::ServiceStudio.Model.WebWidgetEvents;







    using ServiceStudio.Undo;

    using System;

    using System.Collections;

    using System.Collections.Generic;


    using System.ComponentModel;


    using System.Diagnostics.CodeAnalysis;

    using System.Drawing;






    using System.Web;



    using static ServiceStudio.Model.WebWidgets;
    
    public static partial class WebWidgets {
        
        public  sealed partial class WebBlockInstance : AbstractWebBlockInstance {
            
            #region Metadata
            /// <summary>
            /// Inside this method the type parameter named Type hides System.Type, so every
            /// typeof(Type) below is the caller's type argument. Because the body uses yield, none
            /// of it runs when the method is called. The tests, and the fallback call at the end,
            /// run only on the first MoveNext of the returned enumerator, and again on each fresh
            /// enumeration. Each branch yields its collections and then ends with yield break, so
            /// exactly one branch, or the fallback, contributes to any enumeration.
            /// </summary>
            internal static System.Collections.Generic.IEnumerable<CollectionMetadata> GetChildrenCollectionsMetadata_forWebWidgets<Type>() {
                // Matching is by exact type, not assignability. A class derived from
                // AbstractWidget that is not listed below fails every test and ends at the
                // fallback rather than taking this branch. Asking for AbstractWidget itself gives
                // a one-item sequence holding only the placeholder-arguments collection.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Argument is the widest single-class case: it is looked for in the argument list,
                // the placeholder arguments, and the notify and custom event handler collections.
                // For example, enumerating with Argument yields four entries in this order:
                // Arguments, PlaceholderArguments, OnNotify, CustomEventHandlers. A caller taking
                // only the first entry sees the plain argument list.
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // Here the dedicated custom event handler collection comes before the placeholder
                // arguments, so a consumer reading the sequence in order meets the specific
                // collection first.
                if (typeof(Type) == typeof(CustomEventHandler)) {
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // From here on most branches yield only the placeholder-arguments collection, the
                // one entry shared by every matched type in this method. A branch for a type that
                // appears only there follows this one-line pattern.
                if (typeof(Type) == typeof(CustomProperty)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Types that consume input parameters, and those with a destination property
                // further down, are also looked for in the notify and custom event handler
                // collections. Those two are yielded ahead of the placeholder arguments, and
                // neither the argument list nor the reference-parameter list is included.
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject gets the longest answer, six collections. It is the only
                // case that includes the MetadataCollectionMetadata declared on
                // AbstractNonReferenceWidget. It is one of three cases, with
                // IObjectWithPropertiesReferedByName and ReferenceParameterArgument, that include
                // the reference-parameter arguments.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Unlike the broader intermediate-object case above, objects with commands are
                // looked for only in the notify event collection and the placeholder arguments,
                // two entries in all.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands)) {
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata, IObjectWithTypeConversions and IReferenceableElement give
                // the same answer as Argument: the same four collections in the same order,
                // Arguments, PlaceholderArguments, OnNotify, CustomEventHandlers. Each branch
                // repeats its own yields, so a change to one of these lists is not carried to the
                // others.
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // This case yields the same four collections as the IObjectWithMetadata case plus
                // the reference-parameter arguments, five entries in all. The reference-parameter
                // arguments are placed third, between the placeholder arguments and the notify
                // events.
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IValidationWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // ReferenceParameterArgument is found in its own reference-parameter argument
                // collection first and then in the placeholder arguments. It is not paired with
                // the plain Arguments collection.
                if (typeof(Type) == typeof(ReferenceParameterArgument)) {
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The OnNotify event type maps to the notify collection declared on
                // WebBlockInstance itself, followed by the placeholder arguments.
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) {
                    yield return WebBlockInstance.OnNotifyCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // IAbstractTable is reached through the nested WebWidgetInterfaces path rather
                // than directly under Interfaces. Like the concrete widget classes that follow, it
                // yields only the placeholder-arguments collection.
                if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The code treats a web block instance as a possible child only of the placeholder
                // arguments, so asking for WebBlockInstance yields that single collection. Its
                // base class AbstractWebBlockInstance, tested above, gives the same one-item
                // answer.
                if (typeof(Type) == typeof(WebBlockInstance)) {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Reached only when the type argument equals none of the types tested above, which
                // includes classes derived from listed ones. The type is passed to the
                // AbstractObject check, and when that call returns the iterator ends, so the
                // caller sees an empty sequence. A lookup for an unrelated type such as string
                // lands here.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }
    }
}
