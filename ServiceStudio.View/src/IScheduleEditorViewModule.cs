/*
 * Provides the schedule editor view with events that fetch the schedule and report changes to it.
 */
namespace ServiceStudio.View;

public interface IScheduleEditorViewModule
{
    IScheduleEditorView View { get; }

    event ScheduleEditorViewGetScheduleEventHandler GetSchedule;
    event ScheduleEditorViewScheduleChangedEventHandler ScheduleChanged;
}
