/*
 * Hosts dialog content in a panel whose bindings read from a view model passed as its DataContext.
 * The nested view model stores the title, title bar height, visibility and recessed flag. Each
 * setter raises a ReactiveUI change notification only when the stored value actually changes.
 */
using Avalonia.Controls;
using ReactiveUI;
using System;
using System.Runtime.InteropServices;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{

    /// <summary>
    /// Content to display in a DialogWindow.
    /// This manages the TitleBar: its title, height, visibility and recessed look come from the view model.
    /// MainContent property should be set to what will be displayed below the TitleBar.
    /// </summary>
    internal partial class DialogWindowContent : Panel
    {
        public DialogWindowContent(IDialogWindowViewModel viewModel)
        {
            InitializeComponent();
            // DataContext is set after InitializeComponent so the loaded markup binds to this view
            // model.
            DataContext = viewModel;
        }

        /// <summary>
        /// DataContext stays unset here, so bindings have nothing to read until one is assigned.
        /// </summary>
        public DialogWindowContent()
        {
            InitializeComponent();
        }

        public class DialogWindowViewModel : ReactiveObject, IDialogWindowViewModel
        {
            private string title;
            private double titleBarHeight;
            private bool isRecessed;
            private const int OSXTitleBarHeight = 24;
            private const int WindowsTitleBarHeight = 31;

            /// <summary>
            /// The title bar starts visible.
            /// </summary>
            private bool isTitleBarVisible = true;
            public AbstractExtendedReactView MainContent { get; }

            public DialogWindowViewModel(AbstractExtendedReactView mainContent, string title)
            {
                Title = title;
                MainContent = mainContent;
                // On macOS the height is 24 and on every other platform it is 31. Assigning the
                // field directly skips the setter, so no notification fires.
                titleBarHeight = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OSXTitleBarHeight : WindowsTitleBarHeight;
            }

            public string Title
            {
                get => title;
                // Null is stored as an empty string, so Title is never null after construction.
                set => this.RaiseAndSetIfChanged(ref title, value ?? string.Empty);
            }

            public double TitleBarHeight
            {
                get => titleBarHeight;
                // Negative heights clamp to zero, so setting -5 stores 0.
                set => this.RaiseAndSetIfChanged(ref titleBarHeight, Math.Max(0, value));
            }

            public bool IsTitleBarVisible
            {
                get => isTitleBarVisible;
                set => this.RaiseAndSetIfChanged(ref isTitleBarVisible, value);
            }

            public bool IsRecessed
            {
                get => isRecessed;
                set => this.RaiseAndSetIfChanged(ref isRecessed, value);
            }
        }
    }
}
