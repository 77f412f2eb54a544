using Avalonia;
using Avalonia.Controls.Chrome;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// This class represents a target that can be pointed by the connection pointer.
    /// See UIPointerTarget for full description.
    /// </summary>
    internal class ReactPointerTarget : UIPointerTarget
    {
        internal ReactPointerTarget(IExtendedWebView owner, IViewModule component, object target) : base(owner, component, target) { }

        protected override UIElementBounds GetUIElementBounds()
        {
            // Target is the element identifier sent to the plugin. A target that is not a string
            // makes this cast throw.
            return component.WithPlugin<UIElementInfoProvider>().GetElementBoundsAndPointerOrientation((string)Target);
        }

        /// <summary>
        /// Copy the UI element info to the pointer target properties.
        ///
        /// For now only copy the width, heigh, top and left. Other information
        /// will be ignored.
        /// </summary>
        /// <param name="elementBounds"></param>
        protected override void FillPointerTargetProperties(UIElementBounds elementBounds)
        {
            // The offsets shift element bounds into base window coordinates; x 10 with LeftOffset
            // 5 gives left 15.
            double left = elementBounds.x + LeftOffset;
            double top = elementBounds.y + TopOffset;
            Width = elementBounds.width;
            Height = elementBounds.height;

            if (baseWindow is not null)  { // base window nullcheck
                // The pointed content sits below the title bar, so its height is added; 0 when
                // there is none. The visual tree is read on the UI thread.
                top += Dispatcher.UIThread.ExecuteInUIThread(() => baseWindow.FindDescendantOfType<TitleBar>(false)?.Height ?? 0d);
                var screenPosition = baseWindow.PointToScreen(new Point(left, top));
                left = screenPosition.X;
                top = screenPosition.Y;
            }
            Left = left;
            Top = top;
        }

    }
}
