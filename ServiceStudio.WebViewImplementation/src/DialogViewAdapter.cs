/*
 * Adapts the dialog module to the IDialogView interface by forwarding each event, property and
 * method to Component, the module held by the ViewAdapter base. The adapter stores nothing itself.
 * Handlers and property values live on the module, so every wrapper around the same module sees
 * the same state. The file also declares a dialog configuration with fixed sizes.
 */
using System;
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// All four overrides return 400, so the starting size of 400 by 400 equals the minimum size.
    /// </summary>
    class DialogViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width
        {
            get
            {
                return 400;
            }
        }

        public override int Height
        {
            get
            {
                return 400;
            }
        }

        public override int MinWidth
        {
            get
            {
                return 400;
            }
        }

        public override int MinHeight
        {
            get
            {
                return 400;
            }
        }
    }
    partial class DialogViewAdapter : ViewAdapter<IDialogViewModuleReact>, IDialogView
    {
        // Required for UI Designer
        public DialogViewAdapter(DialogView view) :
            base(view)
        {
        }

        // Normal constructor
        public DialogViewAdapter(IDialogViewModuleReact module, string viewName=null) :
            base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so the adapter and its View are the same object.
        /// </summary>
        public IDialogView View { get { return this; } }

        /// <summary>
        /// Handlers are attached to and detached from the module's event directly.
        /// </summary>
        public event DialogViewGetBannerInfoEventHandler GetBannerInfo
        {
            add
            {
                Component.GetBannerInfo += value;
            }
            remove
            {
                Component.GetBannerInfo -= value;
            }
        }

        public event DialogViewBannerDismissedEventHandler BannerDismissed
        {
            add
            {
                Component.BannerDismissed += value;
            }
            remove
            {
                Component.BannerDismissed -= value;
            }
        }

        public event DialogViewGetFooterActionsEventHandler GetFooterActions
        {
            add
            {
                Component.GetFooterActions += value;
            }
            remove
            {
                Component.GetFooterActions -= value;
            }
        }

        public event DialogViewFooterActionTriggeredEventHandler FooterActionTriggered
        {
            add
            {
                Component.FooterActionTriggered += value;
            }
            remove
            {
                Component.FooterActionTriggered -= value;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the module's properties, so a value set here appears in
        /// the module's PropertiesValues.
        /// </summary>
        public bool IsNativeDragDropDisabled { get => Component.IsNativeDragDropDisabled; set => Component.IsNativeDragDropDisabled = value; }
        public DialogType Type { get => Component.Type; set => Component.Type = value; }

        /// <summary>
        /// Commands forward their arguments unchanged to the module, which sends them on to the
        /// script.
        /// </summary>
        public void SetInnerView(string innerViewName)
        {
            Component.SetInnerView(innerViewName);
        }

        public void RefreshBanner()
        {
            Component.RefreshBanner();
        }

        public void RefreshFooter()
        {
            Component.RefreshFooter();
        }

        public void SetFooterActionStatus(string id, bool isEnabled)
        {
            Component.SetFooterActionStatus(id, isEnabled);
        }
    }
}
