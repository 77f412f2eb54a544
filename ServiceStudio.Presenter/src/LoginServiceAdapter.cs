/*
 * Bridges the presenter's base login contract to an ILoginService: TryLogin converts the login
 * info to its password-based type and returns the result of StartLogin, while FindPasswordLogin
 * looks up saved servers in the MRU settings.
 */
using System;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Login;
using ServiceStudio.UserSettings;

internal class LoginServiceAdapter : IBaseLoginService
{
    private readonly ILoginService _loginService;

    internal LoginServiceAdapter(ILoginService loginService)
    {
        _loginService = loginService;
    }

    /// <summary>
    /// Finds a remembered password-based login for a host, optionally for one user compared
    /// case-insensitively; entries with an empty HostInfo are excluded first, and with no match a
    /// new empty ExtendedLoginInfoWithPassword is returned, so the result is never null.
    /// </summary>
    internal static IExtendedLoginInfo FindPasswordLogin(HostInfo hostInfo, string userName = null)
    {
        var servers = Settings.Instance.MruServers.PasswordBasedServersList
            .Where(server => !server.HostInfo.Equals(HostInfo.Empty) && server.HostInfo.Equals(hostInfo));
        if (!userName.IsNullOrEmpty())
        {
            servers = servers.Where(server => server.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase));
        }
        return servers.FirstOrDefault() ?? new ExtendedLoginInfoWithPassword();
    }

    public bool TryLogin(ITopLevelPresenter aggregator, IExtendedLoginInfo loginInfo, LoginOptions loginOptions = default, CancellationToken token = default)
    {
        return _loginService.StartLogin(aggregator, loginInfo.AsExtendedLoginInfoWithPasswordType(), loginOptions, token);
    }
}
