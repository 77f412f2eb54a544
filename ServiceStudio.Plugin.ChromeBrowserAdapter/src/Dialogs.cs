/*
 * Wraps four dialog views. Each is a ViewHost that names a generated JavaScript module, the values
 * it hands to that view and the event names it listens for. CreateNativeObject gives each host a
 * nested Properties object whose methods raise the host's public C# events, so a call such as
 * TryAgain on that object reaches whoever subscribed on the host. MobileDevice builds OpenApp and
 * TroubleshootDeviceNotFound, sets their size and values, shows them with ShowDialog and closes
 * them from its own event handlers. Every event carries no argument except Help, which passes a
 * HelpType.
 */
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    #region IChromeUnresponsive

    /// <summary>
    /// Contract for the dialog shown when the browser stops responding; both strings reach the view
    /// under the keys browserName and descriptionErrorMessage.
    /// </summary>
    public interface IChromeUnresponsive
    {
        string BrowserName { get; set; }

        string DescriptionErrorMessage { get; set; }

        event ChromeUnresponsiveCloseClickedEventHandler CloseClicked;
    }

    public delegate void ChromeUnresponsiveCloseClickedEventHandler();

    public class ChromeUnresponsive : ViewHost, IChromeUnresponsive
    {
        public event ChromeUnresponsiveCloseClickedEventHandler CloseClicked;

        public string BrowserName { get; set; }

        public string DescriptionErrorMessage { get; set; }

        protected override string MainJsSource => "/ServiceStudio.Plugin.ChromeBrowserAdapter/Generated/BrowserUnresponsive.view.js";

        protected override string NativeObjectName => "ChromeUnresponsive";

        protected override string ModuleName => "BrowserUnresponsive.view";

        /// <summary>
        /// The returned Properties keeps a reference to this host, which is how its methods raise
        /// this host's events rather than another instance's.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// string.Format with "{0}" returns the literal unchanged, so this list is just
        /// "closeClicked", the camelCase form of the IProperties method below.
        /// </summary>
        protected override string[] Events => new string[]
        {
            string.Format("{0}", "closeClicked")
        };

        /// <summary>
        /// A new array is built on every read, so it holds whatever BrowserName and
        /// DescriptionErrorMessage are at that moment; a null string is passed on as null.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("browserName", BrowserName),
            new KeyValuePair<string, object>("descriptionErrorMessage", DescriptionErrorMessage)
        };

        internal interface IProperties
        {
            void CloseClicked();
        }

        private class Properties : IProperties
        {
            protected ChromeUnresponsive Owner { get; }

            public Properties(ChromeUnresponsive owner)
            {
                Owner = owner;
            }

            public void CloseClicked()
            {
                // The null-conditional invoke makes this a no-op when nobody has subscribed to
                // CloseClicked.
                Owner.CloseClicked?.Invoke();
            }
        }
    }
    #endregion IChromeUnresponsive
    #region IBrowserNotInstalled

    /// <summary>
    /// Contract for the dialog shown when the browser is missing; DownloadLink reaches the view
    /// under the key downloadLink.
    /// </summary>
    public interface IBrowserNotInstalled
    {
        string BrowserName { get; set; }

        string DownloadLink { get; set; }

        event BrowserNotInstalledTryAgainEventHandler TryAgain;
    }

    public delegate void BrowserNotInstalledTryAgainEventHandler();

    public class BrowserNotInstalled : ViewHost, IBrowserNotInstalled
    {
        public event BrowserNotInstalledTryAgainEventHandler TryAgain;

        public string BrowserName { get; set; }

        public string DownloadLink { get; set; }

        protected override string MainJsSource => "/ServiceStudio.Plugin.ChromeBrowserAdapter/Generated/BrowserNotInstalled.view.js";

        protected override string NativeObjectName => "BrowserNotInstalled";

        protected override string ModuleName => "BrowserNotInstalled.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events => new string[]
        {
            string.Format("{0}", "tryAgain")
        };

        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("browserName", BrowserName),
            new KeyValuePair<string, object>("downloadLink", DownloadLink)
        };

        internal interface IProperties
        {
            void TryAgain();
        }

        private class Properties : IProperties
        {
            protected BrowserNotInstalled Owner { get; }

            public Properties(BrowserNotInstalled owner)
            {
                Owner = owner;
            }

            public void TryAgain()
            {
                // Does nothing if no TryAgain handler is attached.
                Owner.TryAgain?.Invoke();
            }
        }
    }
    #endregion IBrowserNotInstalled
    #region IOpenApp

    public interface IOpenApp
    {
        event OpenAppOpenHelpEventHandler OpenHelp;
    }

    public delegate void OpenAppOpenHelpEventHandler();

    /// <summary>
    /// Overrides no PropertiesValues and reports only openHelp. MobileDevice opens a help topic on
    /// OpenHelp and closes this view itself, through its closeDialog action, once a webview is
    /// found.
    /// </summary>
    public class OpenApp : ViewHost, IOpenApp
    {
        public event OpenAppOpenHelpEventHandler OpenHelp;

        protected override string MainJsSource => "/ServiceStudio.Plugin.ChromeBrowserAdapter/Generated/OpenApp.view.js";

        protected override string NativeObjectName => "OpenApp";

        protected override string ModuleName => "OpenApp.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events => new string[]
        {
            string.Format("{0}", "openHelp")
        };

        internal interface IProperties
        {
            void OpenHelp();
        }

        private class Properties : IProperties
        {
            protected OpenApp Owner { get; }

            public Properties(OpenApp owner)
            {
                Owner = owner;
            }

            public void OpenHelp()
            {
                Owner.OpenHelp?.Invoke();
            }
        }
    }
    #endregion IOpenApp
    #region ITroubleshootDeviceNotFound

    /// <summary>
    /// DeviceType and SystemOS reach the view as deviceType and systemOS. MobileDevice picks them
    /// from its own type and from the host platform, and widens the dialog to 890 only for an iOS
    /// device on Windows, using 670 otherwise.
    /// </summary>
    public interface ITroubleshootDeviceNotFound
    {
        DeviceType DeviceType { get; set; }

        SystemOS SystemOS { get; set; }

        event TroubleshootDeviceNotFoundTryAgainEventHandler TryAgain;

        event TroubleshootDeviceNotFoundCancelEventHandler Cancel;

        event TroubleshootDeviceNotFoundHelpEventHandler Help;
    }

    public delegate void TroubleshootDeviceNotFoundTryAgainEventHandler();

    public delegate void TroubleshootDeviceNotFoundCancelEventHandler();

    /// <summary>
    /// The only handler here with an argument; MobileDevice combines the HelpType with the device
    /// type to choose one of four documentation ids.
    /// </summary>
    public delegate void TroubleshootDeviceNotFoundHelpEventHandler(HelpType helpType);

    public class TroubleshootDeviceNotFound : ViewHost, ITroubleshootDeviceNotFound
    {
        public event TroubleshootDeviceNotFoundTryAgainEventHandler TryAgain;

        public event TroubleshootDeviceNotFoundCancelEventHandler Cancel;

        public event TroubleshootDeviceNotFoundHelpEventHandler Help;

        public DeviceType DeviceType { get; set; }

        public SystemOS SystemOS { get; set; }

        protected override string MainJsSource => "/ServiceStudio.Plugin.ChromeBrowserAdapter/Generated/TroubleshootDeviceNotFound.view.js";

        protected override string NativeObjectName => "TroubleshootDeviceNotFound";

        protected override string ModuleName => "TroubleshootDeviceNotFound.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Three names in the same order as the events above, each the camelCase form of a
        /// Properties method.
        /// </summary>
        protected override string[] Events => new string[]
        {
            string.Format("{0}", "tryAgain"),
            string.Format("{0}", "cancel"),
            string.Format("{0}", "help")
        };

        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("deviceType", DeviceType),
            new KeyValuePair<string, object>("systemOS", SystemOS)
        };

        internal interface IProperties
        {
            void TryAgain();

            void Cancel();

            void Help(HelpType helpType);
        }

        private class Properties : IProperties
        {
            protected TroubleshootDeviceNotFound Owner { get; }

            public Properties(TroubleshootDeviceNotFound owner)
            {
                Owner = owner;
            }

            public void TryAgain()
            {
                Owner.TryAgain?.Invoke();
            }

            /// <summary>
            /// MobileDevice's Cancel handler only closes the view and leaves its cancel flag set,
            /// whereas its TryAgain handler clears the flag before closing.
            /// </summary>
            public void Cancel()
            {
                Owner.Cancel?.Invoke();
            }

            public void Help(HelpType helpType)
            {
                // Forwards the HelpType chosen in the view unchanged.
                Owner.Help?.Invoke(helpType);
            }
        }
    }
    #endregion ITroubleshootDeviceNotFound
}
