/*
 * Hosts a script-driven view shown when the browser is not installed and relays its single
 * "tryAgain" event to .NET subscribers. The host hands a Properties object to the view as its
 * native object. When the view calls TryAgain on it, Properties raises the owner's TryAgain event.
 * If no handler is attached, nothing happens.
 */
using ServiceStudio.PluginAPI.View;


namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    public delegate void ChromeNotInstalledTryAgainEventHandler();

    public interface IChromeNotInstalled
    {
        event ChromeNotInstalledTryAgainEventHandler TryAgain;
    }

    public class ChromeNotInstalled : ViewHost, IChromeNotInstalled
    {
        protected override string MainJsSource => "/ServiceStudio.Plugin.ChromeBrowserAdapter/Generated/ChromeNotInstalled.view.js";

        protected override string NativeObjectName { get; } = "ChromeNotInstalled";

        protected override string ModuleName { get; } = "ChromeNotInstalled.view";
        protected override object CreateNativeObject() => new Properties(this);

        protected override string[] Events { get; } = new string[]
        {
            "tryAgain"
        };

        public event ChromeNotInstalledTryAgainEventHandler TryAgain;
        private class Properties : IProperties
        {
            /// <summary>
            /// Properties keeps a reference to its view so the private event field can be raised
            /// from this nested class.
            /// </summary>
            protected ChromeNotInstalled Owner { get; }

            public Properties(ChromeNotInstalled owner) => Owner = owner;

            public void TryAgain() => Owner.TryAgain?.Invoke();
        }

        internal interface IProperties
        {
            void TryAgain();
        }
    }
}
