/*
 * Adapts a plugin view to IViewHost: subclasses supply the script source, native object name,
 * module name and a properties object, while the base forwards the execution engine's resource
 * requests and key presses to its own events and relays close notifications. Bind must run before
 * those engine events reach the host, and the Escape key is handled first by an optional action
 * set through SetupEscapeKeyboardAction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.PluginAPI.View {

#pragma warning disable 1591

    public abstract class ViewHost : IViewHost {

        private Action escapeAction;

        protected abstract string MainJsSource { get; }

        protected abstract string NativeObjectName { get; }

        protected abstract string ModuleName { get; }

        protected abstract object CreateNativeObject();

        /// <summary>
        /// Detaches handlers from the previous engine before attaching to the new one, so a rebind
        /// does not leave the old engine calling this host, and passing null simply unbinds.
        /// </summary>
        void IViewHost.Bind(IViewHostExecutionEngine executionEngine) {
            if (ExecutionEngine != null) {
                ExecutionEngine.CustomResourceRequested -= OnExecutionEngineCustomResourceRequested;
                ExecutionEngine.KeyPressed -= OnKeyPressed;
            }
            ExecutionEngine = executionEngine;
            if (ExecutionEngine != null) {
                ExecutionEngine.CustomResourceRequested += OnExecutionEngineCustomResourceRequested;
                ExecutionEngine.KeyPressed += OnKeyPressed;
            }
        }

        /// <summary>
        /// Raises CustomResourceRequested with no options; returns null when no handler is
        /// subscribed.
        /// </summary>
        internal Resource RequestCustomResource(string url) {
            return CustomResourceRequested?.Invoke(url, Array.Empty<string>());
        }

        public event CustomResourceRequestedHandler CustomResourceRequested;

        public event Func<ShortcutKey, bool> KeyPressed;

        string IViewHost.MainJsSource { get { return MainJsSource; } }

        string IViewHost.NativeObjectName { get { return NativeObjectName; } }

        string IViewHost.ModuleName { get { return ModuleName; } }

        protected virtual string Source { get { return null; } }

        string IViewHost.Source { get { return Source; } }

        protected IViewHostExecutionEngine ExecutionEngine { get; private set; }

        object IViewHost.CreatePropertiesObject() {
            return CreateNativeObject();
        }

        protected virtual string[] Events { get { return Array.Empty<string>(); } }

        string[] IViewHost.Events { get { return Events; } }

        protected virtual KeyValuePair<string, object>[] PropertiesValues {
            get { return Array.Empty<KeyValuePair<string, object>>(); }
        }

        KeyValuePair<string, object>[] IViewHost.PropertiesValues { get { return PropertiesValues; } }

        protected virtual IEnumerable<ViewModule> Aliases { get { return Enumerable.Empty<ViewModule>(); } }

        IEnumerable<ViewModule> IViewHost.Aliases { get { return Aliases; } }

        public void Close() {
            Closed?.Invoke();
        }

        public event Action Closed;

        /// <summary>
        /// DialogClosing subscribers can cancel the close by setting Cancel on the shared args.
        /// </summary>
        public void OnClosing(CancelEventArgs args) {
            DialogClosing?.Invoke(args);
        }

        public event Action<CancelEventArgs> DialogClosing;

        public void OnClosed() {
            DialogClosed?.Invoke();
        }

        public event Action DialogClosed;

        public int Width { get; set; }

        public int Height { get; set; }

        public int MinWidth { get; set; }

        public int MinHeight { get; set; }

        public bool IsRecessed { get; set; }

        public void SetupEscapeKeyboardAction(Action escapeAction) {
            this.escapeAction = escapeAction;
        }

        /// <summary>
        /// Escape runs the configured action and reports the key as handled without raising
        /// KeyPressed; other keys go to KeyPressed subscribers, and with none the key counts as
        /// unhandled (false).
        /// </summary>
        private bool OnKeyPressed(ShortcutKey key) {
            if (key == ShortcutKey.Escape && escapeAction != null) {
                escapeAction();
                return true;
            }
            // When several handlers are subscribed, the multicast delegate returns only the last
            // handler's result.
            return KeyPressed?.Invoke(key) ?? false;
        }

        /// <summary>
        /// Passes the engine's resource key and options unchanged to CustomResourceRequested;
        /// returns null if nobody handles it.
        /// </summary>
        private Resource OnExecutionEngineCustomResourceRequested(string resourceKey, params string[] options) {
            return CustomResourceRequested?.Invoke(resourceKey, options);
        }

        /// <summary>
        /// Base for property wrappers that keep a reference to their owner of ConcreteType.
        /// </summary>
        protected abstract class Properties<ConcreteType> {

            protected readonly ConcreteType owner;

            public Properties(ConcreteType owner) {
                this.owner = owner;
            }
        }
    }

#pragma warning restore 1591
}
