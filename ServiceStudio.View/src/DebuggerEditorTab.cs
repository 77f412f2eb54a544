/*
 * Lists the debugger editor tabs, each tagged with LocalizableForUser and a ResourcesKey naming an
 * entry of Properties.Common. Attributes are metadata read through reflection, so renaming a
 * member leaves its resource key untouched.
 */
#region

using System.Runtime.CompilerServices;
using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.View
{
    public enum DebuggerEditorTab
    {
        [LocalizableForUser]
        [ResourcesKey("Widgets", typeof(Properties.Common))]
        WidgetsTab,
        [LocalizableForUser]
        [ResourcesKey("Session", typeof(Properties.Common))]
        SessionTab,
        [LocalizableForUser]
        [ResourcesKey("Start", typeof(Properties.Common))]
        StartTab,
        [LocalizableForUser]
        [ResourcesKey("Client", typeof(Properties.Common))]
        ClientTab
    }
}
