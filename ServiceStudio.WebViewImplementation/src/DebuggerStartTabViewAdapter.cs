/*
 * Adapts the start-tab module to the IDebuggerStartTabView interface by forwarding each event,
 * property and method to Component, the module held by the ViewAdapter base. The adapter keeps no
 * state of its own. Handlers added through it live on the module's events, and
 * OpenInBrowserChecked reads and writes the module's value. The file also declares a dialog
 * configuration that overrides nothing, so it takes all its settings from
 * Framework.DialogConfiguration.
 */
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    class DebuggerStartTabViewDialogConfiguration : Framework.DialogConfiguration
    {
    }
    class DebuggerStartTabViewAdapter : ViewAdapter<IDebuggerStartTabViewModuleReact>, IDebuggerStartTabView
    {
        // Required for UI Designer
        public DebuggerStartTabViewAdapter(DebuggerStartTabView view) :
            base(view)
        {
        }

        // Normal constructor
        public DebuggerStartTabViewAdapter(IDebuggerStartTabViewModuleReact module, string viewName=null) :
            base(module, viewName)
        {
        }

        /// <summary>
        /// Returns this adapter, so the adapter and its View are the same object.
        /// </summary>
        public IDebuggerStartTabView View { get { return this; } }

        /// <summary>
        /// Subscriptions pass straight to the module's event. Removing a handler that was never
        /// added leaves the event unchanged, as delegate removal does.
        /// </summary>
        public event DebuggerStartTabViewGetErrorMessageEventHandler GetErrorMessage
        {
            add
            {
                Component.GetErrorMessage += value;
            }
            remove
            {
                Component.GetErrorMessage -= value;
            }
        }

        public event DebuggerStartTabViewDebuggerDocLinkClickedEventHandler DebuggerDocLinkClicked
        {
            add
            {
                Component.DebuggerDocLinkClicked += value;
            }
            remove
            {
                Component.DebuggerDocLinkClicked -= value;
            }
        }

        public event DebuggerStartTabViewStartDebuggerClickedEventHandler StartDebuggerClicked
        {
            add
            {
                Component.StartDebuggerClicked += value;
            }
            remove
            {
                Component.StartDebuggerClicked -= value;
            }
        }

        public event DebuggerStartTabViewGetIsStartDebuggerDisabledEventHandler GetIsStartDebuggerDisabled
        {
            add
            {
                Component.GetIsStartDebuggerDisabled += value;
            }
            remove
            {
                Component.GetIsStartDebuggerDisabled -= value;
            }
        }

        public event DebuggerStartTabViewGetDebuggerStartTabInfoEventHandler GetDebuggerStartTabInfo
        {
            add
            {
                Component.GetDebuggerStartTabInfo += value;
            }
            remove
            {
                Component.GetDebuggerStartTabInfo -= value;
            }
        }

        public event DebuggerStartTabViewOpenInBrowserCheckedChangedEventHandler OpenInBrowserCheckedChanged
        {
            add
            {
                Component.OpenInBrowserCheckedChanged += value;
            }
            remove
            {
                Component.OpenInBrowserCheckedChanged -= value;
            }
        }

        /// <summary>
        /// No copy is kept. A value written here is seen through the module and through any other
        /// wrapper around the same module.
        /// </summary>
        public bool OpenInBrowserChecked { get => Component.OpenInBrowserChecked; set => Component.OpenInBrowserChecked = value; }

        /// <summary>
        /// Each command is forwarded with its arguments unchanged. The module then turns it into a
        /// named script call.
        /// </summary>
        public void SetEspaceTypeIsNewRuntime(bool isNewRuntime)
        {
            Component.SetEspaceTypeIsNewRuntime(isNewRuntime);
        }

        public void RefreshErrorMessage()
        {
            Component.RefreshErrorMessage();
        }

        public void ClearErrorMessage()
        {
            Component.ClearErrorMessage();
        }

        public void RefreshIsStartDebuggerDisabled()
        {
            Component.RefreshIsStartDebuggerDisabled();
        }

        public void RefreshDebuggerStartTabInfo()
        {
            Component.RefreshDebuggerStartTabInfo();
        }

        /// <summary>
        /// Both select views are read from the module each time they are accessed.
        /// </summary>
        public ISelectItemViewModule SelectEntryModuleView => Component.SelectEntryModuleView;
        public ISelectItemViewModule SelectTargetView => Component.SelectTargetView;


        /// <summary>
        /// Explicit IWebView member that returns the view name stored by the base.
        /// </summary>
        string IWebView.ViewName { get => ViewName; }
    }
}
