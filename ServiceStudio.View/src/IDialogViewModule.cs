/*
 * Declares the contract for a dialog module. It covers a View accessor typed as the dialog view,
 * banner and footer query and notification events, a native drag-drop flag, a dialog type, and
 * commands to set the inner view, refresh the banner and footer and enable or disable a footer
 * action.
 */
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.View
{
    public interface IDialogViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDialogView View { get; }

        /// <summary>
        /// The banner query and dismissal events pair with RefreshBanner below.
        /// </summary>
        event DialogViewGetBannerInfoEventHandler GetBannerInfo;
        event DialogViewBannerDismissedEventHandler BannerDismissed;
        /// <summary>
        /// Footer actions are queried by GetFooterActions, reported by FooterActionTriggered and
        /// toggled individually by SetFooterActionStatus.
        /// </summary>
        event DialogViewGetFooterActionsEventHandler GetFooterActions;
        event DialogViewFooterActionTriggeredEventHandler FooterActionTriggered;
        
        bool IsNativeDragDropDisabled { get; set; }

        DialogType Type { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void SetInnerView(string innerViewName);
        void RefreshBanner();
        void RefreshFooter();
        /// <summary>
        /// The footer action is identified by a string id.
        /// </summary>
        void SetFooterActionStatus(string id, bool isEnabled);
    }
}
