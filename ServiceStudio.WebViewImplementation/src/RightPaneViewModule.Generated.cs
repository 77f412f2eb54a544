/*
 * Connects the right pane's script module to .NET in both directions. The script calls a
 * Properties native object, which raises this module's events, and .NET runs script functions by
 * name through ExecutionEngine. CreateNativeObject binds that object to this module. Events names
 * the calls it exposes. The two child modules are fetched by key through GetOrAddChildView, and
 * GetViewAdapter builds the adapter that presenters use.
 */
using ReactViewControl;
using ServiceStudio.View;
using System;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IRightPaneViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IRightPaneViewModule
    {
    }

    public class RightPaneViewModule : ViewModuleContainer, IRightPaneViewModuleReact
    {
        /// <summary>
        /// Gets a new adapter for this module
        /// </summary>
        private IRightPaneView view;
        /// <summary>
        /// Always passes an empty view name. Because GetViewAdapter caches the first adapter it
        /// builds, every later call returns that same adapter, whatever name is given.
        /// </summary>
        public virtual IRightPaneView View => GetViewAdapter("");

        internal IRightPaneView GetViewAdapter(string viewName) => view ?? (view = new RightPaneViewAdapter(this, viewName));


        /// <summary>
        /// Event handler for the GetPanesHeight event
        /// </summary>
        public event RightPaneViewGetPanesHeightEventHandler GetPanesHeight;

        /// <summary>
        /// Event handler for the PanesHeightChanged event
        /// </summary>
        public event RightPaneViewPanesHeightChangedEventHandler PanesHeightChanged;

        /// <summary>
        /// Method refreshPanesHeight defined in the JavaScript
        /// </summary>
        public void RefreshPanesHeight()
        {
            // The string names the script-side function, so it has to be kept in step with the
            // script by hand; no arguments are sent.
            ExecutionEngine.ExecuteMethod(this, "refreshPanesHeight");
        }
        /// <summary>
        /// Each key names a child view in the script module, and the child module is fetched or
        /// added under that key.
        /// </summary>
        public ITreeAggregatorViewModule TreeAggregator => GetOrAddChildView<TreeAggregatorViewModule>("treeAggregator");

        public IPropertiesPanelViewModule PropertiesPanel => GetOrAddChildView<PropertiesPanelViewModule>("propertiesPanel");




        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/RightPane.view.js";

        protected override string NativeObjectName => "RightPaneView";

        protected override string ModuleName => "RightPane.view";

        #region Native Object and Events

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        internal interface IProperties
        {
            PanesHeight GetPanesHeight();
            void PanesHeightChanged(PanesHeight panesHeight);
        }

        private class Properties : IProperties
        {

            protected RightPaneViewModule Owner { get; }
            public Properties(RightPaneViewModule owner)
            {
                Owner = owner;
            }

            public PanesHeight GetPanesHeight()
            {
                // With no handler attached, the script gets default(PanesHeight); with several
                // handlers, the delegate returns the last handler's result.
                return Owner.GetPanesHeight?.Invoke() ?? default(PanesHeight);
            }
            public void PanesHeightChanged(PanesHeight panesHeight)
            {
                Owner.PanesHeightChanged?.Invoke(panesHeight);
            }
        }

        /// <summary>
        /// One camelCase name for each IProperties method.
        /// </summary>
        protected override string[] Events => new[]
        {
            "getPanesHeight",
            "panesHeightChanged"
        };
        #endregion
    }
}
