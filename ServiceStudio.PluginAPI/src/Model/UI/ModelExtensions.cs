using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.PluginAPI.Model.UI {
#pragma warning disable 1591

    public static class ModelExtensions {
        public static IEnumerable<IStructureType> GetSelfAndAllExtendedEntities(
            this IStructureType field) {
            return UIProviders.ModelExtensions.GetSelfAndAllExtendedEntities(field);
        }

        public static IStructureType GetIdentifierReferencedStructure(this IType type) {
            return UIProviders.ModelExtensions.GetIdentifierReferencedStructure(type);
        }

        public static TypeKind GetBasicTypeKindForName(string newName) {
            return UIProviders.ModelExtensions.GetBasicTypeKindForName(newName);
        }


        public static bool IsImageAttributeName(this string attributeName){
            return UIProviders.ModelExtensions.IsImageAttributeName(attributeName);
        }

        /// <summary>
        /// Answers if a given widget is a custom widget or web block instance that defines 
        /// exactly one placeholder. 
        /// </summary>
        /// <param name="widget">The widget to check.</param>
        /// <returns><c>true</c> if the given instance of a custom widget defines a single placeholder, 
        /// <c>false</c> otherwise (if <paramref name="widget"/> defines no placehodlers or more than 1 placeholder). 
        /// </returns>
        public static bool IsWidgetWithSinglePlaceholder(this IWidget widget) {
            // Only custom widgets and web block instances can answer true. Any other widget kind
            // returns false.
            var customWidget = widget as ICustomWidget;
            if (customWidget != null) {
                return customWidget.Placeholders.Count() == 1;
            }

            var webBlock = widget as IWebBlockInstance;
            if (webBlock != null) {
                return ((IWidgetWithPlaceholders)webBlock).Placeholders.Count() == 1;
            }
            return false;
        }

        /// <summary>
        /// Answers if a given widget is inside a placeholder of its parent.
        /// </summary>
        /// <param name="widget">The widget to check.</param>
        /// <param name="placeholder">The placeholder that contains the widget. Only set if the method answers <c>true</c>.</param>
        /// <returns><c>true</c> if the given widget is a direct child of a placeholder; <c>false</c> otherwise.
        /// </returns>
        public static bool IsInsidePlaceholder(this IWidget widget, out BridaNia.Model.UI.IWidgetSignature placeholder) {
            placeholder = null;
            // A parent that is not a widget, such as the screen itself, ends the walk with false.
            var parent = widget.Parent as IWidget;
            if (parent == null) return false;

            var mobilePlaceholder = parent as BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget;
            if (mobilePlaceholder != null) {
                placeholder = mobilePlaceholder;
                return true;
            }
            var webPlaceholder = parent as BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget;
            if (webPlaceholder != null) {
                placeholder = webPlaceholder;
                return true;
            }

            // Recurse to further levels in the widget tree, otherwise returning false (parent is the top-level object of the screen)
            return parent.IsInsidePlaceholder(out placeholder);
        }

        /// <summary>
        /// Answers if a given widget is inside an email
        /// </summary>
        /// <param name="widget">The widget to check.</param>
        /// <returns><c>true</c> if the given widget is inside an email screen; <c>false</c> otherwise.
        /// </returns>
        public static bool IsInsideReactiveEmail(this IWidget widget) {
            return widget.IsInside<IEmailScreen>();
        }

                /// <summary>Answers if the given widget is allowed to be moved to position <paramref name="index"/> in its parent.</summary>
        /// <param name="widget">The widget to be moved.</param>
        /// <param name="index">The index of the new direct parent's <see cref="BridaNia.Model.UI.IWidgetSignature.Children" />.</param>
        /// <returns><c>true</c> if the operation is allowed and <c>false</c> otherwise.
        /// </returns>
        /// <seealso cref="BridaNia.Model.UI.IWidgetSignature.Children" />
        /// <seealso cref="ICustomWidget.CanMoveToIndex" />
        public static bool CanMoveToIndex(this BridaNia.Model.UI.IWidget widget, int index) {
            // Throws InvalidCastException for widgets that are not ICustomWidget. Check the type
            // before calling.
            return ((ICustomWidget)widget).CanMoveToIndex(index);
        }

        /// <summary>Moves the widget <paramref name="widget"/> to index <paramref name="index"/> in the <see cref="BridaNia.Model.IObjectSignature.Parent" />'s <see cref="BridaNia.Model.UI.IWidgetSignature.Children"/>.</summary>
        /// <param name="widget">The widget to be moved.</param>
        /// <param name="index">The index of the new position.</param>
        /// <seealso cref="CanMoveToIndex" />
        /// <seealso cref="ICustomWidget.MoveToIndex" />
        public static void MoveToIndex(this BridaNia.Model.UI.IWidget widget, int index) {
            ((ICustomWidget)widget).MoveToIndex(index);
        }

        /// <summary>
        /// Answers the custom widget's placeholders. The enumerator returned by this method 
        /// iterate through the collection of the widget's placeholders.
        /// </summary>
        /// <param name="widget">The custom widget instance for which to obtain the placeholders.</param>
        /// <returns>The enumerable list of <paramref name="widget"/>'s placeholders.</returns>
        public static IEnumerable<IPlaceholderWidget> GetPlaceholders(this BridaNia.Model.UI.IWidget widget) {
            // Same cast rule as CanMoveToIndex: a widget that is not a custom widget throws.
            var instance = (ICustomWidget)widget;
            return instance.Placeholders;
        }

        /// <summary>
        /// True only for an entity signature that is not a full IEntity and whose single attribute
        /// is its identifier.
        /// </summary>
        public static bool isInternalEntity(IStructureType obj) {
            if (!(obj is BridaNia.Model.Data.IEntity)) {
                var entitySignature = obj as BridaNia.Model.Data.IEntitySignature;
                if (entitySignature != null) {
                    // FirstIfSingleOrDefault gives null unless there is exactly one attribute, so
                    // entities with several attributes return false.
                    var attributeSignature = entitySignature.Attributes.FirstIfSingleOrDefault();
                    if (attributeSignature != null && attributeSignature == entitySignature.IdentifierAttribute) {
                        return true;
                    }
                }
            }
            return false;
        }

    }

    public static class UIProviders {

        /// <summary>
        /// Counts the override scopes that are active. While it is above zero, lookups skip the
        /// Lazy caches so the overrides take effect.
        /// </summary>
        private static int overridesCounter = 0;

        private class ProviderOverrideContext<ServiceType> : IDisposable {
            private readonly ServiceType previousProvider;

            /// <summary>
            /// Saves the current service before replacing it, so that Dispose can restore it.
            /// GetService throws if the interface was never registered.
            /// </summary>
            public ProviderOverrideContext(ServiceType providerOverride) {
                ++overridesCounter;
                previousProvider = Services.ServicesRegistry.GetService<ServiceType>();
                Services.ServicesRegistry.RegisterService(providerOverride, true);
            }

            /// <summary>
            /// Scopes must be disposed in reverse order of creation, or an outer previous value
            /// gets restored over an inner one.
            /// </summary>
            public void Dispose() {
                Services.ServicesRegistry.RegisterService(previousProvider, true);
                --overridesCounter;
                DebugExtensions.MustBeTrue(overridesCounter >= 0, "override counter expected to be >= 0");
            }
        }


        /// <summary>
        /// The Lazy cache is filled only while no override is active. A registration or override
        /// made after the cache is filled is not seen once the counter returns to zero.
        /// </summary>
        private static ServiceType GetService<ServiceType>(ref Lazy<ServiceType> cache) {
            if (overridesCounter > 0) {
                return Services.ServicesRegistry.GetService<ServiceType>();
            } else {
                if (cache == null) {
                    cache = new Lazy<ServiceType>(delegate {
                        return Services.ServicesRegistry.GetService<ServiceType>();
                    });
                }

                return cache.Value;
            }
        }


        private static Lazy<IRichWidgetsProvider> richWidgets;
        public static IRichWidgetsProvider RichWidgets {
            get {
                return GetService(ref richWidgets);
            }
        }

        private static Lazy<IGridHelperProvider> gridHelper;
        public static IGridHelperProvider GridHelper {
            get {
                return GetService(ref gridHelper);
            }
        }

        private static Lazy<IPictureCommandsProvider> pictureCommands;
        public static IPictureCommandsProvider PictureCommands {
            get {
                return GetService(ref pictureCommands);
            }
        }

        private static Lazy<IDataSourceOperationsProvider> dataSourceOperations;
        public static IDataSourceOperationsProvider DataSourceOperations {
            get {
                return GetService(ref dataSourceOperations);
            }
        }

        private static Lazy<IModelExtensionsProvider> modelExtensions;
        public static IModelExtensionsProvider ModelExtensions {
            get {
                return GetService(ref modelExtensions);
            }
        }

        private static Lazy<IWidgetFactory> widgetFactory;
        public static IWidgetFactory WidgetFactory {
            get {
                return GetService(ref widgetFactory);
            }
        }

        private static Lazy<IUIAutomationProvider> uiAutomationProvider = null;
        public static IUIAutomationProvider UIAutomationProvider { get { return GetService(ref uiAutomationProvider); } }

        private static Lazy<IExpressionsBuilder> expressionsBuilder = null;
        public static IExpressionsBuilder ExpressionsBuilder { get { return GetService(ref expressionsBuilder); } }

        private static Lazy<ISuggestionProvider> suggestionsProvider = null;
        public static ISuggestionProvider SuggestionsProvider { get { return GetService(ref suggestionsProvider); } }

        /// <summary>
        /// Use with using, so that the previous provider comes back when the scope ends.
        /// </summary>
        internal static IDisposable OverrideProvider<ServiceType>(ServiceType provider) {
            return new ProviderOverrideContext<ServiceType>(provider);
        }

        /// <summary>
        /// Throws if a UI automation provider is already registered, since overriding is not
        /// requested.
        /// </summary>
        public static void RegisterUIAutomationProvider(IUIAutomationProvider impl) {
            Services.ServicesRegistry.RegisterService(impl);
        }
    }

#pragma warning restore 1591
}
