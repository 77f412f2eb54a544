/*
 * Adapts the schedule editor module to IScheduleEditorView by forwarding both events to Component.
 * The editor's dialog width is set to 398, and the other base DialogConfiguration values are kept.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.Presenter;
using WebViewControl;
using System.Web;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {
    class ScheduleEditorViewDialogConfiguration : DialogConfiguration {
        public override int Width => 398;
    }

    class ScheduleEditorViewAdapter : ViewAdapter<IScheduleEditorViewModuleReact>, IScheduleEditorView {
        /// <summary>
        /// Used by the standalone ScheduleEditorView. The other constructor wraps a module
        /// directly, with an optional view name that defaults to null.
        /// </summary>
        public ScheduleEditorViewAdapter(ScheduleEditorView view) : base(view) {}
        public ScheduleEditorViewAdapter(IScheduleEditorViewModuleReact module, string viewName = null) : base(module, viewName) {}
        public IScheduleEditorView View { get { return this; } }
        public event ScheduleEditorViewGetScheduleEventHandler GetSchedule { add { (Component as IScheduleEditorViewModule).GetSchedule += value; } remove { (Component as IScheduleEditorViewModule).GetSchedule -= value; } }
        public event ScheduleEditorViewScheduleChangedEventHandler ScheduleChanged { add { (Component as IScheduleEditorViewModule).ScheduleChanged += value; } remove { (Component as IScheduleEditorViewModule).ScheduleChanged -= value; } }
        string IWebView.ViewName => ViewName;
    }
}
