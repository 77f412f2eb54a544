/*
 * Creates logger, tracer and book-meeting providers. The telemetry owner and logger parameters
 * default to null, so callers may omit them.
 */
using ServiceStudio.Common.Observability;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Presenter.BookMeeting;

namespace ServiceStudio.Presenter;

public interface IProvidersFactory
{
    ILoggersProvider CreateLoggersProvider(ICustomTelemetryProvider telemetryProvider = null);
    ITracerProvider CreateTracerProvider(ICustomTelemetryProvider owner = null, ILogger logger = null);
    IBookMeetingProvider CreateBookMeetingProvider(ITopLevelPresenter topLevelPresenter);
}
