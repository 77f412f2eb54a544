/*
 * Keeps the app's light or dark theme in step with the user's ThemeColor setting and with
 * Avalonia's resolved theme variant, and publishes the result. A setting change is marshalled to
 * the UI thread and turned into the application's RequestedThemeVariant. Avalonia then resolves
 * ActualThemeVariant, and that change event updates the static Theme, logs telemetry and raises
 * ThemeChanged. Initialize must run once an Application exists, so that it can hook that event,
 * apply the stored setting and set the web view background. Until then Theme holds the value
 * computed at type load.
 */
using Avalonia;
using Avalonia.Styling;
using ServiceStudio.UserSettings;
using System.ComponentModel;
using System.Drawing;
using WebViewControl;
using Avalonia.Threading;
using ServiceStudio.View;
using Theme = ServiceStudio.View.AppliedTheme;
using Avalonia.Platform;
using Color = System.Drawing.Color;
using System;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class NativeThemeProvider
    {
        /// <summary>
        /// Evaluated once, when the type is first used, before Initialize runs. A setting of Light
        /// or Dark is taken as is, and anything else follows the operating system theme.
        /// </summary>
        public static AppliedTheme Theme { get; private set; } = GetThemeToBeApplied();

        private static readonly Color DarkBackgroundColor = Color.FromArgb(23, 27, 31);

        public static event Action<AppliedTheme>? ThemeChanged;

        public static void Initialize()
        {
            // Subscribed before the null check, so setting changes are followed even when no
            // Application exists yet. Each later change calls LoadTheme, which returns early while
            // there is still no Application.
            Settings.Instance.PropertyChanged += OnSettingsPropertyChanged;

            var app = Application.Current;
            if (app is null)
            {
                return;
            }

            app.ActualThemeVariantChanged += OnActualThemeVariantChanged;

            LoadTheme(Settings.Instance.ThemeColor);
            UpdateWebViewTheme(app);
        }

        /// <summary>
        /// Reports Dark only when platform settings exist and report Dark. With no Application or
        /// no platform settings the result is Light.
        /// </summary>
        public static AppliedTheme GetOperatingSystemThemeBeingApplied()
            => Application.Current?.PlatformSettings != null && Application.Current.PlatformSettings.GetColorValues().ThemeVariant == PlatformThemeVariant.Dark ? AppliedTheme.Dark : AppliedTheme.Light;

        private static void LoadTheme(ThemeName requestedTheme)
        {
            var app = Application.Current;
            if (app is null)
            {
                return;
            }

            // Values other than Light and Dark map to Default, which lets Avalonia follow the
            // platform theme.
            app.RequestedThemeVariant = requestedTheme switch
            {
                ThemeName.Light => ThemeVariant.Light,
                ThemeName.Dark => ThemeVariant.Dark,
                _ => ThemeVariant.Default
            };
        }

        private static void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Settings.ThemeColor))
            {
                return;
            }

            Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                LoadTheme(Settings.Instance.ThemeColor);
            });
        }

        private static void OnActualThemeVariantChanged(object? sender, EventArgs e)
        {
            var app = Application.Current;
            if (app is null)
            {
                return;
            }

            AppliedTheme newTheme = GetThemeFromApp(app);
            if (Theme == newTheme)
            {
                return;
            }

            // Logged before Theme is reassigned, so OldAppliedTheme records the previous value.
            SSTelemetry.SystemEvent.Generic("ThemeChanged", parameters: new TelemetryParameters {
                { "RequestedTheme", Settings.Instance.ThemeColor },
                { "OldAppliedTheme", Theme.ToString() },
                { "NewAppliedTheme", newTheme.ToString() }
            });

            Theme = newTheme;
            ThemeChanged?.Invoke(Theme);
        }

        /// <summary>
        /// Any variant other than Dark, including custom ones, counts as Light.
        /// </summary>
        private static AppliedTheme GetThemeFromApp(Application app)
            => app.ActualThemeVariant == ThemeVariant.Dark ? AppliedTheme.Dark : AppliedTheme.Light;

        private static AppliedTheme GetThemeToBeApplied() => Settings.Instance.ThemeColor switch
        {
            ThemeName.Light => AppliedTheme.Light,
            ThemeName.Dark => AppliedTheme.Dark,
            _ => GetOperatingSystemThemeBeingApplied()
        };

        private static void UpdateWebViewTheme(Application app)
        {
            var newTheme = GetThemeFromApp(app);
            WebView.Settings.BackgroundColor = newTheme == AppliedTheme.Light ? Color.White : DarkBackgroundColor;
        }
    }
}
