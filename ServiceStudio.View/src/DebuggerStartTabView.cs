/*
 * Declares callbacks for the debugger start tab: two click notifications, getters for an error
 * message, tab info and a disabled flag, and a report of the open-in-browser checkbox state.
 */
#region

using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.View
{
    public delegate void DebuggerStartTabViewDebuggerDocLinkClickedEventHandler();
    public delegate void DebuggerStartTabViewStartDebuggerClickedEventHandler();
    public delegate DebuggerErrorMessage DebuggerStartTabViewGetErrorMessageEventHandler();
    public delegate DebuggerStartTabInfo DebuggerStartTabViewGetDebuggerStartTabInfoEventHandler();
    public delegate bool DebuggerStartTabViewGetIsStartDebuggerDisabledEventHandler();
    public delegate void DebuggerStartTabViewOpenInBrowserCheckedChangedEventHandler(bool openInBrowserChecked);
}
