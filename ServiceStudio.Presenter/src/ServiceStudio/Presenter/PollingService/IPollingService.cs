/*
 * Generic poller started and stopped explicitly, reporting results and exceptions through events.
 */
using System;

namespace ServiceStudio.Presenter.PollingService
{
    public interface IPollingService<Type>
    {
        event Action<Type> ResultUpdated;
        event Action<Exception> ExceptionOccured;
        void Start();
        void Stop();
    }
}
