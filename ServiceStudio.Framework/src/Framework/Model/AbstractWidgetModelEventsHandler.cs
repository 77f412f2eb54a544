/*
 * Clears the style suggestions cached on a web stylesheet when a widget's properties change or the
 * widget is deleted. Both event overrides call the base handler first, then reach the stylesheet
 * through the theme used by the widget's owner.
 */
using System;
using ServiceStudio.ModelEvents;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Framework.Model {
    class AbstractWidgetModelEventsHandler : ModelEventsHandler<AbstractWidgetModelEventsHandler, AbstractWidget> {

        protected override void InnerRefreshedObjectState(AbstractWidget widget, RefreshReason reason, Func<PropertyMetadata, bool> wasSet) {
            base.InnerRefreshedObjectState(widget, reason, wasSet);

            // Refreshes for any other reason leave the cache untouched.
            if (reason == RefreshReason.ChangedProperty) {
                InvalidateStyleSuggestionsCache(widget);
            }
        }

        protected override void InnerDeletedObject(AbstractWidget widget) {
            base.InnerDeletedObject(widget);

            InvalidateStyleSuggestionsCache(widget);
        }

        public void InvalidateStyleSuggestionsCache(AbstractWidget widget) {
            // Widgets in mobile modules are skipped, so their stylesheets are never invalidated
            // here.
            if (widget.OwnerESpace.IsMobileEspace) {
                return;
            }

            var webTheme = widget.Owner?.GetThemeBeingUsed();
            // A null owner, or a theme without a WebStyleSheet, does nothing.
            if (webTheme is IObjectWithWebStyleSheet { StyleSheet: WebStyleSheet webStyleSheet }) {
                webStyleSheet.InvalidateStyleSuggestions();
            }
        }
    }
}
