/*
 * Pairs a hostable React view control with the module that talks to the start-debugger tab script.
 * DebuggerStartTabView builds a DebuggerStartTabViewModule in its constructor and relays events,
 * OpenInBrowserChecked and the refresh calls to it. The module sends commands to the script by
 * name through ExecutionEngine. Script callbacks come back through a Properties object made in
 * CreateNativeObject, which raises the module's C# events and substitutes a default result when no
 * handler is attached. Events lists the callback names and PropertiesValues the named values that
 * the base class reads. Both classes wrap themselves in a DebuggerStartTabViewAdapter that is
 * cached after its first creation.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class DebuggerStartTabView : ExtendedReactView, IDebuggerStartTabViewModule
    {
        /// <summary>
        /// Backing field for View. It stays null until View is first read.
        /// </summary>
        private IDebuggerStartTabView view;
        public IDebuggerStartTabView View
        {
            get
            {
                // Builds the adapter on the first read and returns that same instance on every
                // later read.
                return view ?? (view = new DebuggerStartTabViewAdapter(this));
            }
        }

        /// <summary>
        /// The module built here is the one the MainModule cast below expects. Any other module
        /// type would make each member of this class throw InvalidCastException.
        /// </summary>
        public DebuggerStartTabView() : base(new DebuggerStartTabViewModule())
        {
        }

        protected DebuggerStartTabViewModule MainModule { get { return (DebuggerStartTabViewModule) base.MainModule; } }

        /// <summary>
        /// Each event accessor relays to the module's field-like event, so the handlers are stored
        /// and raised by the module.
        /// </summary>
        public event DebuggerStartTabViewGetErrorMessageEventHandler GetErrorMessage
        {
            add
            {
                MainModule.GetErrorMessage += value;
            }
            remove
            {
                MainModule.GetErrorMessage -= value;
            }
        }

        public event DebuggerStartTabViewDebuggerDocLinkClickedEventHandler DebuggerDocLinkClicked
        {
            add
            {
                MainModule.DebuggerDocLinkClicked += value;
            }
            remove
            {
                MainModule.DebuggerDocLinkClicked -= value;
            }
        }

        public event DebuggerStartTabViewStartDebuggerClickedEventHandler StartDebuggerClicked
        {
            add
            {
                MainModule.StartDebuggerClicked += value;
            }
            remove
            {
                MainModule.StartDebuggerClicked -= value;
            }
        }

        public event DebuggerStartTabViewGetIsStartDebuggerDisabledEventHandler GetIsStartDebuggerDisabled
        {
            add
            {
                MainModule.GetIsStartDebuggerDisabled += value;
            }
            remove
            {
                MainModule.GetIsStartDebuggerDisabled -= value;
            }
        }

        public event DebuggerStartTabViewGetDebuggerStartTabInfoEventHandler GetDebuggerStartTabInfo
        {
            add
            {
                MainModule.GetDebuggerStartTabInfo += value;
            }
            remove
            {
                MainModule.GetDebuggerStartTabInfo -= value;
            }
        }

        public event DebuggerStartTabViewOpenInBrowserCheckedChangedEventHandler OpenInBrowserCheckedChanged
        {
            add
            {
                MainModule.OpenInBrowserCheckedChanged += value;
            }
            remove
            {
                MainModule.OpenInBrowserCheckedChanged -= value;
            }
        }

        /// <summary>
        /// Nothing is stored here. Reads and writes go straight to the module's auto-property,
        /// which PropertiesValues reports.
        /// </summary>
        public bool OpenInBrowserChecked { get => MainModule.OpenInBrowserChecked; set => MainModule.OpenInBrowserChecked = value; }

        /// <summary>
        /// The commands below delegate to the module, which turns each one into a named script
        /// call.
        /// </summary>
        public void SetEspaceTypeIsNewRuntime(bool isNewRuntime)
        {
            MainModule.SetEspaceTypeIsNewRuntime(isNewRuntime);
        }

        public void RefreshErrorMessage()
        {
            MainModule.RefreshErrorMessage();
        }

        public void ClearErrorMessage()
        {
            MainModule.ClearErrorMessage();
        }

        public void RefreshIsStartDebuggerDisabled()
        {
            MainModule.RefreshIsStartDebuggerDisabled();
        }

        public void RefreshDebuggerStartTabInfo()
        {
            MainModule.RefreshDebuggerStartTabInfo();
        }

        /// <summary>
        /// The child select views come from the module on each read and are not cached by this
        /// control.
        /// </summary>
        public ISelectItemViewModule SelectEntryModuleView => MainModule.SelectEntryModuleView;
        public ISelectItemViewModule SelectTargetView => MainModule.SelectTargetView;
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDebuggerStartTabViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDebuggerStartTabViewModule
    {
    }

    /// <summary>
    /// This is the script-facing half. Outgoing calls go through ExecutionEngine, and incoming
    /// callbacks arrive through the Properties object.
    /// </summary>
    public class DebuggerStartTabViewModule : ViewModuleContainer, IDebuggerStartTabViewModuleReact
    {

        /// <summary>
        /// Holds the first adapter that GetViewAdapter builds.
        /// </summary>
        private IDebuggerStartTabView view;
        public virtual IDebuggerStartTabView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }
        /// <summary>
        /// viewName matters only on the first call, because later calls return the cached adapter
        /// whatever name they pass. For example, reading View first builds an adapter named "". A
        /// later GetViewAdapter("main") still returns that same adapter.
        /// </summary>
        internal IDebuggerStartTabView GetViewAdapter(string viewName)
        {
            return view ?? (view = new DebuggerStartTabViewAdapter(this, viewName));
        }

        /// <summary>
        /// Field-like events that Properties invokes when the script calls back. The Get events
        /// supply the return values handed back to the script.
        /// </summary>
        public event DebuggerStartTabViewGetErrorMessageEventHandler GetErrorMessage;

        public event DebuggerStartTabViewDebuggerDocLinkClickedEventHandler DebuggerDocLinkClicked;

        public event DebuggerStartTabViewStartDebuggerClickedEventHandler StartDebuggerClicked;

        public event DebuggerStartTabViewGetIsStartDebuggerDisabledEventHandler GetIsStartDebuggerDisabled;

        public event DebuggerStartTabViewGetDebuggerStartTabInfoEventHandler GetDebuggerStartTabInfo;

        public event DebuggerStartTabViewOpenInBrowserCheckedChangedEventHandler OpenInBrowserCheckedChanged;

        /// <summary>
        /// Plain auto-property. No method in this class sends a change of it to the script; its
        /// value only appears in PropertiesValues.
        /// </summary>
        public bool OpenInBrowserChecked { get; set; }

        public void SetEspaceTypeIsNewRuntime(bool isNewRuntime)
        {
            // Passes this module, the method name and the flag to ExecutionEngine. The refresh and
            // clear commands below follow the same pattern with no arguments.
            ExecutionEngine.ExecuteMethod(this, "setEspaceTypeIsNewRuntime", isNewRuntime);
        }

        public void RefreshErrorMessage()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshErrorMessage");
        }

        public void ClearErrorMessage()
        {
            ExecutionEngine.ExecuteMethod(this, "clearErrorMessage");
        }

        public void RefreshIsStartDebuggerDisabled()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshIsStartDebuggerDisabled");
        }

        public void RefreshDebuggerStartTabInfo()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshDebuggerStartTabInfo");
        }
        
        /// <summary>
        /// Each select view is fetched through GetOrAddChildView by its string key and typed as
        /// SelectItemViewModule.
        /// </summary>
        public ISelectItemViewModule SelectEntryModuleView => GetOrAddChildView<SelectItemViewModule>("selectEntryModuleView");
        public ISelectItemViewModule SelectTargetView => GetOrAddChildView<SelectItemViewModule>("selectTargetView");


        /// <summary>
        /// The script path, native object name and module name are fixed strings that the base
        /// class reads through these overrides.
        /// </summary>
        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/DebuggerStartTab.view.js";
            }
        }

        protected override string NativeObjectName
        {
            get
            {
                return "DebuggerStartTabView";
            }
        }

        protected override string ModuleName
        {
            get
            {
                return "DebuggerStartTab.view";
            }
        }

        /// <summary>
        /// Returns a new Properties bound to this module. Its methods are the route by which script
        /// callbacks reach the events above.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// The callback names are camelCase forms of the IProperties members, listed in the same
        /// order. A new array is built on each read.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[]
                {
                    "getErrorMessage",
                    "debuggerDocLinkClicked",
                    "startDebuggerClicked",
                    "getIsStartDebuggerDisabled",
                    "getDebuggerStartTabInfo",
                    "openInBrowserCheckedChanged",
                }
            ;
            }
        }

        /// <summary>
        /// Builds a fresh array on each read, so it carries the value OpenInBrowserChecked has at
        /// the moment of reading.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("openInBrowserChecked", OpenInBrowserChecked),
                }
                ;
            }
        }

        /// <summary>
        /// Each member maps to exactly one event of the owning module.
        /// </summary>
        internal interface IProperties
        {
            DebuggerErrorMessage GetErrorMessage();
            void DebuggerDocLinkClicked();
            void StartDebuggerClicked();
            bool GetIsStartDebuggerDisabled();
            DebuggerStartTabInfo GetDebuggerStartTabInfo();
            void OpenInBrowserCheckedChanged(bool openInBrowserChecked);
        }

        private class Properties : IProperties
        {
            protected DebuggerStartTabViewModule Owner { get; }
            public Properties(DebuggerStartTabViewModule owner)
            {
                Owner = owner;
            }
            /// <summary>
            /// With no subscriber, the null-conditional yields null and the type's default is
            /// returned instead. With several subscribers, a multicast delegate returns only the
            /// last handler's result.
            /// </summary>
            public DebuggerErrorMessage GetErrorMessage()
            {
                return Owner.GetErrorMessage?.Invoke() ?? default(DebuggerErrorMessage);
            }
            public void DebuggerDocLinkClicked()
            {
                Owner.DebuggerDocLinkClicked?.Invoke();
            }
            public void StartDebuggerClicked()
            {
                Owner.StartDebuggerClicked?.Invoke();
            }
            public bool GetIsStartDebuggerDisabled()
            {
                // Returns false when no handler is attached, so the default answer is "not
                // disabled".
                return Owner.GetIsStartDebuggerDisabled?.Invoke() ?? false;
            }
            public DebuggerStartTabInfo GetDebuggerStartTabInfo()
            {
                return Owner.GetDebuggerStartTabInfo?.Invoke() ?? default(DebuggerStartTabInfo);
            }
            public void OpenInBrowserCheckedChanged(bool openInBrowserChecked)
            {
                // Passes the script's value on to subscribers only. OpenInBrowserChecked itself is
                // not updated here.
                Owner.OpenInBrowserCheckedChanged?.Invoke(openInBrowserChecked);
            }
        }

    }
}
