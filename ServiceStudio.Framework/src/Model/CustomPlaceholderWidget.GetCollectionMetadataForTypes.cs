/*
 * Reports which collection metadata entries a CustomPlaceholderWidget exposes for a type given as
 * the generic argument. The method is an iterator that compares that type for exact equality
 * against a fixed list of model classes and interfaces. Most listed types produce only the child
 * widgets entry, while IIntermediateObject also produces the metadata collection entry from
 * AbstractNonReferenceWidget. A type that matches nothing is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector and produces no entries. Nothing in the body runs
 * until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using WebWidgetEvents = ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.PluginAPI.DragDrop;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, IWebCustomPlaceholderWidget
        {
            /// <summary>
            /// The new modifier hides an inherited static member of the same name, so a call bound
            /// through CustomPlaceholderWidget gets this list rather than the base type's. Because
            /// the method uses yield, calling it only builds an enumerator. The type comparisons,
            /// and the fallback call for an unlisted type, run on the first MoveNext and run again
            /// each time the returned sequence is enumerated. A caller that never enumerates the
            /// result never reaches the fallback check.
            /// </summary>
            internal static new IEnumerable<CollectionMetadata> GetCollectionMetadataForTypes<Type>()
            {
                // The comparison is exact type equality, not assignability. Each branch matches
                // one named type, and a class derived from a listed class but not itself named
                // falls through to the final else. For example,
                // GetCollectionMetadataForTypes<Button>() yields one item,
                // ChildWidgetsCollectionMetadata, but a subclass of Button that is not in this
                // chain yields none. No two branches test the same type, so reordering them does
                // not change any result. A type added to the model that should expose child
                // widgets needs its own branch here.
                if (typeof(Type) == typeof(AbstractWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Argument))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomEventHandler))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomProperty))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ExtendedProperty))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IAjaxRefreshTarget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ICompositeWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ICustomEventsConsumer))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ICustomObject))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IIfWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the one branch that yields two entries. The metadata
                    // collection entry from AbstractNonReferenceWidget comes first. An enumeration
                    // for this type therefore sees exactly two items in that order, and code that
                    // indexes the result or takes the first item depends on this sequence.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // This is the same static ChildWidgetsCollectionMetadata instance that every
                    // other matched branch yields. For IIntermediateObject it is the second of the
                    // two items rather than the only one.
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferableWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferedByName))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferenceableElement))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferenceParametersConsumer))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerPlaceholderWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IValidationWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWatchable))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidgetWithVariables))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferenceParameterArgument))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IAbstractTable))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractSingleRecordTable))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractSubmitWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractWebBlockInstance))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Button))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ComboBox))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Container))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomWidget))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(EditRecord))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Image))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(InlineExpression))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Input))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(InputFilename))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Link))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ListBox))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ListRecords))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Placeholder))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(ShowRecord))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(TableRecords))
                    yield return ChildWidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(WebBlockInstance))
                    yield return ChildWidgetsCollectionMetadata;
                else
                {
                    // Reached only when the generic argument matches none of the listed types. The
                    // call receives the Type object, and its result is not used. When it returns,
                    // execution continues to the yield break, so an unlisted type always gives an
                    // empty sequence.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
                // Every branch, matched or not, reaches this point, so the sequence stops after
                // that branch's entries. Matched types end with one item, or two for
                // IIntermediateObject, and the else path ends with zero. No later step adds
                // further entries.
                yield break;
            }
        }
    }
}
