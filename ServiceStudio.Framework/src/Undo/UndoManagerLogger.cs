/*
 * Raises the undo trace switch to verbose, enabling the Log trace messages.
 */
namespace ServiceStudio.Undo
{
    public static partial class UndoManager
    {
        public static void EnableTraceSwitch()
        {
            UndoTraceSwitch.Level = System.Diagnostics.TraceLevel.Verbose;
        }
    }
}
