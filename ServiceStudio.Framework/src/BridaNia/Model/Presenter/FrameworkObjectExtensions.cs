/*
 * Resolves loggers and tracers for a top-level presenter, or for a model object through the
 * aggregator that owns its space, by passing the presenter's Id to the shared Providers registry.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace BridaNia.Model.Presenter
{
    public static class FrameworkObjectExtensions
    {
        public static ILoggersProvider GetLoggers(this IBaseTopLevelPresenter topLevelPresenter)
        {
            // A null presenter gives a null id, which makes Providers return the default loggers
            // provider.
            var loggersProvider = Providers.Instance.GetLoggers(topLevelPresenter?.Id);

            return loggersProvider;
        }

        public static IGeneralLogger GetGeneralLogger(this IBaseTopLevelPresenter topLevelPresenter)
        {
            return topLevelPresenter.GetLoggers().GeneralLogger;
        }

        public static ILoggersProvider GetLoggers(this AbstractObject obj)
        {

            // If the aggregator is null, the cast yields null and the default loggers are used; an
            // aggregator that is not a presenter throws InvalidCastException.
            var loggersProvider =
                ((IBaseTopLevelPresenter) Runtime.Instance.GetAggregator(obj?.OwnerESpace)).GetLoggers();

            return loggersProvider;
        }

        public static IGeneralLogger GetGeneralLogger(this AbstractObject obj)
        {
            return obj.GetLoggers().GeneralLogger;
        }

        public static ITracer GetTracer(this IBaseTopLevelPresenter topLevelPresenter)
        {
            var tracerProvider = Providers.Instance.GetTracer(topLevelPresenter?.Id);

            return tracerProvider;
        }
    }
}
