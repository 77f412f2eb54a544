using System;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ServiceStudio.Framework;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.ProcessReuse;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation;

namespace ServiceStudio
{
    /// <summary>
    /// The IDE's start. Arguments for an instance that is already running are handed to it and this process ends.
    /// Otherwise the arguments are normalised, the view implementation is registered, and the Avalonia application
    /// runs on this (the main) thread, while the runtime is created and started on a worker thread: its start shows
    /// the first window through the view implementation, whose Start waits until the UI thread has run
    /// RunApplication, which this start posts when the view implementation raises Starting.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (CommandLineProcessor.Recycle(args))
            {
                return 0;
            }
            CommandLineArgumentsProcessor.ProcessArguments(ref args, out var showSplash);

            View.ViewImplementationProvider.SetInstance(() => new WebViewImplementation.ViewImplementationProvider());
            View.ViewImplementationProvider.Starting += () =>
                Dispatcher.UIThread.Post(() => View.ViewImplementationProvider.Instance.RunApplication((IApplication)Application.Current));

            var mainThread = Thread.CurrentThread;
            var runtimeArgs = args;
            Splash splash = null;
            return AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .AfterSetup(_ =>
                {
                    if (showSplash)
                    {
                        splash = new Splash();
                        splash.Show();
                    }
                    new Thread(() =>
                    {
                        var runtime = new RuntimeImplementation(runtimeArgs, new ProtectedResourcesAccessService(), mainThread);
                        runtime.Start(() => Dispatcher.UIThread.Post(() => splash?.ForceClose()));
                    }) { IsBackground = true, Name = "Runtime" }.Start();
                })
                .StartWithClassicDesktopLifetime(args, ShutdownMode.OnExplicitShutdown);
        }
    }
}
