using System.Diagnostics.CodeAnalysis;
using C5;
using BridaNia.Internal.Db;
using ServiceStudio.Commands;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Import;
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class InlineExpression : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IExpressionWidget, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget, ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression, ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
        }
    }
}
