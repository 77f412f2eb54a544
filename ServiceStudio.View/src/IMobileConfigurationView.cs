/*
 * A disposable view that is initialized with an app's name, key, protocol and login information.
 */
using System;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.View;

public interface IMobileConfigurationView : IView, IDisposable
{
    void InitializeApplication(string appName, string appKey, string protocol, ILoginInfoBase login);
}
