/*
 * Schedule editor callbacks: the view pulls a ScheduleEditorViewInfo but reports changes as
 * ScheduleEditorViewData, a different type.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate ScheduleEditorViewInfo ScheduleEditorViewGetScheduleEventHandler();

    public delegate void ScheduleEditorViewScheduleChangedEventHandler(ScheduleEditorViewData schedule);
}
