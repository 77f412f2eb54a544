/*
 * Holds the names of debugger shortcut actions as string constants. Each value is exactly its
 * identifier, so a reported action such as DebuggerStepOver reaches telemetry as the text
 * "DebuggerStepOver". The nested Action class only scopes the names in code; it adds nothing to
 * the reported value.
 */
namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the shortcut actions the debugger reports.
    /// </summary>
    public static class ShortcutKeysConstants
    {
        // chosen: the tree holds no value for this
        public static class Action
        {
            /// <summary>
            /// Because these are const, callers in other assemblies hold a copy of the literal.
            /// Renaming a field here leaves the reported text the same unless the string itself
            /// changes.
            /// </summary>
            public const string DebuggerAbort = "DebuggerAbort";
            public const string DebuggerAddWatch = "DebuggerAddWatch";
            public const string DebuggerContinue = "DebuggerContinue";
            public const string DebuggerContinueToBreakpoint = "DebuggerContinueToBreakpoint";
            public const string DebuggerEnd = "DebuggerEnd";
            public const string DebuggerRemoveAllWatches = "DebuggerRemoveAllWatches";
            public const string DebuggerRemoveWatch = "DebuggerRemoveWatch";
            public const string DebuggerStart = "DebuggerStart";
            public const string DebuggerStepIn = "DebuggerStepIn";
            public const string DebuggerStepOut = "DebuggerStepOut";
            public const string DebuggerStepOver = "DebuggerStepOver";
        }
    }
}
