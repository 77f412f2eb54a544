/*
 * Hosts the schedule editor as a standalone view built on a fresh ScheduleEditorViewModule. Both
 * events forward subscriptions to that module, and View lazily wraps this view in one cached
 * adapter.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {

    public class ScheduleEditorView : ExtendedReactView, IScheduleEditorViewModule {
        private IScheduleEditorView view;
        public IScheduleEditorView View { get { return view ?? (view = new ScheduleEditorViewAdapter(this)); } }
        public ScheduleEditorView() : base(new ScheduleEditorViewModule()) {}
        /// <summary>
        /// The cast succeeds for the module this class's constructor passes to the base.
        /// </summary>
        protected ScheduleEditorViewModule MainModule => (ScheduleEditorViewModule)base.MainModule;
        public event ScheduleEditorViewGetScheduleEventHandler GetSchedule { add { MainModule.GetSchedule += value; } remove { MainModule.GetSchedule -= value; } }
        public event ScheduleEditorViewScheduleChangedEventHandler ScheduleChanged { add { MainModule.ScheduleChanged += value; } remove { MainModule.ScheduleChanged -= value; } }
    }
}
