/*
 * Holds the default window options for a dialog. The internal constructors either set the size
 * values or leave every size at zero. All other flags are fixed defaults, and all but
 * AllowMinimize are virtual so subclasses can override them.
 */
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public class DialogConfiguration : IDialogConfiguration
    {
        internal DialogConfiguration() { }

        /// <summary>
        /// Minimum sizes default to zero, and the dialog opens non-maximized unless asked.
        /// </summary>
        internal DialogConfiguration(int width, int height, int minWidth = 0, int minHeight = 0, bool isMaximized = false)
        {
            Width = width;
            Height = height;
            MinWidth = minWidth;
            MinHeight = minHeight;
            IsMaximized = isMaximized;
        }

        /// <summary>
        /// Not virtual, so no configuration built on this class can allow minimizing.
        /// </summary>
        public bool AllowMinimize => false;
        public virtual bool ShowTitleBar => true;
        public virtual bool ShowClose => true;
        public virtual bool ShowActivated => true;
        public virtual bool ShowPopIn => false;
        public virtual bool ShowDelayed => false;
        public virtual bool IsSticky => false;
        public virtual bool IsTemporary => false;
        public virtual bool InheritsCursor => true;
        public virtual int MinWidth { get; } = 0;
        public virtual int MinHeight { get; } = 0;
        public virtual int Width { get; } = 0;
        public virtual int Height { get; } = 0;
        public virtual bool AllowsTransparency => false;
        public virtual bool AllowsGreyOut => true;
        public virtual bool IsMaximized { get; } = false;
        public virtual bool AutoHideWhenChildModalDialogsShown => false;
        public virtual bool PausesParentViewExecution => true;
        public virtual bool ShouldCloseOnFocusLoss => false;
        public virtual bool FlushPendingOperations => false;
    }
}
