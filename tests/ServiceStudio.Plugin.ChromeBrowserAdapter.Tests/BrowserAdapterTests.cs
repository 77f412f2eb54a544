/*
 * Checks the Chrome browser adapter plugin in three ways. Running the static constructors of its
 * discoverable types registers its adapter factories with PluginProvider. A Chrome instance
 * attaches to a FakeDevToolsBrowser, evaluates code globally and in a paused frame, and resumes on
 * Continue. An AndroidDevice finds a phone through FakeAdbServer, forwards a local port to the
 * phone's webview socket and attaches to it. Both attaching tests register FeaturesOff first.
 */
using System.Runtime.CompilerServices;
using BridaNia.Model.Plugins;
using Newtonsoft.Json.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.Tests;

public class BrowserAdapterTests
{
    [Fact]
    public void DiscoveryRegistersTheAdapterFactoriesTheDebuggerOffers()
    {
        // What the host's type discovery does for the plugin assembly.
        foreach (var type in typeof(Chrome).Assembly.GetTypes().Where(t => PluginProvider.DiscoverableType.IsAssignableFrom(t)))
        {
            // Runs the static constructors from each discoverable type up through all its base
            // types; the factory list read afterwards depends on this.
            for (var t = type; t != null; t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
        }

        // PluginProvider's list is shared, so it is filtered to this plugin's assembly before
        // checking order and contents.
        var factories = PluginProvider.BrowserAdapterFactories.Where(f => f.GetAssembly() == typeof(Chrome).Assembly).ToList();
        Assert.Equal(new[] { "Android device", "iOS device" }, factories.Take(2).Select(f => f.Description));
        // After the first two factories, the rest are compared sorted, so their order is not part
        // of the check.
        Assert.Equal(new[] { "Edge", "Edge (emulated)" }, factories.Skip(2).Select(f => f.Description).OrderBy(d => d));
        Assert.Equal(new Guid("{AD6C2398-E60E-42FC-859D-0C92BA5D7C17}"), factories[1].GetGuid());
        // The device adapters are offered for mobile apps only.
        Assert.True(factories[0].AppliesTo(SegmentationKind.Mobile) && factories[1].AppliesTo(SegmentationKind.Mobile));
        Assert.False(factories[0].AppliesTo(SegmentationKind.CrossDevice) || factories[1].AppliesTo(SegmentationKind.CrossDevice));
    }

    [Fact]
    public void ABrowserAttachesToItsBlankTabAndEvaluatesInThePausedFrame()
    {
        FeaturesOff.Register();
        var port = FakeDevToolsBrowser.FreePort();
        // The same free port goes to both Chrome and the fake endpoint so they meet; the fake
        // starts before the attach that needs it.
        var browser = new Chrome(new HttpRestService(), Path.Combine(Path.GetTempPath(), "cdp-test"), debuggingPort: port, timeout: TimeSpan.FromSeconds(5));
        using var devTools = new FakeDevToolsBrowser(port);
        // Runtime.evaluate answers 42 and evaluateOnCallFrame answers "local " plus the frame id,
        // so each reply shows which command, and which frame, produced it.
        devTools.EvaluationResult = cmd => (string)cmd["method"] == "Runtime.evaluate" ? 42 : "local " + cmd["params"]["callFrameId"];

        // The URL filter accepts no page, yet the attach is expected to succeed on the fake's
        // single blank tab.
        Assert.Equal(ConnectionStatus.Succeed, browser.TryAttachToBrowser(url => false, new CustomEventArgs(null)));
        Assert.True(browser.IsConnected);
        Assert.Equal(42, browser.Evaluate<int>("6*7"));

        var paused = new ManualResetEventSlim();
        browser.Paused += paused.Set;
        // Pushing Debugger.paused should raise Paused; waiting on the event keeps the next
        // evaluation from racing it.
        devTools.Send(JObject.Parse("{\"method\":\"Debugger.paused\",\"params\":{\"callFrames\":[{\"callFrameId\":\"frame-1\",\"functionName\":\"f\"}]}}")).Wait();
        Assert.True(paused.Wait(TimeSpan.FromSeconds(5)));
        // While paused, evaluation goes through the top call frame, "frame-1".
        Assert.Equal("local frame-1", browser.Evaluate<string>("x"));

        browser.Continue();
        // After Continue, evaluation is global again and answers 42.
        Assert.Equal(42, browser.Evaluate<int>("6*7"));
        browser.Disconnect();
        Assert.False(browser.IsConnected);
        // Answer adds commands on another thread under the same lock.
        lock (devTools.Commands)
        {
            Assert.Contains(devTools.Commands, c => (string)c["method"] == "Debugger.resume");
        }
    }

    [Fact]
    public void AnAndroidPhoneIsFoundThroughAdbAndItsAppWebviewAttached()
    {
        FeaturesOff.Register();
        using var adb = new FakeAdbServer();
        // Points the adb client at the fake server; the variable is set for the whole process and
        // is not reset afterwards.
        Environment.SetEnvironmentVariable("ANDROID_ADB_SERVER_PORT", adb.Port.ToString());
        var port = FakeDevToolsBrowser.FreePort();
        var phone = new AndroidDevice(new HttpRestService(), debuggingPort: port, timeout: TimeSpan.FromSeconds(5));
        // What adb's forward makes of the phone's webview socket: its DevTools on the local port.
        using var webview = new FakeDevToolsBrowser(port, "https://example.test/App/Home");
        webview.EvaluationResult = cmd => 7;

        // The URL filter matches the webview's host, and FakeWorkspace runs the wait dialog's
        // operation straight away.
        var status = phone.TryAttachToBrowser(url => url.Host == "example.test", new CustomEventArgs(FakeWorkspace.Create()));

        Assert.Equal(ConnectionStatus.Succeed, status);
        // Exactly one forward is asked for: the local debugging port onto the abstract socket the
        // device listed.
        Assert.Equal(new[] { $"norebind:tcp:{port};localabstract:webview_devtools_remote_4242" }, adb.Forwards);
        Assert.Equal(7, phone.Evaluate<int>("7"));
        phone.Disconnect();
    }
}
