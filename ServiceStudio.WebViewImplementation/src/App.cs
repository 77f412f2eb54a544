using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Themes;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The Avalonia application of the IDE. It runs under the classic desktop lifetime
    /// (StartWithClassicDesktopLifetime, ShutdownMode.OnExplicitShutdown): the presenters decide when
    /// it ends, through ViewImplementationProvider.ExitApplication. Its styles hold the base theme and
    /// one palette (ITheme), which NativeThemeProvider swaps. A quit asked by the platform (the
    /// application menu's Quit, the session ending) is refused at first and handed to the presenters
    /// as ShutdownRequested plus QuitApplicationRequested, which close the main windows one by one.
    /// </summary>
    public class App : Application, IApplication
    {
        /// <summary>
        /// Set once the lifetime has raised Startup.
        /// </summary>
        public bool HasStarted { get; private set; }

        public event Action ShutdownRequested;
        public event Action AboutRequested;
        public event Action PreferencesRequested;
        public event Action QuitApplicationRequested;

        public override void Initialize()
        {
            Styles.Add(new FluentTheme());
            Styles.Add(new LightTheme());
            NativeMenu.SetMenu(this, CreateApplicationMenu());
        }

        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime)
            {
                lifetime.Startup += (_, _) => HasStarted = true;
                lifetime.ShutdownRequested += OnShutdownRequested;
            }
            base.OnFrameworkInitializationCompleted();
        }

        private void OnShutdownRequested(object sender, ShutdownRequestedEventArgs e)
        {
            e.Cancel = true;
            ShutdownRequested?.Invoke();
            QuitApplicationRequested?.Invoke();
        }

        /// <summary>
        /// The application menu (shown by macOS in the menu bar): About and Preferences.
        /// </summary>
        private NativeMenu CreateApplicationMenu()
        {
            var about = new NativeMenuItem("About");
            about.Click += (_, _) => AboutRequested?.Invoke();
            var preferences = new NativeMenuItem("Preferences...");
            preferences.Click += (_, _) => PreferencesRequested?.Invoke();
            return new NativeMenu { Items = { about, new NativeMenuItemSeparator(), preferences } };
        }
    }
}
