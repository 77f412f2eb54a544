/*
 * Turns a left-button press and later movement into drag events. The press captures the mouse and
 * records positions. Moves beyond the system minimum drag distance raise DragStarted once and then
 * DragDelta. Losing capture, by button release or Cancel, raises DragCompleted if a drag began.
 * While dragging, a timer polls the mouse and raises MouseMoveStopped when it has barely moved.
 * Positions are recorded only when AllowDrag is true; otherwise a press only captures the mouse
 * and no drag events fire.
 */
namespace ServiceStudio.WPFExtensions {
    using System;
    using System.Windows;
    using SW = System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Custom Thumb control that allows detecting the start of a drag action even if the thumb's
    /// mouse capture is lost.
    /// This class derives from Grid to allow having contents inside the thumb itself.
    /// </summary>
    public class Thumb : Grid
    {

        private static readonly TimeSpan MouseMovePollingTimeSpan = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// Starting value of MouseMoveStoppedThreshold: a poll that finds the mouse less than 2
        /// units from the last accepted move position counts as stopped.
        /// </summary>
        private const double DefaultMouseMoveStoppedThreshold = 2;

        #region Events

        public event Action<MouseEventArgs> DragStarted;
        public event Action<MouseEventArgs> DragCompleted;
        public event Action<MouseEventArgs, Point> DragDelta;
        public event Action<Point> MouseMoveStopped;

        #endregion

        #region Constructor

        public Thumb()
        {
            IsDragging = false;
            MouseMoveStoppedThreshold = DefaultMouseMoveStoppedThreshold;
        }

        #endregion

        #region Properties

        public bool IsDragging { get; private set; }

        public bool AllowDrag { get; set; }

        public double MouseMoveStoppedThreshold { get; set; }

        /// <summary>
        /// Set by Cancel and cleared only when the next drag starts, so DragCompleted handlers run
        /// by a cancel see it as true.
        /// </summary>
        public bool Canceled { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// If capture is held, releasing it runs OnLostMouseCapture, which stops polling and raises
        /// DragCompleted when a drag had started.
        /// </summary>
        public void Cancel()
        {
            Canceled = true;
            ReleaseMouseCapture();
        }

        #endregion

        #region Overrides

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (!IsMouseCaptured)
            {
                CaptureMouse();
            }

            if (AllowDrag)
            {
                // The window-relative point is the reference for the minimum-distance and stopped
                // checks; the thumb-relative point is the fixed origin of every DragDelta vector.
                this.mousePreviousAbsolutePosition = e.GetPosition(null);
                this.mouseStartRelativePosition = e.GetPosition(this);
            }

            IsDragging = false;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            this.mousePreviousAbsolutePosition = null;

            if (this.mouseMovePollingTimer != null)
            {
                this.mouseMovePollingTimer.Stop();
                this.mouseMovePollingTimer = null;
            }

            // Only presses made with AllowDrag set leave a start position, so other presses skip
            // the completion step.
            if (this.mouseStartRelativePosition.HasValue)
            {
                this.mouseStartRelativePosition = null;

                // DragStart has been raised, so just raise DragCompleted
                if (IsDragging && DragCompleted != null)
                {
                    IsDragging = false;
                    DragCompleted.Invoke(e);
                }
                else
                {
                    IsDragging = false;
                }
            }

            return;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && this.mousePreviousAbsolutePosition.HasValue)
            {
                var absoluteMousePosition = e.GetPosition(null);
                // Moves under the minimum on both axes are ignored without updating the previous
                // position, so small moves add up: with a minimum of 4, moving 3 then 2 units on X
                // passes on the second move.
                if (Math.Abs(absoluteMousePosition.X - mousePreviousAbsolutePosition.Value.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(absoluteMousePosition.Y - mousePreviousAbsolutePosition.Value.Y) < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }
                this.mousePreviousAbsolutePosition = absoluteMousePosition;

                var relativeMousePosition = e.GetPosition(this);

                if (!IsDragging)
                {
                    IsDragging = true;
                    Canceled = false;
                    if (DragStarted != null)
                    {
                        DragStarted(e);
                    }
                }

                // Created only when MouseMoveStopped has a handler and no timer exists; this
                // constructor starts the timer at once, and capture loss or a poll without a
                // position stops it.
                if (this.mouseMovePollingTimer == null && this.MouseMoveStopped != null)
                {
                    // schecule timer to poll mouse position and detect when it stopps
                    this.mouseMovePollingTimer = new DispatcherTimer(
                        Thumb.MouseMovePollingTimeSpan,
                        DispatcherPriority.Loaded,
                        PollMouseMove,
                        Dispatcher.CurrentDispatcher);
                }

                if (DragDelta != null && IsDragging)
                {
                    // The vector is the whole offset from the press point, not the step since the
                    // last move: pressing at (10,10) and moving to (25,4) gives (15,-6).
                    var dragVector = new Point(
                        relativeMousePosition.X - this.mouseStartRelativePosition.Value.X,
                        relativeMousePosition.Y - this.mouseStartRelativePosition.Value.Y);

                    DragDelta(e, dragVector);
                }
            }
        }

        #endregion

        #region Private Methods

        private void PollMouseMove(object sender, EventArgs e)
        {
            if (mousePreviousAbsolutePosition.HasValue)
            {
                var absoluteMousePosition = Mouse.GetPosition(null);
                // Previous (100,100) and current (101,101) give about 1.41, under the default 2,
                // so MouseMoveStopped fires, and again on every tick while the mouse stays still.
                var deltaDistance = (mousePreviousAbsolutePosition.Value - absoluteMousePosition).Length;
                if (deltaDistance < MouseMoveStoppedThreshold)
                {
                    // mouse position hasn't changed in some time,
                    // invoke MouseMoveStopped delegate
                    MouseMoveStopped(Mouse.GetPosition(this));
                }
            }
            else
            {
                // previous position is not valid, stop polling
                this.mouseMovePollingTimer.Stop();
                this.mouseMovePollingTimer = null;
            }
        }

        #endregion

        #region Fields

        private DispatcherTimer mouseMovePollingTimer;
        private Point? mouseStartRelativePosition = null;
        private Point? mousePreviousAbsolutePosition = null;

        #endregion
    }
}
