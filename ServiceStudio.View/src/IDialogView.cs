/*
 * Declares a dialog view that is both the dialog module contract and a web view. It can create a
 * typed inner view, configure size and position, and bind escape, default and help keyboard
 * actions. The System import supplies the Action delegate those bindings take.
 */
using System;

namespace ServiceStudio.View
{
    public interface IDialogView : IDialogViewModule, IWebView
    {
        /// <summary>
        /// The type argument must implement IWebView.
        /// </summary>
        ViewInterfaceType CreateInnerView<ViewInterfaceType>() where ViewInterfaceType : IWebView;
        bool ShowPopIn { get; set; }
        string InnerViewId { get; }

        /// <summary>
        /// Every size argument is nullable. The minimums default to null, but isMaximized defaults
        /// to false rather than null.
        /// </summary>
        void ConfigureLayout(int? width, int? height, int? minWidth = null, int? minHeight = null, bool? isMaximized = false);
        void ConfigurePosition(int? left, int? top);

        void SetupEscapeKeyboardAction(Action cancelAction);
        /// <summary>
        /// acceptsEnterKeyWithoutPrimaryModifier defaults to false when omitted.
        /// </summary>
        void SetupDefaultKeyboardAction(Action defaultAction, bool acceptsEnterKeyWithoutPrimaryModifier = false);
        void SetupHelpKeyboardAction(Action helpAction);
    }
}
