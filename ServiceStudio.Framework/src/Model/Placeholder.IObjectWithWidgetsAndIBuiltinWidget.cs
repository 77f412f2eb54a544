using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// NR Web Widget Placeholder
        /// </summary>
        public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            /// <summary>
            /// Gets Extended Event Name Suggestions
            /// </summary>
            /// <param name="allEvents">Determines if Suggestion should include all events</param>
            /// <returns>Enumerable with Extended Event Name Suggestions</returns>
            public System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Model.UI.ISuggestion> GetExtendedEventNameSuggestions(bool allEvents = false)
            {
                // The allEvents flag is ignored here, so every call returns the same shared
                // default suggestion set.
                return AbstractTopLevelWidget.DefaultExtendedEventNamesSuggestions;
            }

            /// <summary>
            /// Retrieves the name of (some of) the element's possible predefined values
            /// </summary>
            /// <returns>Returns a list of element predefined values</returns>
            public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(this);
            }
            /// <summary>
            /// A placeholder never takes children directly; content dropped into it is held by the
            /// placeholder argument of each block instance.
            /// </summary>
            public override bool AllowsChildren()
            {
                return false;
            }
            /// <summary>
            /// Gets the widget css classes apart from the 'widget' one used by this instance.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public string[] CssClasses {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // The result comes from the shared widget helper, so a placeholder lists its
                    // formatting classes the same way other widgets do.
                    return WidgetExtensions.GetWidgetWithFormattingCssClasses(this);
                }
            }

            #region IObjectWithWidgets Members
            /// <summary>
            /// Create custom widget instances for a custom widget and add this instance to the children hierarchy of the current widget
            /// </summary>
            /// <param name="customObjectDescriptor">The element descriptor for the custom element to create this custom widget instance</param>
            /// <returns>The custom widget instance/returns>
            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                return PluginExtensions.CreateWidget(this, customObjectDescriptor);
            }
            /// <summary>
            /// Create a widget for the built in widget and add this instance to the children hierarchy of the current widget
            /// </summary>
            /// <typeparam name="WidgetType">The type of the widget you want to create, passed through the interface if the implementing virtual machine supports generics.</typeparam>
            /// <returns>The requested widget instance</returns>
            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
            }
            /// <summary>
            /// ChildWidgets is only cast to the plugin interface, not copied, so later changes to
            /// the collection are seen through this view.
            /// </summary>
            System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets
            {
                get
                {
                    return System.Linq.Enumerable.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>(this.ChildWidgets);
                }
            }
            /// <summary>
            /// Get the child widget based on its position in the children hierarchy of the current widget
            /// </summary>
            /// <param name="index">The zero-based index from where the child is positioned</param>
            /// <returns>The requested child widget/returns>
            ServiceStudio.PluginAPI.Model.UI.IWidget IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // An index outside the range, including any negative index, gives null instead of
                // throwing, so plugin callers must check the result.
                if (index < 0 || index >= this.ChildWidgets.Count)
                {
                    return null;
                }
                else
                {
                    return this.ChildWidgets[index];
                }
            }

            #endregion
            #region IBuiltinWidget Members
            /// <summary>
            /// Retrieves the built-in widget kind.
            /// </summary>
            IBuiltinWidgetKind IBuiltinWidget.Kind
            {
                get
                {
                    // Every placeholder shares one kind instance, so comparing kinds by reference
                    // is enough to recognise a placeholder.
                    return NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.Placeholder.Kind>.Instance;
                }
            }
            #endregion
        }
    }
}
