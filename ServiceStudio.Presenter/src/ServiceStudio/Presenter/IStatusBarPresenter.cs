/*
 * Declares a disposable status bar presenter with a status message, a login-info flag, a settable
 * save-in-progress flag, and a setter for module text with separate tooltip text.
 */
using BridaNia.ObjectKeys;
using System;
using ServiceStudio.Common;

namespace ServiceStudio.Presenter
{
    public interface IStatusBarPresenter : IDisposable
    {
        string StatusMessage { get; }
        bool ShowLoginInfo { get; }
        bool IsSaveInProgress { get; set; }

        void SetESpaceInfo(string eSpaceInfo, string eSpaceInfoForTooltip);
    }
}
