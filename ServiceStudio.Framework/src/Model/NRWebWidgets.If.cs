using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// Conditional widget of the screen model, nested in the partial NRWebWidgets holder. It is
        /// sealed, so no other widget can derive from it, and it gets its top-level behavior from
        /// AbstractTopLevelWidget while other code can reach it through IIf.
        /// </summary>
        public sealed partial class If : AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf
        {
        }
    }
}
