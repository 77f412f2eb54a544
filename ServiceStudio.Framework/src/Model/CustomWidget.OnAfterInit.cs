/*
 * Finishes setting up a custom widget after model initialization and after undo deserialization.
 * OnAfterInit runs the base step, syncs custom properties and lets any descriptor initialize the
 * widget, then marks it initialized before refreshing layout caches, grid layout, CSS and events.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public partial class CustomWidget : IHtmlElementWidget, ILegacyWidgetWithFormatting {
            /// <summary>
            /// Represents custom code logic after the model is initialized
            /// </summary>
            private void ExtraOnAfterInit() {
                InvalidateWidgetCss();
                SyncronizeEvents();
            }

            public override void OnAfterInit() {
                base.OnAfterInit();
                this.SynchronizeCustomProperties();

                if (GetCustomObjectDescriptor() != null) {
                    GetCustomObjectDescriptor().Initialize(this);
                }

                // Set before the layout, grid and CSS refreshes that follow, so they run on a
                // widget already marked initialized.
                IsInitialized = true;
                InvalidateLayoutCacheProperties();
                GridLayout.OnAfterWidgetInit();
                ExtraOnAfterInit();
            }
            
            private void ExtraDeserialize(IUndoDeserializer reader) {
                // After undo deserialization, only the CSS is invalidated; events are not
                // resynchronized here.
                InvalidateWidgetCss();
            }
        }
    }
}
