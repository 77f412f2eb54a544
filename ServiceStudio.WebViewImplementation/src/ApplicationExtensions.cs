using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls.ApplicationLifetimes;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Extensions methods for the Avalonia <see cref="Avalonia.Application"/> class.
    /// </summary>
    static class ApplicationExtensions
    {
        /// <summary>
        /// Gets all windows created by the given application.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <returns>A collection of the application's windows.</returns>
        public static IEnumerable<Avalonia.Controls.Window> GetWindows(this Avalonia.Application application)
        {
            // Never returns null: a missing application or lifetime yields an empty sequence
            // instead.
            return application.GetApplicationLifetime()?.Windows ?? Enumerable.Empty<Avalonia.Controls.Window>();
        }

        /// <summary>
        /// Specifies whether the given application has at least one modal dialog currently opened.
        /// </summary>
        /// <param name="application">The application to check.</param>
        /// <returns><see langword="true"/> if there is at least one modal dialog currently open;
        /// <see langword="false"/> - otherwise.</returns>
        public static bool HasOpenedModalDialogs(this Avalonia.Application application)
        {
            if (application == null)
            {
                return false;
            }

            // Only DialogWindow instances are counted; any other window type is ignored, even when
            // shown modally.
            return application.GetWindows()?.OfType<DialogWindow>()?.Any(d => d.IsModal) ?? false;
        }

        /// <summary>
        /// Casts the Avalonia <see cref="IApplicationLifetime"/> to the concrete
        /// <see cref="ClassicDesktopStyleApplicationLifetime"/> type.
        /// </summary>
        /// <param name="application">The application whose lifetime to get.</param>
        /// <returns>The application's lifetime.</returns>
        public static ClassicDesktopStyleApplicationLifetime GetApplicationLifetime(this Avalonia.Application application)
        {
            // Hard cast: a null application or lifetime gives null, but a lifetime of any other
            // type throws InvalidCastException instead of returning null.
            return (ClassicDesktopStyleApplicationLifetime) application?.ApplicationLifetime;
        }

        /// <summary>
        /// Casts the given Avalonia application to our concrete <see cref="App"/> implementation.
        /// </summary>
        /// <param name="application">The application to cast.</param>
        /// <returns>The <see cref="App"/> instance.</returns>
        public static App Concrete(this Avalonia.Application application)
        {
            // Hard cast: throws InvalidCastException when the application is not an App; null
            // passes through as null.
            return (App) application;
        }
    }
}
