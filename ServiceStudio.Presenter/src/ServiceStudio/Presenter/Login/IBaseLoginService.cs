/*
 * Tries a login for a top-level presenter and returns whether it succeeded; the options and
 * cancellation token take their defaults when omitted.
 */
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using System.Threading;

namespace ServiceStudio.Presenter.Login
{
    public interface IBaseLoginService
    {
        bool TryLogin(ITopLevelPresenter aggregator, IExtendedLoginInfo loginInfo, LoginOptions loginOptions = default(LoginOptions), CancellationToken token = default(CancellationToken));
    }
}
