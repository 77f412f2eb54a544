using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// The row that can be used to render a screen form for a single element. 
        /// Has its own Submit button that handles Enter for the form.
        /// Renders its children within an &lt;fieldset&gt; tag.
        /// 
        /// Place one or more controls in it, plus one item to show the form's validation 
        /// output, and  another one to show the form's submit button. Then switch to 
        /// "content" (property) mode to reference data and select actions depending 
        /// on your form.
        /// </summary>
        public sealed partial class ShowRecordRow : AbstractSingleRecordRow, IShowRecordRow, IWebWidget
        {
        }
    }
}
