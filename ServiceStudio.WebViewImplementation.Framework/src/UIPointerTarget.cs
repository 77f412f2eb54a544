/*
 * Base for pointer targets anchored to a UI element inside a web view. Subclasses supply the
 * element's bounds, which are copied into the pointer's Left, Top, Width and Height and into an
 * integer ElementRect whose edge midpoints the pointer can use. Position changes of the owning
 * window are debounced by a MoveWatcher that runs on a worker thread, and once moves stop for
 * about 25 ms the target refreshes. StopNotifications unhooks the window handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Rendering;
using Avalonia.Threading;
using Avalonia.VisualTree;

using ReactViewControl;

using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal abstract class UIPointerTarget : PointerTarget
    {
        protected IExtendedWebView owner;
        protected IViewModule component;

        public PixelRect ElementRect { get; private set; }

        /// <summary>
        /// Midpoints use integer division. For X=10, Y=20, Width=100, Height=51, CenterRight is
        /// (110, 45) and CenterBottom is (60, 71).
        /// </summary>
        public PixelPoint CenterRight => new PixelPoint(ElementRect.Right, ElementRect.Y + (ElementRect.Height / 2));

        public PixelPoint CenterLeft => new PixelPoint(ElementRect.X, ElementRect.Y + (ElementRect.Height / 2));

        public PixelPoint CenterBottom => new PixelPoint(ElementRect.X + (ElementRect.Width / 2), ElementRect.Bottom);

        public PixelPoint CenterTop => new PixelPoint(ElementRect.X + (ElementRect.Width / 2), ElementRect.Y);

        protected readonly Window baseWindow;
        private MoveWatcher moveWatcher;

        private UIElementBounds elementBounds;

        internal UIPointerTarget(IExtendedWebView owner, IViewModule component, object target)
            : base(owner, target, PointerOrientation.Left)
        {
            this.owner = owner;
            this.component = component;
            // The visual root is read through the UI dispatcher. The cast throws if the root is
            // some other non-null type, while a null root leaves the target without move tracking.
            baseWindow = (Window)Dispatcher.UIThread.ExecuteInUIThread(() => owner.ReactView.GetVisualRoot());
            if (baseWindow != null)
                baseWindow.PositionChanged += OnWindowPositionChanged;

            // GetUIElementBounds is abstract and runs here, before any subclass constructor body.
            // Overrides therefore cannot rely on fields the subclass sets in its own constructor.
            elementBounds = GetUIElementBounds();
            SetOrUpdatePointerTargetBounds();
        }

        protected virtual void FillPointerTargetProperties(UIElementBounds elementBounds)
        {
            Left = elementBounds.x;
            Top = elementBounds.y;
            Height = elementBounds.height;
            Width = elementBounds.width;
        }

        protected override bool InnerRefresh()
        {
            SetOrUpdatePointerTargetBounds();
            NotifyIfSomethingChanged(true);

            return true;
        }

        public override void StopNotifications()
        {
            base.StopNotifications();
            if (baseWindow != null)
                baseWindow.PositionChanged -= OnWindowPositionChanged;
        }

        /// <summary>
        /// The first move starts a watcher and awaits it. Later moves while it runs only push its
        /// deadline back, so a burst of moves leads to one Refresh.
        /// </summary>
        private async void OnWindowPositionChanged(object sender, PixelPointEventArgs e)
        {
            if (moveWatcher == null)
            {
                moveWatcher = new MoveWatcher();
                await Task.Run(moveWatcher.StartWatching);
                AfterMovement();
            }
            else
                moveWatcher.KeepWatching();
        }

        private void AfterMovement()
        {
            moveWatcher.StopWatching();
            moveWatcher = null;
            Refresh();
        }

        private void SetOrUpdatePointerTargetBounds()
        {
            // Default, all-zero bounds are skipped, leaving the properties and ElementRect
            // unchanged.
            if (elementBounds.Equals(default(UIElementBounds))) return;

            FillPointerTargetProperties(elementBounds);
            UpdateElementRect();
        }

        private void UpdateElementRect()
        {
            // The casts truncate toward zero, so a Left of 10.9 becomes 10.
            ElementRect = new PixelRect((int)Left, (int)Top, (int)Width, (int)Height);
        }

        protected abstract UIElementBounds GetUIElementBounds();

        private class MoveWatcher
        {
            private const int ProbableUserMoveDuration = 25;

            private readonly ManualResetEventSlim moveGate = new ManualResetEventSlim(false, 0);
            private DateTime lastResetTime = DateTime.Now;

            internal void StartWatching()
            {
                // Returns when a 25 ms wait times out and more than 25 ms have passed since the
                // last KeepWatching. For example, moves at 0, 10 and 20 ms keep it looping until a
                // check made after 45 ms.
                while (!moveGate.IsSet)
                {
                    if (!moveGate.Wait(ProbableUserMoveDuration))
                    {
                        if ((DateTime.Now - lastResetTime).TotalMilliseconds > ProbableUserMoveDuration)
                            break;
                    }
                }
            }

            internal void KeepWatching()
            {
                if (moveGate.IsSet) return;

                moveGate.Reset();
                lastResetTime = DateTime.Now;
            }

            internal void StopWatching()
            {
                if (moveGate.IsSet) return;

                moveGate.Dispose();
            }
        }
    }
}
