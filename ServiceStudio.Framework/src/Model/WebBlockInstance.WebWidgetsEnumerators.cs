/*
 * Describes a web block instance's persistent child collections: which ones can hold a given
 * element type, the complete list, the data sources in its argument values, and the names and
 * objects it refers to, including its parent edit record. Every member is an iterator, so its body
 * runs only when a caller enumerates the result, and again on each new enumeration.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Expressions;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;

    public static partial class WebWidgets
    {
        public sealed partial class WebBlockInstance : AbstractWebBlockInstance, IAbstractTopLevelWidget
        {
            #region Enumerators

            /// <summary>
            /// Matches the type argument by exact equality against a fixed list, so a derived type
            /// or an unlisted interface goes to the final branch. The yield order matters to
            /// callers that rely on position. For example, IIntermediateObject yields five
            /// collections: Metadata, Arguments, ReferenceParameterArguments, OnNotify and
            /// CustomEventHandlers. AbstractWidget yields only PlaceholderArguments.
            /// </summary>
            public static IEnumerable<CollectionMetadata> HierarchyPersistentCollections<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // Metadata is reached through AbstractNonReferenceWidget rather than this
                    // class. Apart from the full list below, this is the only place it appears.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return OnNotifyCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return OnNotifyCollectionMetadata;
                }
                else
                {
                    // An unlisted type yields no collections. The type is passed to the shared
                    // selector check instead, and that check runs only when the sequence is
                    // enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Reads each argument's Value expression in the order of the Arguments collection.
            /// </summary>
            public static IEnumerable<IWidgetDataSource> GetDataSources(WebBlockInstance widget)
            {
                foreach (AbstractExpression expression in widget.Arguments.Select(argument => argument.Value))
                {
                    // The data source provider decides whether an expression denotes a data
                    // source. It returns null when it does not.
                    IWidgetDataSource dataSource = UIProviders.DataSourceOperations.TryGetDataSource(expression);
                    // Arguments without a data source are skipped, so a block with no such
                    // arguments yields an empty sequence.
                    if (dataSource != null)
                        yield return dataSource;
                }
            }

            /// <summary>
            /// Lists every collection the instance owns. This includes TextResources, which
            /// HierarchyPersistentCollections never returns for any type, so the two sequences are
            /// not interchangeable.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllCollectionsMetadata()
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return OnNotifyCollectionMetadata;
                yield return CustomEventHandlersCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return PlaceholderArgumentsCollectionMetadata;
                yield return ReferenceParameterArgumentsCollectionMetadata;
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }

            /// <summary>
            /// Yields at most one name: the name recorded before the parent edit record changed.
            /// With no recorded previous value it yields nothing.
            /// </summary>
            public IEnumerable<string> GetReferencedNames()
            {
                if (PreviousParentEditRecordValue != null)
                    yield return PreviousParentEditRecordValue.PreviousName;
            }

            /// <summary>
            /// The source web block is the only property of this type that is reported as a
            /// reference.
            /// </summary>
            public static IEnumerable<PropertyDescriptor> GetReferencePropertyDescriptors()
            {
                yield return SourceWebBlockPropertyDescriptor;
            }

            /// <summary>
            /// Yields the base class's referenced objects first and then the parent edit record. A
            /// caller that needs the parent therefore finds it after all the base references.
            /// </summary>
            public IEnumerable<AbstractObject> GetReferencedObjectsWithParent()
            {
                foreach (AbstractObject referencedObject in base.ReferedObjects)
                    yield return referencedObject;

                // Adds the parent only when one is set, so the sequence is at most one longer than
                // the base references. The field is read through the IObject interface to obtain
                // it as an AbstractObject.
                if (_parentEditRecord != null)
                    yield return ((Interfaces.IObject)_parentEditRecord).AsAbstractObject;
            }

            #endregion
        }
    }
}
