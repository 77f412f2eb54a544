/*
 * Registers an adapter factory under a fixed identifier that offers an iOS device target for
 * mobile segmentations only. It creates an IOSDevice that writes to the caller's log callback.
 */
using System;
using ServiceStudio.PluginAPI.Debugger;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    [BrowserAdapter("{AD6C2398-E60E-42FC-859D-0C92BA5D7C17}")]
    public sealed class ChromeIOSAdapterFactory : BrowserAdapterFactory<ChromeIOSAdapterFactory>
    {
        public override string Description => "iOS\ndevice";

        public override int Order => 3;

        /// <summary>
        /// The icon path is built from this type's namespace, so it follows the namespace if the
        /// class moves.
        /// </summary>
        public override string Icon => $"/{base.GetType().Namespace}.Images.iOS.ico";

        public override IBrowser CreateBrowserAdapter(Action<string> log) => new IOSDevice(log);

        public override bool AppliesTo(SegmentationKind kind) => kind.IsMobile();
    }
}
