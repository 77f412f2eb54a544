/*
 * Connects the left pane JS module to .NET. RefreshLeftPaneState asks the JS side to refresh, and
 * JS calls back through the Properties object from CreateNativeObject, either to fetch the current
 * LeftPaneState via the GetLeftPaneState event or to report a collapse toggle. The module also
 * exposes a Tools child module under the key "tools" and caches a single view adapter.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    // Interfaces representing the JS counterparts of the generated view modules/view adapters
    // and their properties. These should not be implemented by the user.
    public interface ILeftPaneViewModuleReact : IViewModule
    {
        void RefreshLeftPaneState();
    }

    // Module class
    public partial class LeftPaneViewModule : ViewModuleContainer, ILeftPaneViewModuleReact, ILeftPaneViewModule
    {
        /// <summary>
        /// Null until first requested, then reused for every later call.
        /// </summary>
        private ILeftPaneView view;

        public virtual ILeftPaneView View { get { return GetViewAdapter(""); } }

        internal ILeftPaneView GetViewAdapter(string viewName)
        {
            // The first viewName passed decides the adapter's name; later calls return the cached
            // adapter whatever name they pass.
            return view ?? (view = new LeftPaneViewAdapter(this, viewName));
        }

        #region Module API - Module events
        public event LeftPaneViewGetLeftPaneStateEventHandler GetLeftPaneState;
        public event LeftPaneViewLeftPaneCollapsedToggledEventHandler LeftPaneCollapsedToggled;
        #endregion

        #region Module API - Module methods
        public void RefreshLeftPaneState()
        {
            // Calls the JS refreshLeftPaneState with no arguments; the JS side is then expected to
            // re-read state through GetLeftPaneState.
            this.ExecutionEngine.ExecuteMethod(this, "refreshLeftPaneState");
        }
        #endregion

        #region Module API - Sub-Modules
        /// <summary>
        /// Not stored in a field: every read goes through GetOrAddChildView with the key "tools".
        /// </summary>
        public IToolsViewModule Tools { get { return base.GetOrAddChildView<ToolsViewModule>("tools"); } }
        #endregion
        #region Generated Code
        protected override string MainJsSource { get { return @"/ServiceStudio.WebViewImplementation/Generated/LeftPane.view.js"; } }
        protected override string NativeObjectName { get { return "LeftPaneView"; } }
        protected override string ModuleName { get { return "LeftPane.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Defines the events sent by the JS side of this view module
        /// </summary>
        protected override string[] Events
        {
            get
            {
                // Lower-camel names of the two events, matching the IProperties methods below.
                return new string[]
                {
                    "getLeftPaneState", 
                    "leftPaneCollapsedToggled"
                };
            }
        }
        #endregion
        #region User definitions


        #endregion
    }

    #region Property classes
    partial class LeftPaneViewModule
    {
        internal interface IProperties
        {
            LeftPaneState GetLeftPaneState();
            void LeftPaneCollapsedToggled();
        }

        class Properties : IProperties
        {
            protected LeftPaneViewModule Owner { get; }
            public Properties(LeftPaneViewModule owner)
            {
                this.Owner = owner;
            }
            public LeftPaneState GetLeftPaneState()
            {
                // With no subscriber JS receives the default LeftPaneState.
                return Owner.GetLeftPaneState?.Invoke() ?? default(LeftPaneState);
            }
            public void LeftPaneCollapsedToggled()
            {
                // Pure notification; nothing happens when no handler is attached.
                Owner.LeftPaneCollapsedToggled?.Invoke();
            }
        }
    }
    #endregion
}
