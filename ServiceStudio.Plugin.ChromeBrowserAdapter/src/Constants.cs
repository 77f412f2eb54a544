/*
 * Holds the prefix string for debugger log lines.
 */
namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    class Constants
    {
        internal const string DebuggerLogPrefix = "[Debugger]";
    }
}
