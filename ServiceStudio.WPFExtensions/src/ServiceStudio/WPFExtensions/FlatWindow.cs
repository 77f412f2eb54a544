/*
 * Gives CustomWindow a flat style with its own title bar, close, maximize and restore images.
 * Template parts are wired when the template is applied, and resizable windows get maximize and
 * restore behaviour while the others hide those buttons. Dragging and double-click maximizing are
 * done by hand on the title bar.
 */
using System.Windows;
using System.Windows.Controls;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    /// Flat window with BridaNia styling.
    /// </summary>
    public class FlatWindow : CustomWindow
    {
        public FlatWindow()
        {
            this.AddResourcesDictionary("/ServiceStudio.WPFExtensions;component/Controls/FlatWindowStyles.xaml");
            // The base constructor runs first, so this style replaces the one CustomWindow
            // applied.
            this.Style = (Style) FindResource(typeof(FlatWindow));
        }

        private bool CanResize
        {
            get
            {
                return ResizeMode.IsOneOf(ResizeMode.CanResize, ResizeMode.CanResizeWithGrip);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each named part is cast directly and used without a null check, so the template must
            // contain all of them with these types.
            var titleBar = (Border) Template.FindName("TitleBar", this);
            titleBar.MouseLeftButtonDown += TitleBarMouseLeftButtonDown;

            var closeButton = (Image) Template.FindName("closeButton", this);
            closeButton.MouseUp += (o, e) => Close();

            var maximizeButton = (Image) Template.FindName("maximizeButton", this);
            var restoreButton = (Image) Template.FindName("restoreButton", this);

            if (CanResize)
            {
                maximizeButton.MouseUp += (o, e) => WindowState = WindowState.Maximized;
                restoreButton.MouseUp += (o, e) => WindowState = WindowState.Normal;
                // Resizable windows always get a resize grip, and CanResize stays true afterwards.
                ResizeMode = ResizeMode.CanResizeWithGrip;
            }
            else
            {
                maximizeButton.Visibility = Visibility.Collapsed;
                restoreButton.Visibility = Visibility.Collapsed;
            }
        }

        private void TitleBarMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (CanResize)
            {
                // A double click switches between maximized and normal.
                if (e.ClickCount == 2)
                {
                    if (WindowState != WindowState.Maximized)
                    {
                        WindowState = WindowState.Maximized;
                    }
                    else
                    {
                        WindowState = WindowState.Normal;
                    }
                }
                else if (WindowState != WindowState.Maximized)
                {
                    // A maximized window is not dragged by a single click; a normal one is dragged
                    // with DragMove.
                    WindowState = WindowState.Normal;
                    DragMove();
                }
            }
            else
            {
                // Windows that cannot be resized can always be dragged.
                DragMove();
            }
        }
    }
}
