using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio
{
    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableCell : AbstractReferenceCellWithColumnAndRowSpan, IWidgetSignature, ITableCell, ILegacyWidgetWithFormatting, IHtmlElementWidget, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IObjectWithWidgets
            {
            }
        }
    }

    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableCell : AbstractReferenceCellWithColumnAndRowSpan, IWidgetSignature, ITableCell, ILegacyWidgetWithFormatting, IHtmlElementWidget, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IObjectWithWidgets
            {
            }
        }
    }
}
