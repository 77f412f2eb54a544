/*
 * Declares the debugger start tab. It holds the chosen target device id and a flag for whether the
 * module uses the new runtime. It also manages the entry modules combo box, whose refresh list
 * defaults to null, the supported browser targets and an error message.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IDebuggerStartTabPresenter : IPresenter
    {
        Guid DebuggerTarget { get; set; }
        public bool EspaceTypeIsNewRuntime { get; set; }

        void RefreshEntryESpacesCombobox(IEnumerable<EntryESpace> entryESpacesToRefresh = null);

        void SetSupportedTargets(IEnumerable<BrowserAdapterFactory> factories);

        IView View { get; }
        void ClearErrorMessage();
        void SetErrorMessage(string errorDetails, string errorDescription);
    }
}
