/*
 * Adds to the Text widget the override that reports StylePropertyDescriptor as the widget's style
 * property.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using Expressions = ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets {
        partial class Text
        {
            /// <summary>
            /// Points style-related callers to the Style Classes descriptor defined with the
            /// widget's metadata, which holds Style as an expression.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

        }
    }
}
