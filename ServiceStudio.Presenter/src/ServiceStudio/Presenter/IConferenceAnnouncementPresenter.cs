using System;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The conference banner of the start page; the server page disposes it when the page goes.
    /// </summary>
    public interface IConferenceAnnouncementPresenter : IDisposable
    {
    }
}
