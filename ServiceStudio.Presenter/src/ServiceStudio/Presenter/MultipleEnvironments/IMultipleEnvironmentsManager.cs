/*
 * Returns one environment hostname response chosen by priority.
 */
using ServiceStudio.Presenter.LoginCheckEnvironment;

namespace ServiceStudio.Presenter.MultipleEnvironments
{
    public interface IMultipleEnvironmentsManager
    {
        EnvironmentHostnameResponse GetEnvironmentByPriority();
    }
}
