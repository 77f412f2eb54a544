/*
 * Internal visitor with one Visit overload for each of nine debugger event types. Any class
 * implementing it must supply all nine overloads.
 */
namespace ServiceStudio.PluginAPI.Debugger
{
    internal interface IDebuggerEventVisitor
    {
        void Visit(AtBreakpointEvent e);
        void Visit(ExceptionThrownEvent e);
        void Visit(ContinueEvent e);
        void Visit(ThreadEndEvent e);
        void Visit(StopDebugSessionEvent e);
        void Visit(DebugSessionReadyEvent e);
        void Visit(ConcurrentAtBreakpointEvent e);
        void Visit(BeforeSuspendEvent e);
        void Visit(LoggedInUsersChangedEvent e);
    }
}
