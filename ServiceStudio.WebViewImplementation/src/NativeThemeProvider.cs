/*
 * Keeps the application's styles holding one light or dark theme that follows the ThemeColor
 * setting. Initialize must run first: it subscribes to settings changes and adds the initial
 * theme. Each later ThemeColor change then swaps that theme on the UI thread and raises
 * ThemeChanged.
 */
using System;
using System.Linq;
using BridaNia.GuidedTour.Framework;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Markup.Xaml.Styling;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.UserSettings;
using ServiceStudio.WebViewImplementation.Themes;

namespace ServiceStudio.WebViewImplementation
{
	internal static class NativeThemeProvider
	{
		public static event Action<ThemeName> ThemeChanged;

		public static ThemeName Theme => Settings.Instance.ThemeColor;

		public static void Initialize()
		{
			Settings.Instance.PropertyChanged += OnSettingsPropertyChanged;
			LoadTheme();
		}

		private static void LoadTheme()
		{
			Application.Current.Styles.Add(CreateTheme(Theme));
		}

		private static void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Settings.ThemeColor))
			{
				TryReplaceTheme(Theme);
			}
		}

		private static void TryReplaceTheme(ThemeName theme)
		{
			// The swap is posted to the UI dispatcher at Normal priority, so it runs after the
			// settings change has returned, with the theme read at the time of the change.
			Dispatcher.UIThread.AsyncExecuteInUIThread(
				() =>
				{
					var styles = Application.Current.Styles;
					// If no ITheme is in the styles yet, as before Initialize, the change is
					// dropped and ThemeChanged is not raised.
					var oldTheme = styles.OfType<ITheme>().FirstOrDefault();

					if (oldTheme != null)
					{
						var newTheme = CreateTheme(theme);
						styles.Remove(oldTheme);
						styles.Add(newTheme);
						ThemeChanged?.Invoke(theme);
					}
				},
				DispatcherPriority.Normal);
		}

		private static ITheme CreateTheme(ThemeName theme)
		{
			// Only Dark gets the dark theme; every other value falls back to the light one.
			return theme switch
			{
				ThemeName.Dark => new DarkTheme(),
				_ => new LightTheme(),
			};
		}
	}
}
