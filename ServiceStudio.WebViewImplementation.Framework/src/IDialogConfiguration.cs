using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IDialogConfiguration
    {
        /// <summary>
        /// Window behaviour flags read once from the configuration when the dialog is built.
        /// </summary>
        Boolean AllowsTransparency { get; }
        Boolean AllowsGreyOut { get; }
        /// <summary>
        /// Height and Width only give the real size when minimum and maximum match; otherwise
        /// content sizing decides it.
        /// </summary>
        Int32 Height { get; }
        Boolean InheritsCursor { get; }
        /// <summary>
        /// Indicates whether the dialog is sticky. Sticky dialogs are moved
        /// synchronously with the parent and cannot be moved independently
        /// </summary>
        Boolean IsSticky { get; }
        /// <summary>
        /// Indicates whether the dialog is temporary. Temporary dialogs
        /// close when the parent loses focus
        /// </summary>
        Boolean IsTemporary { get; }
        /// <summary>
        /// If the window is const sized (e.g. MinWidth = MaxWidth), then the height and width are enough to give the actual height and width of the dialog
        /// Whenever that isn't the case, a helper view (with the minimal content filling the space) should be used in the actual view
        /// </summary>
        Int32 MinHeight { get; }
        Int32 MinWidth { get; }
        Boolean ShowActivated { get; }
        Boolean AllowMinimize { get; }
        Boolean ShowClose { get; }
        Boolean ShowPopIn { get; }
        Boolean ShowDelayed { get; }
        Boolean ShowTitleBar { get; }
        Boolean IsMaximized { get; }
        Int32 Width { get; }
        /// <summary>
        /// Hides this dialog while its child modal dialogs are shown.
        /// </summary>
        Boolean AutoHideWhenChildModalDialogsShown { get; }
        /// <summary>
        /// When true, the parent view stops running while this dialog is open.
        /// </summary>
        Boolean PausesParentViewExecution { get; }
        Boolean ShouldCloseOnFocusLoss { get; }
        Boolean FlushPendingOperations { get; }
    }
}
