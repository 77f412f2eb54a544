/*
 * Pairs a hostable dialog control with the module that drives the dialog script. DialogView builds
 * a DialogViewModule and relays its events, the IsNativeDragDropDisabled and Type properties and
 * its commands to that module. The module sends commands by name through ExecutionEngine, such as
 * setting the inner view or enabling a footer action. It receives the banner and footer callbacks
 * through a Properties object that raises its events. Events names those callbacks and
 * PropertiesValues carries the two property values; both arrays are rebuilt on each read.
 */
using System;
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class DialogView : ExtendedReactView, IDialogViewModule
    {
        private IDialogView view;
        public IDialogView View
        {
            get
            {
                // Creates the adapter once and reuses it on every later read.
                return view ?? (view = new DialogViewAdapter(this));
            }
        }

        /// <summary>
        /// MainModule casts to DialogViewModule, which holds only because this constructor passes
        /// one to the base.
        /// </summary>
        public DialogView() : base(new DialogViewModule())
        {
        }

        protected DialogViewModule MainModule { get { return (DialogViewModule) base.MainModule; } }

        /// <summary>
        /// Each accessor stores the handler on the module's event, not on this control.
        /// </summary>
        public event DialogViewGetBannerInfoEventHandler GetBannerInfo
        {
            add
            {
                MainModule.GetBannerInfo += value;
            }
            remove
            {
                MainModule.GetBannerInfo -= value;
            }
        }

        public event DialogViewBannerDismissedEventHandler BannerDismissed
        {
            add
            {
                MainModule.BannerDismissed += value;
            }
            remove
            {
                MainModule.BannerDismissed -= value;
            }
        }

        public event DialogViewGetFooterActionsEventHandler GetFooterActions
        {
            add
            {
                MainModule.GetFooterActions += value;
            }
            remove
            {
                MainModule.GetFooterActions -= value;
            }
        }

        public event DialogViewFooterActionTriggeredEventHandler FooterActionTriggered
        {
            add
            {
                MainModule.FooterActionTriggered += value;
            }
            remove
            {
                MainModule.FooterActionTriggered -= value;
            }
        }

        /// <summary>
        /// Both properties live on the module, and this control keeps no copy.
        /// </summary>
        public bool IsNativeDragDropDisabled { get => MainModule.IsNativeDragDropDisabled; set => MainModule.IsNativeDragDropDisabled = value; }
        public DialogType Type { get => MainModule.Type; set => MainModule.Type = value; }

        public void SetInnerView(string innerViewName)
        {
            MainModule.SetInnerView(innerViewName);
        }

        public void RefreshBanner()
        {
            MainModule.RefreshBanner();
        }

        public void RefreshFooter()
        {
            MainModule.RefreshFooter();
        }

        /// <summary>
        /// id and isEnabled reach the module unchanged and in that order.
        /// </summary>
        public void SetFooterActionStatus(string id, bool isEnabled)
        {
            MainModule.SetFooterActionStatus(id, isEnabled);
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDialogViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDialogViewModule
    {
    }

    /// <summary>
    /// The script-facing half of the dialog. It sends commands out through ExecutionEngine and
    /// takes callbacks in through Properties.
    /// </summary>
    public class DialogViewModule : ViewModuleContainer, IDialogViewModuleReact
    {

        private IDialogView view;
        public virtual IDialogView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }
        /// <summary>
        /// Only the first call's viewName is used. Later calls return the cached adapter even when
        /// they pass a different name.
        /// </summary>
        internal IDialogView GetViewAdapter(string viewName)
        {
            return view ?? (view = new DialogViewAdapter(this, viewName));
        }
        
        public event DialogViewGetBannerInfoEventHandler GetBannerInfo;
        
        public event DialogViewBannerDismissedEventHandler BannerDismissed;
        
        public event DialogViewGetFooterActionsEventHandler GetFooterActions;
        
        public event DialogViewFooterActionTriggeredEventHandler FooterActionTriggered;
        
        /// <summary>
        /// Auto-properties. No command here pushes their changes to the script; they are only
        /// reported through PropertiesValues.
        /// </summary>
        public bool IsNativeDragDropDisabled { get; set; }
        
        public DialogType Type { get; set; }

        public void SetInnerView(string innerViewName)
        {
            // Passes this module, the method name and the inner view name to ExecutionEngine.
            ExecutionEngine.ExecuteMethod(this, "setInnerView", innerViewName);
        }

        public void RefreshBanner()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshBanner");
        }

        public void RefreshFooter()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshFooter");
        }

        public void SetFooterActionStatus(string id, bool isEnabled)
        {
            // Sends the method name followed by id and isEnabled, in that order.
            ExecutionEngine.ExecuteMethod(this, "setFooterActionStatus", id, isEnabled);
        }


        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/Dialog.view.js";
            }
        }

        protected override string NativeObjectName
        {
            get
            {
                return "DialogView";
            }
        }

        protected override string ModuleName
        {
            get
            {
                return "Dialog.view";
            }
        }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// camelCase callback names, one for each IProperties member, in the same order.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[]
                {
                    "getBannerInfo",
                    "bannerDismissed",
                    "getFooterActions",
                    "footerActionTriggered",
                }
            ;
            }
        }

        /// <summary>
        /// Builds a new array on each read with the current values. For example, after Type is set,
        /// the next read carries the new Type.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new System.Collections.Generic.KeyValuePair<string, object>[]
                {
                    new System.Collections.Generic.KeyValuePair<string, object>("isNativeDragDropDisabled", IsNativeDragDropDisabled),
                    new System.Collections.Generic.KeyValuePair<string, object>("type", Type),
                }
                ;
            }
        }



        internal interface IProperties
        {
            BannerInfo GetBannerInfo();
            void BannerDismissed();
            DialogFooterAction[] GetFooterActions();
            void FooterActionTriggered(string actionId);
        }
        private class Properties : IProperties
        {
            protected DialogViewModule Owner { get; }
            public Properties(DialogViewModule owner)
            {
                Owner = owner;
            }
            public BannerInfo GetBannerInfo()
            {
                // Falls back to the default BannerInfo when no handler is attached.
                return Owner.GetBannerInfo?.Invoke() ?? default(BannerInfo);
            }
            public void BannerDismissed()
            {
                Owner.BannerDismissed?.Invoke();
            }
            public DialogFooterAction[] GetFooterActions()
            {
                // Returns null both when no handler is attached and when the last handler returns
                // null. With several handlers, only the last handler's array is used.
                return Owner.GetFooterActions?.Invoke() ?? null;
            }
            public void FooterActionTriggered(string actionId)
            {
                // actionId is passed to subscribers unchanged.
                Owner.FooterActionTriggered?.Invoke(actionId);
            }
        }

    }
}
