/*
 * Lists, for a requested element type, which collections of an email container can hold or lead to
 * elements of that type, and yields their metadata lazily. GetCollectionsMetadataForType<T> checks
 * a few types by exact equality, then looks the type up in TypesInChildWidgetsOnly, and passes any
 * other type to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. The order of the
 * yielded collections differs between branches.
 */
using System.Collections.Generic;

using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailContainer : AbstractContainer, IEmailContainer
        {
            #region Static Members

            /// <summary>
            /// Types reachable only through the child widgets collection. The lookup uses the
            /// default Type equality, so a type matches only if it is listed itself; a subclass or
            /// implementer that is not listed falls through to the final branch.
            /// </summary>
            private static readonly HashSet<System.Type> TypesInChildWidgetsOnly = new HashSet<System.Type>
            {
                typeof(AbstractWidget),
                typeof(Argument),
                typeof(CustomEventHandler),
                typeof(CustomProperty),
                typeof(Interfaces.IAjaxRefreshTarget),
                typeof(Interfaces.ICompositeWidget),
                typeof(Interfaces.ICustomEventsConsumer),
                typeof(Interfaces.ICustomObject),
                typeof(Interfaces.IHtmlElementWidget),
                typeof(Interfaces.IIfWidget),
                typeof(Interfaces.IInlineExpressionWidget),
                typeof(Interfaces.IInputParametersConsumer),
                typeof(Interfaces.IIntermediateObjectWithCommands),
                typeof(Interfaces.IObjectWithCalculatedName),
                typeof(Interfaces.IObjectWithChangeTracking),
                typeof(Interfaces.IObjectWithDestinationProperty),
                typeof(Interfaces.IObjectWithPropertiesReferedByName),
                typeof(Interfaces.IObjectWithTypeConversions),
                typeof(Interfaces.IObjectWithTypeProperty),
                typeof(Interfaces.IObjectWithWritableName),
                typeof(Interfaces.IPlaceholderWidget),
                typeof(Interfaces.IRecordCompositeWidget),
                typeof(Interfaces.IRecordListCompositeWidget),
                typeof(Interfaces.IReferableWidget),
                typeof(Interfaces.IReferedByName),
                typeof(Interfaces.IReferenceParametersConsumer),
                typeof(Interfaces.IServerPlaceholderWidget),
                typeof(Interfaces.IServerWebBlockInstanceWidget),
                typeof(Interfaces.IValidationWidget),
                typeof(Interfaces.IWatchable),
                typeof(Interfaces.IWebBlockInstanceWidget),
                typeof(Interfaces.IWidget),
                typeof(Interfaces.IWidgetWithVariables),
                typeof(ReferenceParameterArgument),
                typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent),
                typeof(WebWidgetEvents.OnNotify),
                typeof(IAbstractTable),
                typeof(AbstractSingleRecordTable),
                typeof(AbstractSubmitWidget),
                typeof(AbstractWebBlockInstance),
                typeof(Button),
                typeof(ComboBox),
                typeof(Container),
                typeof(CustomWidget),
                typeof(EditRecord),
                typeof(Image),
                typeof(InlineExpression),
                typeof(Input),
                typeof(InputFilename),
                typeof(Link),
                typeof(ListBox),
                typeof(ListRecords),
                typeof(Placeholder),
                typeof(ShowRecord),
                typeof(TableRecords),
                typeof(WebBlockInstance),
            };

            /// <summary>
            /// Because this is an iterator, none of the body runs until the result is enumerated.
            /// Calling the method without enumerating triggers neither the type checks nor the
            /// final call.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<T>()
            {
                // Uses only the type argument T, so no container instance is needed; for example,
                // T = Button selects the TypesInChildWidgetsOnly branch.
                System.Type type = typeof(T);
                // These comparisons are exact equality, not assignability, so a type derived from
                // ExtendedProperty does not take this branch.
                if (type == typeof(ExtendedProperty))
                {
                    // Yields the extended properties collection, then the child widgets
                    // collection, in that order.
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                }
                else if (type == typeof(Interfaces.IIntermediateObject))
                {
                    // Yields the metadata collection declared on AbstractNonReferenceWidget first,
                    // then the same two collections as the ExtendedProperty branch.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                }
                else if (type == typeof(Interfaces.IObjectThatMayContainJavaScript)
                    || type == typeof(Interfaces.IObjectWithMetadata)
                    || type == typeof(Interfaces.IReferenceableElement))
                {
                    // In this branch the child widgets collection comes before extended
                    // properties, the reverse of the two branches above.
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
                }
                else if (TypesInChildWidgetsOnly.Contains(type))
                {
                    // Each listed type yields exactly one collection, the child widgets.
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // Any type not matched above yields no collections. It is passed to this check
                    // instead, and the check runs only during enumeration.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
                }
            }

            #endregion
        }
    }
}
