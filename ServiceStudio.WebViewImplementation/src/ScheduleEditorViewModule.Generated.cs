/*
 * Bridges the schedule editor's script module and .NET. The script reads the current schedule
 * through the getSchedule call and reports edits through scheduleChanged. The Properties native
 * object routes both calls into this module's events, and Events lists them by name. No script
 * methods, child views or properties are defined here.
 */
using ReactViewControl;
using ServiceStudio.View;
using System;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IScheduleEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IScheduleEditorViewModule
    {
    }

    public class ScheduleEditorViewModule : ViewModuleContainer, IScheduleEditorViewModuleReact
    {
        /// <summary>
        /// Gets a new adapter for this module
        /// </summary>
        private IScheduleEditorView view;
        /// <summary>
        /// An empty view name is passed, and the first adapter built is cached for all later calls.
        /// </summary>
        public virtual IScheduleEditorView View => GetViewAdapter("");

        internal IScheduleEditorView GetViewAdapter(string viewName) => view ?? (view = new ScheduleEditorViewAdapter(this, viewName));


        /// <summary>
        /// Event handler for the GetSchedule event
        /// </summary>
        public event ScheduleEditorViewGetScheduleEventHandler GetSchedule;

        /// <summary>
        /// Event handler for the ScheduleChanged event
        /// </summary>
        public event ScheduleEditorViewScheduleChangedEventHandler ScheduleChanged;





        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ScheduleEditor.view.js";

        protected override string NativeObjectName => "ScheduleEditorView";

        protected override string ModuleName => "ScheduleEditor.view";

        #region Native Object and Events

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        internal interface IProperties
        {
            ScheduleEditorViewInfo GetSchedule();
            void ScheduleChanged(ScheduleEditorViewData schedule);
        }

        private class Properties : IProperties
        {

            protected ScheduleEditorViewModule Owner { get; }
            public Properties(ScheduleEditorViewModule owner)
            {
                Owner = owner;
            }

            public ScheduleEditorViewInfo GetSchedule()
            {
                // With no handler attached, the script gets default(ScheduleEditorViewInfo), which
                // is null if that type is a class.
                return Owner.GetSchedule?.Invoke() ?? default(ScheduleEditorViewInfo);
            }
            public void ScheduleChanged(ScheduleEditorViewData schedule)
            {
                // An edit with no subscriber is dropped silently by the null-conditional call.
                Owner.ScheduleChanged?.Invoke(schedule);
            }
        }

        /// <summary>
        /// Names mirror the IProperties methods in camelCase, one entry each.
        /// </summary>
        protected override string[] Events => new[]
        {
            "getSchedule",
            "scheduleChanged"
        };
        #endregion
    }
}
