/*
 * Picks which collections of a block instance widget apply to a given element type, and gathers
 * the data sources referenced by the widget's argument values. Both metadata lookups compare the
 * type argument against a fixed list by exact type identity and lazily yield shared
 * CollectionMetadata instances. GetCollectionsMetadata matches more types than
 * GetChildCollectionsMetadata and, for several shared types, yields more entries. A type that
 * neither list matches is passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector
 * and yields nothing. The three static CollectionMetadata fields declared further down are the
 * values these lookups hand out, shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;



namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// A client and server web block instance widget
        /// </summary>
        public sealed partial class WebBlockInstance : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, IWidgetWithDesignMode
        {
            #region Collections

            /// <summary>
            /// The type parameter is named Type, so inside this method typeof(Type) means the
            /// caller's type argument, not System.Type. Because this is an iterator, none of the
            /// comparisons run, and the fallback check is not reached, until the result is
            /// enumerated. A caller that never enumerates the result gets no check at all.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Matching uses == on Type objects, so only the exact listed type is found. A
                // subclass or implementer of a listed type does not match and falls through to the
                // final else. For example, a concrete subclass of AbstractWidget goes to the
                // fallback check even though AbstractWidget itself yields the placeholder
                // arguments metadata.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument is one of the types that yields all three of this class's
                    // collections. Its child counterpart below yields only the arguments
                    // collection, so the two methods are not interchangeable for this type.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    // For custom event handlers the handlers collection is yielded first and
                    // placeholder arguments second. This is a different order from the Argument
                    // branch, so a caller taking the first result gets a different collection
                    // depending on the type.
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // IInputParametersConsumer and IObjectWithDestinationProperty both yield the
                    // handlers collection and then placeholder arguments. In the child lookup they
                    // yield only the handlers collection.
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch here that also yields metadata owned
                    // by another class, AbstractNonReferenceWidget.MetadataCollectionMetadata.
                    // That gives four entries here, against three in the child lookup, which drops
                    // placeholder arguments.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                    // IObjectWithTypeConversions and IReferenceableElement each yield arguments,
                    // placeholder arguments and handlers, in that order, in this method.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else
                {
                    // The final else yields nothing itself and only hands the unmatched type to
                    // the shared check. Such a type produces an empty sequence unless that call
                    // raises. For example, GetCollectionsMetadata<AbstractVariable>() yields the
                    // placeholder arguments metadata.
                    // GetChildCollectionsMetadata<AbstractVariable>() has no matching case and
                    // ends up here.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// This is the child counterpart of the method above. It uses the same exact-type
            /// matching and the same lazy iterator behaviour, but covers fewer types, and for most
            /// shared types it yields a subset of the entries. Several types accepted above are not
            /// listed here and go to the fallback check, among them AbstractVariable,
            /// CustomProperty and IParameter.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetChildCollectionsMetadata<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument yields only the arguments collection here, whereas the non-child
                    // lookup yields all three for it.
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Compared with the non-child lookup, this branch keeps the metadata and
                    // arguments entries and the handlers entry, but omits placeholder arguments.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata and IObjectWithPropertiesReferedByName are the only
                    // cases in the child lookup that yield all three of this class's collections.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // IObjectWithTypeConversions narrows here to the arguments collection alone,
                    // although the non-child lookup yields three entries for it.
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement yields arguments and placeholder arguments here but no
                    // handlers. The non-child lookup yields all three for it.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else
                {
                    // The handling of unmatched types is the same as in the non-child lookup:
                    // nothing is yielded here, and the type goes to the shared check when
                    // enumeration reaches this point.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion

            #region Properties/Instances/Enumerator

            /// <summary>
            /// This lazily yields one data source per argument whose value resolves to one.
            /// Arguments are visited in the order of widget.Arguments. Because it is an iterator, a
            /// null widget throws NullReferenceException only when enumeration starts, not at the
            /// call.
            /// </summary>
            private static IEnumerable<IWidgetDataSource> GetDataSourcesFromExpressions(WebBlockInstance widget)
            {
                // This reads each argument's Value through a Select projection. Arguments whose
                // values change during enumeration are seen as they are at the moment each one is
                // reached.
                foreach (var expression in widget.Arguments.Select(argument => argument.Value))
                {
                    // The explicit cast to IExpression throws InvalidCastException if a value is a
                    // non-null object of another type. A null value passes through the cast
                    // unchanged.
                    var dataSource = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource((IExpression)expression);
                    // Arguments whose expression yields no data source are skipped rather than
                    // reported. An instance with no arguments, or with none that resolve,
                    // therefore produces an empty sequence.
                    if (dataSource != null)
                        yield return dataSource;
                }
            }

            #endregion
        }
    }
}

// The members of NRWebWidgets.WebBlockInstance.ReferencesAndVerify.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
    using ServiceStudio.Model.Exceptions;
    using IWidget = ServiceStudio.Model.Interfaces.IWidget;

    public static partial class NRWebWidgets
    {
        #region WebBlockInstance
        public sealed partial class WebBlockInstance : AbstractTopLevelWidget, IClientWebBlockInstanceWidget, global::BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget
        {

            #region Variables

            // Assigned in the static constructor in WebBlockInstance.cs.
            public readonly static ReferedByNamePropertyDescriptor<WebBlockInstance, IClientWebBlock> SourceWebBlockPropertyDescriptor;

            /// <summary>
            /// This and the next two fields are the shared metadata objects that both lookups above
            /// yield. Because they are static, every instance hands out the same objects, and
            /// equality checks against them compare the same references.
            /// </summary>
            public readonly static CollectionMetadata ArgumentsCollectionMetadata;
            /// <summary>
            /// Placeholder arguments is the entry the non-child lookup yields for most matched
            /// types. Many of its branches consist of this single yield.
            /// </summary>
            public readonly static CollectionMetadata PlaceholderArgumentsCollectionMetadata;
            /// <summary>
            /// This is the custom event handlers collection. It appears in the lookups for
            /// handler-related types such as CustomEventHandler, IInputParametersConsumer and
            /// IObjectWithDestinationProperty.
            /// </summary>
            public readonly static CollectionMetadata CustomEventHandlersCollectionMetadata;
            #endregion

            #region Widget
            #endregion
        }
        #endregion WebBlockInstance

        #region AbstractTopLevelWidget
        public abstract partial class AbstractTopLevelWidget : AbstractNRWebWidget, IReferableWidget
        {
            #region AbstractTopLevelWidgetScopeEntry
            protected partial class AbstractTopLevelWidgetScopeEntry : AbstractNRWebWidgetScopeEntry, IScopeEntryWithCustomParent
            {
            }
        }
        #endregion AbstractTopLevelWidgetScopeEntry
        #endregion AbstractTopLevelWidget

        #region CustomPlaceholderWidget
        public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget, ICustomPlaceholderWidget
        {
            #region Kind

            public new sealed partial class Kind : AbstractNRWebWidgetKind<CustomPlaceholderWidget.Kind>
            {
            }
            #endregion Kind
        }
        #endregion CustomPlaceholderWidget

        #region CustomWidget
        public partial class CustomWidget : AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, IWebCustomWidget, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            #region Kind

            public new partial class Kind : AbstractTopLevelWidgetKind<CustomWidget.Kind>, ICustomObjectKind, IDiscoverable
            {
            }
            #endregion Kind
        }
        #endregion
    }
}
