/*
 * Adapts a plugin's IViewHost into a ReactViewControl module. The module metadata and the native
 * properties object come from the host, and the proxy binds itself as the host's execution engine
 * so that host method calls run through this module. Once bound to a ReactViewHostForPlugins, it
 * relays that owner's custom resource requests and shortcut keys to the subscribers of its own
 * events.
 */
using System;
using System.Collections.Generic;

using BridaNia.ServiceStudio.ShortcutKeys;

using ReactViewControl;

using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class ViewModuleProxy : ViewModuleContainer, IViewHostExecutionEngine
    {
        public ViewModuleProxy(IViewHost viewHost)
        {
            ViewHost = viewHost;
            viewHost.Bind(this);
        }

        protected override string NativeObjectName => ViewHost.NativeObjectName;

        protected override string MainJsSource => ViewHost.MainJsSource;

        protected override string ModuleName => ViewHost.ModuleName;

        protected override string Source => ViewHost.Source;

        protected override string[] Events => ViewHost.Events;

        protected override KeyValuePair<string, object>[] PropertiesValues => ViewHost.PropertiesValues;

        private IViewHost ViewHost { get; }

        public event Func<ShortcutKey, bool> KeyPressed;

        private CustomResourceRequestedHandler customResourceRequested;

        event CustomResourceRequestedHandler IViewHostExecutionEngine.CustomResourceRequested
        {
            add { customResourceRequested += value; }
            remove { customResourceRequested -= value; }
        }

        protected override object CreateNativeObject()
        {
            return ViewHost.CreatePropertiesObject();
        }

        /// <summary>
        /// Calls are routed through this module's ExecutionEngine with the proxy as the target.
        /// </summary>
        void IViewHostExecutionEngine.ExecuteMethod(IViewHost host, string methodCall, params object[] args)
        {
            ExecutionEngine.ExecuteMethod(this, methodCall, args);
        }

        T IViewHostExecutionEngine.EvaluateMethod<T>(IViewHost host, string methodCall, params object[] args)
        {
            return ExecutionEngine.EvaluateMethod<T>(this, methodCall, args);
        }

        internal void Bind(ReactViewHostForPlugins owner)
        {
            // Both subscriptions stay in place for the owner's lifetime, since nothing shown here
            // removes them.
            owner.CustomResourceRequested += OnOwnerCustomResourceRequested;
            owner.KeyPressed += OnShortcutKeyPressed;
        }

        private ReactViewControl.Resource OnOwnerCustomResourceRequested(string resourceKey, params string[] options)
        {
            var targetResource = customResourceRequested?.Invoke(resourceKey, options);
            // Converts the plugin-side resource into a ReactViewControl.Resource. With no
            // subscriber or a null result, it returns null.
            return targetResource != null ? new ReactViewControl.Resource(targetResource.Content, targetResource.Extension) : null;
        }

        private bool OnShortcutKeyPressed(ShortcutKey key)
        {
            // Without subscribers, the key is reported as not handled.
            return KeyPressed?.Invoke(key) ?? false;
        }
    }
}
