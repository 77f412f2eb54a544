/*
 * Clears the cached style suggestions of the parent widget's theme stylesheet when a style-type
 * custom property is refreshed or deleted. Unlike the widget handler, every refresh reason
 * triggers the invalidation and no mobile check is made. Each override runs the base handler
 * before invalidating.
 */
using System;
using ServiceStudio.ModelEvents;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Framework.Model {
    class CustomPropertyModelEventsHandler : ModelEventsHandler<CustomPropertyModelEventsHandler, CustomProperty> {

        private const PropertyType StylePropertyType = PropertyType.Style;
        private const PropertyType AlternateStylePropertyType = PropertyType.ExpressionStyle;

        protected override void InnerRefreshedObjectState(CustomProperty property, RefreshReason reason, Func<PropertyMetadata, bool> wasSet) {
            base.InnerRefreshedObjectState(property, reason, wasSet);

            InvalidateStyleSuggestionsCache(property);
        }

        protected override void InnerDeletedObject(CustomProperty property) {
            base.InnerDeletedObject(property);

            InvalidateStyleSuggestionsCache(property);
        }

        /// <summary>
        /// A property of any other type returns early, so plain properties never touch the
        /// stylesheet cache.
        /// </summary>
        private void InvalidateStyleSuggestionsCache(CustomProperty property) {
            if (!IsStylePropertyType(property)) {
                return;
            }

            // Properties whose parent is not a widget are ignored, as is a widget with a null
            // owner.
            if (property.Parent is AbstractWidget widget) {
                var webTheme = widget.Owner?.GetThemeBeingUsed();
                if (webTheme is IObjectWithWebStyleSheet { StyleSheet: WebStyleSheet webStyleSheet }) {
                    webStyleSheet.InvalidateStyleSuggestions();
                }
            }
        }

        private bool IsStylePropertyType(CustomProperty property) {
            // Both Style and ExpressionStyle count as style types.
            return property.PropertyType == StylePropertyType || property.PropertyType == AlternateStylePropertyType;
        }
    }
}
