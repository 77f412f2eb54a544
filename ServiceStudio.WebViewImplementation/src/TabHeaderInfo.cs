using System;
using Avalonia.Media;
using ReactiveUI;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// What the main window's tab strip shows for one top-level view (caption, icon) and what the
    /// tab header's close button and tooltip hand back to that view.
    /// </summary>
    public class TabHeaderInfo : ReactiveObject
    {
        private string caption;
        private IImage imageSource;
        private bool imageVisibility = true;
        private Action closeHandler;
        private Action toolTipRequestedHandler;

        public string Caption
        {
            get => caption;
            set => this.RaiseAndSetIfChanged(ref caption, value);
        }

        public IImage ImageSource
        {
            get => imageSource;
            set => this.RaiseAndSetIfChanged(ref imageSource, value);
        }

        public bool ImageVisibility
        {
            get => imageVisibility;
            set => this.RaiseAndSetIfChanged(ref imageVisibility, value);
        }

        public void SetCloseHandler(Action handler) => closeHandler = handler;

        public void SetToolTipRequestedHandler(Action handler) => toolTipRequestedHandler = handler;

        /// <summary>
        /// Called by the tab header when its close button is clicked.
        /// </summary>
        public void RequestClose() => closeHandler?.Invoke();

        /// <summary>
        /// Called by the tab header when the pointer rests on it.
        /// </summary>
        public void RequestToolTip() => toolTipRequestedHandler?.Invoke();
    }
}
