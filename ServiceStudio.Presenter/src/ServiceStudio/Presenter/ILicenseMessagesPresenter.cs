/*
 * Presenter contract for a disposable list of license messages that can be refreshed.
 */
using System;

namespace ServiceStudio.Presenter
{
    public interface ILicenseMessagesPresenter : IBasePresenter, IDisposable
    {
        bool AllowMultipleSelection { get; }

        void RefreshList();
    }
}
