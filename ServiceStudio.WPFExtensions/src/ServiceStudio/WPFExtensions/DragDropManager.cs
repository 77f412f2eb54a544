/*
 * Runs drag and drop between WPF elements that carry attached source and target mediators, and
 * auto-scrolls scrollable targets while something is dragged near their edges. A left-button press
 * on a source stores a pending DragSourceInfo keyed by its mediator, captures the mouse and
 * listens to mouse moves. TryStartDrag then decides on each move, release or delay-timer tick
 * whether to start the drag. StartDrag shows a DragWindow, sets the shared doingDragDrop flag,
 * raises DoingDragDropChanged and blocks in DragDrop.DoDragDrop. Meanwhile, target drag events
 * pass through TryDrop, which asks the target mediator for data, target and effects, updates the
 * same window and rearms a 200 ms timer that tears the window down once drag events stop arriving.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions {
    /// <summary>
    /// Wires up drag drop functionality between WPF elements that implement IDragSource and IDropTarget.
    /// </summary>
    public static class DragDropManager{
        #region Constants and readonly

        /// <summary>
        /// Compared with &gt;= on either axis in IsMovementBigEnough, so a move of exactly 3 pixels
        /// horizontally or vertically is enough to start a normal drag.
        /// </summary>
        private const int MinimumDragDistance = 3;// By Windows OS standards.
        /// <summary>
        /// Used instead of the normal threshold when the source mediator reports a detach-window
        /// drag, so the pointer must travel 50 pixels on X or Y before such a drag begins.
        /// </summary>
        private const int MinimumDragDistanceForDetachWindowDrag = 50;
        /// <summary>
        /// Delay used only by mediators with HasDragStartDelay: 60% of the system hover time, so a
        /// hover time of 400 ms gives 240 ms before the first delayed start attempt.
        /// </summary>
        private static readonly double DragStartDelay = SystemParameters.MouseHoverTime.TotalMilliseconds * .6;
        #endregion Constants and readonly

        #region Data

        /// <summary>
        /// Pending presses, keyed by mediator. An entry lives from a left-button press on a source
        /// until the drag starts, the button is released or the dragged object is no longer valid.
        /// Pressing again on the same mediator overwrites its entry.
        /// </summary>
        private static Dictionary<IDragSourceMediator, DragSourceInfo> dragSourceInfos = new Dictionary<IDragSourceMediator, DragSourceInfo>();
        /// <summary>
        /// Feedback window for the current operation. StartDrag creates it for drags from a source
        /// here, and the first DragEnter creates it when none exists. It is set back to null
        /// whenever it is hidden.
        /// </summary>
        private static DragWindow dragWindow;
        /// <summary>
        /// Backing field for DoingDragDrop. Each place that sets it also raises
        /// DoingDragDropChanged.
        /// </summary>
        private static bool doingDragDrop;
        /// <summary>
        /// 200 ms watchdog. Every TryDrop call stops it, and every TryDrop path that is not a drop
        /// starts a new one, so it only ticks once drag events have stopped arriving for that long.
        /// </summary>
        private static DispatcherTimer timer;

        #endregion Data

        #region Public Events

        /// <summary>
        /// This event fires when the DragDropManager begins its drag drop logic.
        /// </summary>
        public static event Action DoingDragDropChanged {
            // Lock-free subscribe: Combine is retried against the latest delegate until
            // CompareExchange finds the field unchanged, so two handlers added at the same time do
            // not overwrite each other.
            add {
                Action previous;
                Action current = doingDragDropChanged;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref doingDragDropChanged, (Action)Delegate.Combine(previous, value), previous);
                } while (current != previous);
            }
            
            // Same retry loop using Delegate.Remove. Removing a handler that was never added
            // leaves the invocation list as it was.
            remove {
                Action previous;
                Action current = doingDragDropChanged;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref doingDragDropChanged, (Action)Delegate.Remove(previous, value), previous);
                } while (current != previous);
            }
        }
        #endregion Public Events

        #region Data
        /// <summary>
        /// Raised with no arguments after doingDragDrop is set, whether to true or false. Handlers
        /// read DoingDragDrop to learn the new state.
        /// </summary>
        private static Action doingDragDropChanged;
        #endregion Data

        #region Public Properties

        /// <summary>
        /// Returns true when this manager is doing a drag drop operation.
        /// </summary>
        public static bool DoingDragDrop {
            get {
                return doingDragDrop;
            }
        }

        /// <summary>
        /// Returns the data object that is being transferred in the current drag/drop operation.
        /// </summary>
        public static object ObjectBeingDragged {
            get {
                // Null outside an operation, and also while the flag is still set but the window
                // has already been hidden, for example during the drop call in TryDrop.
                if (doingDragDrop && dragWindow != null){
                    return dragWindow.ObjectBeingDragged;
                }
                return null;
            }
        }
        #endregion Public Properties

        #region Attached Properties

        #region DragSourceMediator

        /// <summary>
        /// Identifies the (Get/Set)DragSourceMediator dependency property.
        /// </summary>
        public static readonly DependencyProperty DragSourceMediatorProperty = DependencyProperty.RegisterAttached(
            "DragSourceMediator",
            typeof(IDragSourceMediator),
            typeof(DragDropManager),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDragSourceMediatorChanged)));

        /// <summary>
        /// Helper for getting <see cref="DragSourceMediatorProperty"/> from <paramref name="element"/>.
        /// </summary>
        /// <param name="element"><see cref="FrameworkElement"/> to read <see cref="DragSourceMediatorProperty"/> from.</param>
        /// <returns>DragSourceMediator property value.</returns>
        public static IDragSourceMediator GetDragSourceMediator(FrameworkElement element){
            return (IDragSourceMediator)element.GetValue(DragSourceMediatorProperty);
        }

        /// <summary>
        /// Helper for setting <see cref="DragSourceMediatorProperty"/> on <paramref name="element"/>.
        /// </summary>
        /// <param name="element"><see cref="FrameworkElement"/> to set <see cref="DragSourceMediatorProperty"/> on.</param>
        /// <param name="dragSourceMediator">DragSourceMediator property value.</param>
        public static void SetDragSourceMediator(FrameworkElement element, IDragSourceMediator dragSourceMediator){
            {
                // Before switching mediators, any pending press of the old one is torn down. That
                // stops its delay timer, releases mouse capture and unhooks mouse move, so no
                // entry stays keyed by a mediator that is no longer attached.
                IDragSourceMediator previousDragSourceMediator = GetDragSourceMediator(element);
                DragSourceInfo dragSourceInfo;
                if (previousDragSourceMediator != null && dragSourceInfos.TryGetValue(previousDragSourceMediator, out dragSourceInfo)){
                    CleanupDragSourceInfo(previousDragSourceMediator, element, dragSourceInfo);
                }
            }

            // The change callback wires or unwires the mouse handlers. Replacing a non-null
            // mediator with a different non-null one ends in the NotImplementedException there, so
            // clear to null first.
            element.SetValue(DragSourceMediatorProperty, dragSourceMediator);
        }

        #endregion DragSourceMediator
        
        #region DropTargetMediator

        /// <summary>
        /// Identifies the <see cref="GetDropTargetMediator"/> and <see cref="SetDropTargetMediator"/> attached properties.
        /// </summary>
        public static readonly DependencyProperty DropTargetMediatorProperty = DependencyProperty.RegisterAttached(
            "DropTargetMediator",
            typeof(IDropTargetMediator),
            typeof(DragDropManager),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDropTargetMediatorChanged)));

        /// <summary>
        /// The scroll flag is set before the mediator, so the auto-scroll handlers are attached or
        /// detached first. obj must be a UIElement or the cast throws. The mediator itself follows
        /// the same null/non-null rule as the source mediator.
        /// </summary>
        public static void SetDropTargetMediator(DependencyObject obj, IDropTargetMediator dropTargetMediator, bool enableDragOverScroll) {
            SetScrollOnDragOver((UIElement)obj, enableDragOverScroll);
            obj.SetValue(DropTargetMediatorProperty, dropTargetMediator);
        }

        public static IDropTargetMediator GetDropTargetMediator(DependencyObject obj)
        {
            // The as-cast returns null when the property was never set, and callers treat that as
            // "not a drop target".
            return obj.GetValue(DropTargetMediatorProperty) as IDropTargetMediator;
        }

        #endregion DropTargetMediator

        #region DragDropFeedbackTemplate

        /// <summary>
        /// Plain attached property with a null default and no change callback, stored and read only
        /// through the two helpers below.
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty =
            DependencyProperty.RegisterAttached("DragDropTemplate",
            typeof(DataTemplate), typeof(DragDropManager),
            new UIPropertyMetadata(null));

        public static DataTemplate GetDragDropTemplate(DependencyObject obj){
            return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
        }

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value){
            obj.SetValue(DragDropTemplateProperty, value);
        }

        #endregion DragDropTemplate

        #region ShowDragWhileOutsideWindow
        /// <summary>
        /// Auto-scroll timer period in milliseconds. Speeds are offset units per millisecond, so
        /// each tick moves the offset by speed times 20.
        /// </summary>
        static readonly double ScrollInterval = 20;
        /// <summary>
        /// Added to an axis speed on every tick, scaled by the interval: 0.0005 × 20 = 0.01 per
        /// tick.
        /// </summary>
        static readonly double ScrollAcceleration = 0.0005;
        /// <summary>
        /// Speed cap. Ramping from 0.05 to 2 in steps of 0.01 takes 195 ticks, about 3.9 seconds at
        /// 20 ms per tick, after which each tick moves 40 units.
        /// </summary>
        static readonly double ScrollMaxSpeed = 2;
        /// <summary>
        /// Starting speed for an axis that is in its edge zone when scrolling begins, so the first
        /// tick moves 0.05 × 20 = 1 unit.
        /// </summary>
        static readonly double ScrollInitialSpeed = 0.05;
        /// <summary>
        /// The edge zone is this fraction of the viewport size, clamped to between 8 and 40. A
        /// 100-unit viewport gets 20, a 30-unit one gets 8 (6 raised to the minimum) and a 500-unit
        /// one gets 40.
        /// </summary>
        static readonly double MarginToStartScroll = 0.2;
        static readonly double MinMarginToStartScroll = 8;
        static readonly double MaxMarginToStartScroll = 40;
        // Used to keep track of the scrolls on elements currently being handled.
        static readonly Dictionary<IScrollInfo, DragScrollInfo> dragScrollInfos = new Dictionary<IScrollInfo, DragScrollInfo>();

        /// <summary>
        /// Toggled only through SetDropTargetMediator here, since the setter is private. Its change
        /// callback adds or removes the preview drag handlers that drive auto-scroll.
        /// </summary>
        public static readonly DependencyProperty ScrollOnDragOverProperty =
            DependencyProperty.RegisterAttached("ScrollOnDragOver", typeof(bool), typeof(DragDropManager), new PropertyMetadata(OnScrollOnDragOverPropertyChanged));

        public static bool IsScrollOnDragOverEnabled(UIElement obj)
        {
            return (bool)obj.GetValue(ScrollOnDragOverProperty);
        }

        static void SetScrollOnDragOver(UIElement obj, bool enabled)
        {
            obj.SetValue(ScrollOnDragOverProperty, enabled);
        }

        /// <summary>
        /// Assumes a UIElement. Turning the flag off also stops and forgets any scroll timer
        /// already running for that element's scroller.
        /// </summary>
        static void OnScrollOnDragOverPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (UIElement)dependencyObject;
            if ((bool)e.NewValue) {
                frameworkElement.PreviewDragOver += OnScrollViewerPreviewDragOver;
                frameworkElement.PreviewDragLeave += OnScrollViewerPreviewDragLeave;
            } else {
                frameworkElement.PreviewDragOver -= OnScrollViewerPreviewDragOver;
                frameworkElement.PreviewDragLeave -= OnScrollViewerPreviewDragLeave;
                var scrollInfo = GetScrollInfo(dependencyObject);
                if (scrollInfo != null) {
                    CancelScrollOnDragOver(scrollInfo);
                }
            }
        }

        /// <summary>
        /// Returns the element itself when it implements IScrollInfo, otherwise the first visual
        /// descendant that does, as found by FindFirstVisualChild.
        /// </summary>
        static IScrollInfo GetScrollInfo(DependencyObject obj) => obj as IScrollInfo ?? obj.FindFirstVisualChild<IScrollInfo>();
        /// <summary>
        /// Only starts scrolling; the per-scroller timer does the actual work. It returns early
        /// when the pointer is outside every edge zone or only on axes that cannot scroll. Once an
        /// entry exists, later drag-over events do nothing, so there is never more than one timer
        /// per scroller.
        /// </summary>
        static void OnScrollViewerPreviewDragOver(object sender, DragEventArgs e) {
            var element = (DependencyObject)sender;
            var scrollInfo = GetScrollInfo(element).AndCheckNotNull();
            // The position is taken relative to the scroller itself, so it can be compared
            // directly with ViewportWidth and ViewportHeight.
            var relativeMousePosition = ((Visual)scrollInfo).GetRelativeMousePosition();
            var verticalScrollDirection = GetVerticalScrollDirection(relativeMousePosition, scrollInfo);
            var horizontalScrollDirection = GetHorizontalScrollDirection(relativeMousePosition, scrollInfo);
            if ((verticalScrollDirection == 0 || !scrollInfo.CanVerticallyScroll)
                && (horizontalScrollDirection == 0 || !scrollInfo.CanHorizontallyScroll)) {
                return;
            }
            var dragScrollInfo = dragScrollInfos.GetValueOrDefault(scrollInfo);
            // DragScrollInfo is a struct, so a missing key returns an all-default value; comparing
            // with default is how "no timer yet" is detected.
            if (dragScrollInfo.Equals(default(DragScrollInfo))) {
                // The timer runs on the element's dispatcher at Render priority, and its tick
                // closes over this scroller.
                var timer = new DispatcherTimer(TimeSpan.FromMilliseconds((int)ScrollInterval), DispatcherPriority.Render, (p0, p1) => TickDragScroll(scrollInfo), element.Dispatcher);
                // An axis outside its zone at this moment gets speed 0 (Math.Abs(0) × 0.05). If
                // the pointer later reaches that edge, the axis ramps up from 0 by 0.01 per tick.
                dragScrollInfos.Add(scrollInfo, new DragScrollInfo{
                    Timer = timer,
                    HorizontalSpeed = Math.Abs(horizontalScrollDirection) * ScrollInitialSpeed,
                    VerticalSpeed = Math.Abs(verticalScrollDirection) * ScrollInitialSpeed,
                });
                timer.Start();
            }
        }

        /// <summary>
        /// Leaving stops and removes the timer. The next drag-over near an edge creates a fresh one
        /// with the starting speeds.
        /// </summary>
        static void OnScrollViewerPreviewDragLeave(object sender, DragEventArgs e) {
            var scrollInfo = GetScrollInfo((DependencyObject)sender).AndCheckNotNull();
            CancelScrollOnDragOver(scrollInfo);
        }

        static int GetVerticalScrollDirection(Point relativeMousePosition, IScrollInfo scrollInfo) {
            // Returns -1 near the top, 1 near the bottom and 0 in between. If the viewport is
            // smaller than twice the margin, e.g. height 10 with margin 8, a Y below 8 returns -1
            // because the top test runs first, and only Y from 8 to 10 returns 1.
            var margin = Math.Max(Math.Min(MarginToStartScroll * scrollInfo.ViewportHeight, MaxMarginToStartScroll), MinMarginToStartScroll);
            if (relativeMousePosition.Y < margin)
              {
              return -1;
              }
            if (relativeMousePosition.Y > scrollInfo.ViewportHeight - margin)
              {
              return 1;
              }
            return 0;
        }

        static int GetHorizontalScrollDirection(Point relativeMousePosition, IScrollInfo scrollInfo) {
            // Same rule on the X axis: -1 near the left edge, 1 near the right edge, 0 in the
            // middle band.
            var margin = Math.Max(Math.Min(MarginToStartScroll * scrollInfo.ViewportWidth, MaxMarginToStartScroll), MinMarginToStartScroll);
            if (relativeMousePosition.X < margin)
              {
              return -1;
              }
            if (relativeMousePosition.X > scrollInfo.ViewportWidth - margin)
              {
              return 1;
              }
            return 0;
        }

        /// <summary>
        /// Each tick reads the pointer again and stops scrolling when the element is unloaded or
        /// hidden, the pointer leaves the viewport, or the pointer returns to the middle band. The
        /// cast assumes the scroller is a FrameworkElement.
        /// </summary>
        static void TickDragScroll(IScrollInfo scrollInfo) {
            var element = (FrameworkElement)scrollInfo;
            if (element.IsLoaded && element.IsVisible) {
                // A rectangle at the origin with the viewport size, in the same coordinates as the
                // relative mouse position.
                var bounds = new Rect(new Size(scrollInfo.ViewportWidth, scrollInfo.ViewportHeight));
                var mousePosition = element.GetRelativeMousePosition();
                if (bounds.Contains(mousePosition)) {
                    var verticalScrollDirection = GetVerticalScrollDirection(mousePosition, scrollInfo);
                    var horizontalScrollDirection = GetHorizontalScrollDirection(mousePosition, scrollInfo);
                    if (verticalScrollDirection != 0 || horizontalScrollDirection != 0) {
                        ScrollOnDragOver(scrollInfo, verticalScrollDirection, horizontalScrollDirection);
                        return;
                    }
                }
            }
            CancelScrollOnDragOver(scrollInfo);
        }

        /// <summary>
        /// Stops the timer and drops the entry. When no entry exists this does nothing, so leave,
        /// toggle-off and tick can all call it.
        /// </summary>
        static void CancelScrollOnDragOver(IScrollInfo scrollInfo) {
            var dragScrollInfo = dragScrollInfos.GetValueOrDefault(scrollInfo);
            if (!dragScrollInfo.Equals(default(DragScrollInfo))) {
                dragScrollInfo.Timer.Stop();
                dragScrollInfos.Remove(scrollInfo);
            }
        }

        /// <summary>
        /// Moves each active axis by direction × speed × 20, floors the offset at 0 and raises that
        /// axis speed up to the cap. For example, offset 100, direction -1 and speed 0.05 give
        /// offset 99 and speed 0.06. Speed is kept per axis, not per direction, so reversing keeps
        /// the speed already gained.
        /// </summary>
        static void ScrollOnDragOver(IScrollInfo scrollInfo, int verticalScrollDirection, int horizontalScrollDirection) {
            if (verticalScrollDirection == 0 && horizontalScrollDirection == 0) {
                return;
            }
            // The indexer throws without an entry. This is only reached from a timer tick, and a
            // timer runs only while its entry exists.
            var dragScrollInfo = dragScrollInfos[scrollInfo];
            if (verticalScrollDirection != 0) {
                var newVerticalOffset = Math.Max(0, scrollInfo.VerticalOffset + verticalScrollDirection * dragScrollInfo.VerticalSpeed * ScrollInterval);
                scrollInfo.SetVerticalOffset(newVerticalOffset);
                dragScrollInfo.VerticalSpeed = Math.Min(ScrollMaxSpeed, dragScrollInfo.VerticalSpeed + ScrollAcceleration * ScrollInterval);
            }
            if (horizontalScrollDirection != 0) {
                var newHorizontalOffset = Math.Max(0, scrollInfo.HorizontalOffset + horizontalScrollDirection * dragScrollInfo.HorizontalSpeed * ScrollInterval);
                scrollInfo.SetHorizontalOffset(newHorizontalOffset);
                dragScrollInfo.HorizontalSpeed = Math.Min(ScrollMaxSpeed, dragScrollInfo.HorizontalSpeed + ScrollAcceleration * ScrollInterval);
            }
            // DragScrollInfo is a value type, so the updated copy must be written back or the
            // speeds would never grow.
            dragScrollInfos[scrollInfo] = dragScrollInfo;
        }
        #endregion

        #endregion Attached Properties

        #region Public Methods
        /// <summary>
        /// True while a press is pending. The entry is removed just before StartDrag runs, so this
        /// reads false during the drag itself.
        /// </summary>
        public static bool HasDragStarted(IDragSourceMediator dragSourceMediator) {
            return dragSourceInfos.ContainsKey(dragSourceMediator);
        }

        /// <summary>
        /// Adds some event listeners that changes the cursor to indicate that drag drop is occuring.
        /// The window needs to have this event listener set up in order for drag drop cursors to show up.
        /// </summary>
        public static void SetupWindow(Window window){
            // Removing first means calling this repeatedly on the same window still leaves exactly
            // one handler attached.
            window.PreviewGiveFeedback -= OnGiveFeedback;
            window.PreviewGiveFeedback += OnGiveFeedback;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Tries the mediator's own format first, then a file list, then plain text; the first
        /// format present wins. Any exception from reading data or converting it is swallowed and
        /// gives null, which callers treat as nothing to drop. isFileDrag is set only on the
        /// file-list path.
        /// </summary>
        private static object GetObjectBeingDragged(IDropTargetMediator dropTargetMediator, IDataObject dataObject, out bool isFileDrag){
            isFileDrag = false;
            try{
                if (dataObject.GetDataPresent(dropTargetMediator.SupportedFormat)){
                    return dataObject.GetData(dropTargetMediator.SupportedFormat).AndCheckNotNull();
                }
                // The true argument lets the data object also report formats it can auto-convert
                // to the file-drop format.
                if (dataObject.GetDataPresent(DataFormats.FileDrop, true)){
                    isFileDrag = true;
                    string[] fileNames = (string[])dataObject.GetData(DataFormats.FileDrop, true);
                    return dropTargetMediator.ConvertFileDropToSupportedFormat(fileNames);
                }if (dataObject.GetDataPresent(DataFormats.StringFormat, true)){
                    string text = (string)dataObject.GetData(DataFormats.StringFormat, true);
                    return dropTargetMediator.ConvertTextToSupportedFormat(text);
                }
            } catch {
                // ignored
            }
            return null;
        }

        /// <summary>
        /// Only null/non-null transitions wire or unwire handlers; other changes on a
        /// FrameworkElement throw. Mouse move is hooked on button press rather than here, but it is
        /// unhooked here so clearing the mediator mid-press stops tracking. Objects that are not a
        /// FrameworkElement are ignored.
        /// </summary>
        private static void OnDragSourceMediatorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e){
            var frameworkElement = obj as FrameworkElement;
            if (frameworkElement != null){
                if (e.NewValue != null && e.OldValue == null){
                    frameworkElement.PreviewMouseLeftButtonDown += OnDragSourcePreviewMouseLeftButtonDown;
                    frameworkElement.PreviewMouseLeftButtonUp += OnDragSourcePreviewMouseLeftButtonUp;
                } else if (e.NewValue == null && e.OldValue != null){
                    frameworkElement.PreviewMouseLeftButtonDown -= OnDragSourcePreviewMouseLeftButtonDown;
                    frameworkElement.PreviewMouseLeftButtonUp -= OnDragSourcePreviewMouseLeftButtonUp;
                    frameworkElement.PreviewMouseMove -= OnDragSourcePreviewMouseMove;
                } else{
                    throw new NotImplementedException();
                }
            }
        }
        
        /// <summary>
        /// Sets AllowDrop and picks tunnelling or bubbling drag events from the mediator's
        /// UsePreviewEvents. On removal the old mediator's flag is read, so exactly the set that
        /// was added is removed. Other transitions throw.
        /// </summary>
        private static void OnDropTargetMediatorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e){
            var targetElement = obj as FrameworkElement;
            if (targetElement != null){
                if (e.NewValue != null && e.OldValue == null){
                    targetElement.AllowDrop = true;
                    if (((IDropTargetMediator)e.NewValue).UsePreviewEvents){
                        targetElement.PreviewDrop += OnDropTargetDrop;
                        targetElement.PreviewDragEnter += OnDropTargetDragEnter;
                        targetElement.PreviewDragOver += OnDropTargetDragOver;
                        targetElement.PreviewDragLeave += OnDropTargetDragLeave;
                    } else{
                        targetElement.Drop += OnDropTargetDrop;
                        targetElement.DragEnter += OnDropTargetDragEnter;
                        targetElement.DragOver += OnDropTargetDragOver;
                        targetElement.DragLeave += OnDropTargetDragLeave;
                    }
                } else if (e.NewValue == null && e.OldValue != null){
                    targetElement.AllowDrop = false;
                    if (((IDropTargetMediator)e.OldValue).UsePreviewEvents){
                        targetElement.PreviewDrop -= OnDropTargetDrop;
                        targetElement.PreviewDragEnter -= OnDropTargetDragEnter;
                        targetElement.PreviewDragOver -= OnDropTargetDragOver;
                        targetElement.PreviewDragLeave -= OnDropTargetDragLeave;
                    } else{
                        targetElement.Drop -= OnDropTargetDrop;
                        targetElement.DragEnter -= OnDropTargetDragEnter;
                        targetElement.DragOver -= OnDropTargetDragOver;
                        targetElement.DragLeave -= OnDropTargetDragLeave;
                    }
                } else{
                    throw new NotImplementedException();
                }
            }
        }

        private static void OnDragSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e){
            // The second press of a double-click returns before recording a pending entry, so no
            // drag can start from it.
            if (e.ClickCount == 2){
                // Prevent the second click’s MouseMove 
                // from initiating another dragdrop.
                return;
            }
            var dragSourceMediatorOwner = (FrameworkElement)sender;
            var dragSourceMediator = GetDragSourceMediator(dragSourceMediatorOwner).AndCheckNotNull();
            // get the object being dragged from the drag source mediator
            object objectBeingDragged = dragSourceMediator.GetDragSource((DependencyObject)e.OriginalSource, iinputElement => e.GetPosition(iinputElement));
            if (objectBeingDragged != null){
                var dragSourceInfo = new DragSourceInfo{
                    InitialMousePosition = e.GetPosition(dragSourceMediator.TopWindow),
                    ObjectBeingDragged = objectBeingDragged,
                };
                // With a delay, the timer first fires after DragStartDelay, stops itself and tries
                // to start. If that fails while the press is still pending (button held but not
                // moved far enough), it restarts and tries again each period. The synthetic
                // MouseEventArgs makes the button check use Mouse.PrimaryDevice.
                if (dragSourceMediator.HasDragStartDelay){
                    dragSourceInfo.StartDragDelayTimer = new DispatcherTimer(
                        TimeSpan.FromMilliseconds(DragStartDelay), DispatcherPriority.Input, delegate(object o, EventArgs ea){
                            dragSourceInfo.StartDragDelayTimer.Stop();
                            if (!TryStartDrag(dragSourceMediatorOwner, new MouseEventArgs(Mouse.PrimaryDevice, 0))){
                                if (dragSourceInfos.ContainsKey(dragSourceMediator)){
                                    dragSourceInfo.StartDragDelayTimer.Start();
                                }
                            }
                        }, Dispatcher.CurrentDispatcher);
                    dragSourceInfo.StartDragDelayTimer.Start();
                }
                // Stored after the timer is created. The lambda captures the same local struct, so
                // the stored copy and the tick handler share one timer reference.
                dragSourceInfos[dragSourceMediator] = dragSourceInfo;
                // SubTree capture keeps move and release events coming to the owner and its
                // descendants even when the pointer leaves them.
                Mouse.Capture(dragSourceMediatorOwner, CaptureMode.SubTree);
                dragSourceMediatorOwner.PreviewMouseMove += OnDragSourcePreviewMouseMove;
                // Without a delay, an immediate attempt is made. With no movement yet, the
                // distance check fails, so this normally just leaves the press pending until a
                // mouse move.
                if (!dragSourceMediator.HasDragStartDelay){
                    TryStartDrag(dragSourceMediatorOwner, new MouseEventArgs(Mouse.PrimaryDevice, 0));
                }
            }
        }

        private static void OnDragSourcePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e){
            // On release TryStartDrag sees the button up and discards the pending press, unless
            // the pointer had already moved far enough, in which case it starts the drag. Releases
            // on buttons skip this, so the button handles its own click, and the pending entry is
            // discarded on the next mouse move.
            if (!(e.OriginalSource is ButtonBase)){
                // Handle the event so we can click on pannel 
                // or scrollviewer to focus them.
                e.Handled = TryStartDrag(sender, e);
            }
        }

        private static void OnDragSourcePreviewMouseMove(object sender, MouseEventArgs e){
            // Marked handled only when a drag was actually started, so ordinary moves still reach
            // other handlers.
            e.Handled = TryStartDrag(sender, e);
        }

        /// <summary>
        /// Returns true only when it started a drag. It returns false at once when there is no top
        /// window or no pending press for this mediator.
        /// </summary>
        private static bool TryStartDrag(object sender, MouseEventArgs e){
            var dragSourceMediatorOwner = (FrameworkElement)sender;
            var dragSourceMediator = GetDragSourceMediator(dragSourceMediatorOwner).AndCheckNotNull();
            var mainWindow = dragSourceMediator.TopWindow;
            if (mainWindow == null){
                return false;
            }
            DragSourceInfo dragSourceInfo;
            if (!dragSourceInfos.TryGetValue(dragSourceMediator, out dragSourceInfo)){
                return false;
            }
            // Check if drag source is still valid. 
            // For example, that the thing being dragged actually exists in the tree.
            bool isStillValid = dragSourceMediator.DragSourceIsStillValid(dragSourceInfo.ObjectBeingDragged);

            if (!isStillValid){
                // drag source was removed, so stop trying to drag it
                CleanupDragSourceInfo(dragSourceMediator, dragSourceMediatorOwner, dragSourceInfo);
                return false;
            }
            // start dragdrop if the mouse has moved enough
            bool doStartDragDrop = 
                dragSourceMediator.AllowDrag &&
                (!dragSourceMediator.HasDragStartDelay || !dragSourceInfo.StartDragDelayTimer.IsEnabled) &&
                IsMovementBigEnough(dragSourceMediator.IsDetachWindowDrag(dragSourceInfo.ObjectBeingDragged), dragSourceInfo.InitialMousePosition, mainWindow.GetRelativeMousePosition());
            // Check that the user is still pressing the mouse buttons.  
            // For example,the user might have released the mouse buttons outside 
            // out app's window, and so we wouldn't receive 
            // any mouse events on the spot where the drop occured.
            bool isMouseStillDown = e.LeftButton == MouseButtonState.Pressed;
            // Cleanup runs before StartDrag because DoDragDrop blocks in its own loop. Capture and
            // the pending entry must be gone before that. A release without enough movement also
            // ends here, leaving the press as a plain click.
            if (doStartDragDrop || !isMouseStillDown){
                // cleanup here since StartDragDrop will start its own event loop 
                // and block this one
                CleanupDragSourceInfo(dragSourceMediator, dragSourceMediatorOwner, dragSourceInfo);
                if (doStartDragDrop){
                    StartDrag(dragSourceMediatorOwner, dragSourceMediator, dragSourceInfo.ObjectBeingDragged);
                    return true;
                }
            }
            return false;
        }

        private static void CleanupDragSourceInfo(IDragSourceMediator dragSourceMediator, FrameworkElement dragSourceMediatorOwner, DragSourceInfo dragSourceInfo){
            // The delay timer exists only for mediators with HasDragStartDelay, so that flag
            // guards the IsEnabled access.
            if (dragSourceMediator.HasDragStartDelay && dragSourceInfo.StartDragDelayTimer.IsEnabled){
                dragSourceInfo.StartDragDelayTimer.Stop();
            }

            dragSourceInfos.Remove(dragSourceMediator).AndCheckResult();
            
            Mouse.Capture(dragSourceMediatorOwner, CaptureMode.None);
            dragSourceMediatorOwner.PreviewMouseMove -= OnDragSourcePreviewMouseMove;
        }

        /// <summary>
        /// Either axis is enough. A move of (2, 3) passes the normal threshold through Y, while
        /// (49, 49) fails the detach threshold of 50 on both axes.
        /// </summary>
        private static bool IsMovementBigEnough(bool isDetachWindowDrag, Point initialMousePosition, Point currentPosition){
            double minimumHorizontalDragDistance = isDetachWindowDrag ? MinimumDragDistanceForDetachWindowDrag : MinimumDragDistance;
            double minimumVerticalDragDistance = isDetachWindowDrag ? MinimumDragDistanceForDetachWindowDrag : MinimumDragDistance;
            return Math.Abs(currentPosition.X - initialMousePosition.X) >= minimumHorizontalDragDistance ||
                   Math.Abs(currentPosition.Y - initialMousePosition.Y) >= minimumVerticalDragDistance;
        }
        
        /// <summary>
        /// Dragging into a target when no feedback window exists creates one without source
        /// arguments, sets doingDragDrop and raises the change event. A window made this way is
        /// what OnTimerTick later hides once drag events stop.
        /// </summary>
        private static void OnDropTargetDragEnter(object sender, DragEventArgs e){
            var fe = (FrameworkElement)sender;
            var dropTargetMediator = GetDropTargetMediator(fe).AndCheckNotNull();
            if (dragWindow == null){
                // The out discard drops the file flag; only the data object matters for the window
                // here.
                dragWindow = new DragWindow(null, null, GetObjectBeingDragged(dropTargetMediator, e.Data, out _), dropTargetMediator.TopWindow);
                dragWindow.Show();
                doingDragDrop = true;
                if (doingDragDropChanged != null){
                    doingDragDropChanged();
                }
            }
            
            // The mediator is told about the entry first, then the event is evaluated exactly like
            // a drag over.
            dropTargetMediator.DragEnter();

            TryDrop(sender, e, false);
        }

        private static void OnDropTargetDragOver(object sender, DragEventArgs e){
            TryDrop(sender, e, false);
        }

        private static void OnDropTargetDrop(object sender, DragEventArgs e){
            TryDrop(sender, e, true);
        }

        private static void OnDropTargetDragLeave(object sender, DragEventArgs e){
            var fe = (FrameworkElement)sender;
            var dropTargetMediator = GetDropTargetMediator(fe).AndCheckNotNull();
            dropTargetMediator.DragLeave();
        }

        /// <summary>
        /// Shared by enter, over and drop; doDrop is true only for Drop. The previous watchdog is
        /// always stopped first, and every non-drop path arms a new one.
        /// </summary>
        private static void TryDrop(object sender, DragEventArgs e, bool doDrop){
            if (timer != null){
                timer.Stop();
                timer = null;
            }
            
            var fe = (FrameworkElement)sender;
            var dropTargetMediator = GetDropTargetMediator(fe).AndCheckNotNull();
            // A mediator that refuses drops shows the forbidden overlay and lets the watchdog run,
            // without marking the event handled.
            if (!dropTargetMediator.AllowDrop){
                SetDragDropWindowFeedback(DragWindow.OverlayType.Forbidden);
                StartCleanupTimer();
                return;
            }
            bool isFileDrag;
            object objectBeingDragged = GetObjectBeingDragged(dropTargetMediator, e.Data, out isFileDrag);
            // With no usable data the feedback window is left as it is and only the watchdog is
            // armed.
            if (objectBeingDragged == null){
                StartCleanupTimer();
                return;
            }

            // the dropTarget is the visual that the drop will actually occur on, 
            // since ListBoxItems are transparent
            object dropTarget = dropTargetMediator.GetDropTarget(objectBeingDragged, e.KeyStates, (DependencyObject)e.OriginalSource, (iinputElement) => e.GetPosition(iinputElement));
            if (dropTarget == null){
                SetDragDropWindowFeedback(DragWindow.OverlayType.Forbidden);
                StartCleanupTimer();
                return;
            }
            // Marked handled only once a real target is found, so elements further along the route
            // do not also process this drag event.
            e.Handled = true;

            object dragDropTemplateInput;
            DataTemplate dragDropFeedback;
            // Besides the effects, the mediator returns the data and template used for the preview
            // inside the feedback window.
            e.Effects = dropTargetMediator.DragOver(objectBeingDragged, dropTarget, e.KeyStates, out dragDropTemplateInput, out dragDropFeedback);
            // if we are doing the drop, do the necessary cleanup and let the mediator do the drop
            if (doDrop){
                // The window is hidden and nulled before the mediator drops. That null is also how
                // StartDrag's finally knows a target here handled the drop.
                if (dragWindow != null){
                    dragWindow.Hide();
                    dragWindow = null;
                }
                try{
                    dropTargetMediator.DragLeave();
                    if (e.Effects != DragDropEffects.None){
                        // For file drags the flag is cleared before DragDrop, so DoingDragDrop
                        // already reads false while the mediator processes the dropped files.
                        if (isFileDrag){
                            doingDragDrop = false;
                        }
                        dropTargetMediator.DragDrop(objectBeingDragged, dropTarget, e.KeyStates);
                    }
                } finally{
                    // make sure DoingDragDrop is false once the drop is over
                    doingDragDrop = false;
                    // Runs whether or not effects were None and even if DragDrop throws, so every
                    // drop reaching here ends with the flag cleared and the event raised.
                    if (doingDragDropChanged != null){
                        doingDragDropChanged();
                    }
                }
            } else{
                // since we're not doing the actual drop, show the drag drop feedback window.
                if (dragWindow != null){
                    // The window takes the mediator's cursor choice and preview, and an overlay
                    // picked from the effects and modifier keys.
                    dragWindow.ReplaceCursor = dropTargetMediator.ReplaceCursor;
                    dragWindow.SetPreview(dragDropTemplateInput);
                    dragWindow.SetPreviewTemplate(dragDropFeedback);
                    dragWindow.Overlay = GetOverlayType(e.KeyStates, e.Effects);
                    dragWindow.Update();
                }
                // Highlights the target, then arms a watchdog the same way StartCleanupTimer does.
                dropTargetMediator.Highlight(dropTarget);
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(200);
                timer.Tick += OnTimerTick;
                timer.Start();
            }
        }

        /// <summary>
        /// Fires 200 ms after the last drag event and keeps firing until the next TryDrop stops it.
        /// A window without a drag source is hidden and the state reset; otherwise the window
        /// switches to the forbidden overlay until a target reports again. Once dragWindow is null,
        /// further ticks do nothing.
        /// </summary>
        private static void OnTimerTick(object sender, EventArgs e){
            if (dragWindow != null){
                if (!dragWindow.HasDragSource){
                    dragWindow.Hide();
                    dragWindow = null;
                    doingDragDrop = false;
                    if (doingDragDropChanged != null){
                        doingDragDropChanged();
                    }
                } else{
                    SetDragDropWindowFeedback(DragWindow.OverlayType.Forbidden);
                }
            }
        }

        /// <summary>
        /// Replaces the timer field. TryDrop has already stopped the previous timer before any path
        /// that calls this.
        /// </summary>
        private static void StartCleanupTimer(){
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(200);
            timer.Tick += OnTimerTick;
            timer.Start();
        }

        /// <summary>
        /// Clears the preview, template and cursor replacement so only the overlay is shown.
        /// dragWindow must be non-null when this is called.
        /// </summary>
        private static void SetDragDropWindowFeedback(DragWindow.OverlayType overlayType){
            dragWindow.Overlay = overlayType;
            dragWindow.SetPreview(null);
            dragWindow.SetPreviewTemplate(null);
            dragWindow.ReplaceCursor = false;
            dragWindow.Update();
        }
        
        /// <summary>
        /// Turns off the default drag cursors so only the DragWindow's visuals show. It is attached
        /// to windows through SetupWindow and to the source for the length of a drag.
        /// </summary>
        private static void OnGiveFeedback(object sender, GiveFeedbackEventArgs e){
            e.UseDefaultCursors = false;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the window and flags the operation, then blocks in DoDragDrop. The finally block
        /// always unhooks feedback and, if the window still exists, checks for a detach before
        /// clearing the flag. Finally it disposes the dragged object if it is IDisposable.
        /// </summary>
        private static void StartDrag(UIElement dragSourceMediatorOwner, IDragSourceMediator dragSourceMediator, object objectBeingDragged){
            // since we are starting a new drag, hide the old one if it exists
            if (dragWindow != null){
                dragWindow.Hide();
            }
            dragWindow = new DragWindow(dragSourceMediatorOwner, dragSourceMediator, objectBeingDragged, dragSourceMediator.TopWindow);
            dragWindow.Show();
            doingDragDrop = true;
            if (doingDragDropChanged != null){
                doingDragDropChanged();
            }
            dragSourceMediatorOwner.PreviewGiveFeedback += OnGiveFeedback;
            // The data is stored under the mediator's SupportedFormat, so GetObjectBeingDragged on
            // a matching target finds it on its first check.
            var dataObject = new DataObject(dragSourceMediator.SupportedFormat, objectBeingDragged);
            try{
                // Returns once the drop completes or the user cancels; all target events run
                // inside this call.
                DragDrop.DoDragDrop(dragSourceMediatorOwner, dataObject, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
            } finally{
                dragSourceMediatorOwner.PreviewGiveFeedback -= OnGiveFeedback;
                if (dragWindow != null){
                    dragWindow.Hide();
                    dragWindow = null;
                    
                    try{
                        // the drag occurred, but no one handled it, check if this is a detach window drag
                        bool isDetachWindowDrag = dragSourceMediator.IsDetachWindowDrag(objectBeingDragged);
                        if (isDetachWindowDrag){
                            var mousePosition = WpfExtensions.GetMousePosition();
                            // The window rectangle comes from TopWindow's Left, Top and actual
                            // size and is compared with the mouse position. For a window at (100,
                            // 100) sized 800×600, a release at (950, 300) lies outside (950 >
                            // 900), so the window detaches at that point.
                            var mainWindowRect = new Rect(dragSourceMediator.TopWindow.Left, dragSourceMediator.TopWindow.Top, dragSourceMediator.TopWindow.ActualWidth, dragSourceMediator.TopWindow.ActualHeight);
                            // detach if the mouse isn't inside the main window
                            bool detach = !mainWindowRect.Contains(mousePosition);
                            if (detach){
                                dragSourceMediator.DetachWindow(objectBeingDragged, mousePosition.X, mousePosition.Y);
                            }
                        }
                    } finally{
                        // we always have to clear these
                        doingDragDrop = false;
                        if (doingDragDropChanged != null){
                            doingDragDropChanged();
                        }
                    }
                }
                // Runs in the finally block, so an IDisposable dragged object is disposed after
                // drop or cancel alike, including after a target's DragDrop has received it.
                var disposableTransfer = objectBeingDragged as IDisposable;
                if (disposableTransfer != null){
                    disposableTransfer.Dispose();
                }
            }
        }
        #region Cursors

        /// <summary>
        /// Exactly None, Link or Copy map straight to an overlay. Any other value, such as Move or
        /// a combination, falls back to the keys: Ctrl+Shift gives Link, Ctrl alone gives Copy,
        /// otherwise no overlay. For example, Move|Copy with Ctrl held shows Copy.
        /// </summary>
        private static DragWindow.OverlayType GetOverlayType(DragDropKeyStates keyStates, DragDropEffects effects){
            switch (effects){
                case DragDropEffects.None:
                    return DragWindow.OverlayType.Forbidden;
                case DragDropEffects.Link:
                    return DragWindow.OverlayType.Link;
                case DragDropEffects.Copy:
                    return DragWindow.OverlayType.Copy;
                default:
                    if ((keyStates & (DragDropKeyStates.ShiftKey | DragDropKeyStates.ControlKey)) ==
                        (DragDropKeyStates.ShiftKey | DragDropKeyStates.ControlKey)){
                        return DragWindow.OverlayType.Link;
                    }
                    if ((keyStates & DragDropKeyStates.ControlKey) == DragDropKeyStates.ControlKey){
                        return DragWindow.OverlayType.Copy;
                    }
                    return DragWindow.OverlayType.None;
            }
        }
        #endregion Cursors

        #endregion Private Methods
        #region Private nested class DragSourceInfo

        /// <summary>
        /// State for one pending press. Being a struct, dictionary copies share only the timer
        /// reference, and the StartDragDelayTimer property is null unless the mediator has a delay.
        /// </summary>
        private struct DragSourceInfo{
            /// <summary>
            /// The position of the mouse when the user pressed mouse left button down on the drag source.  
            /// We use this on each mouse move to determine if there has been enough movement 
            /// to tart a drag operation.
            /// </summary>
            public Point InitialMousePosition { get; set; }

            /// <summary>
            /// StartDragDelay timer.
            /// </summary>
            public DispatcherTimer StartDragDelayTimer { get; set; }

            /// <summary>
            /// Object being dragged.
            /// </summary>
            public object ObjectBeingDragged { get; set; }
        }
        #endregion Private nested class DragSourceInfo
        #region Private nested class DragScrollInfo
        /// <summary>
        /// State for one auto-scrolling scroller. An all-default value stands for "no entry", and
        /// changes must be written back into the dictionary.
        /// </summary>
        struct DragScrollInfo
        {
            public DispatcherTimer Timer;
            /// <summary>
            /// Horizontal offset units per millisecond, between 0 and ScrollMaxSpeed.
            /// </summary>
            public double HorizontalSpeed;
            /// <summary>
            /// Vertical offset units per millisecond, between 0 and ScrollMaxSpeed.
            /// </summary>
            public double VerticalSpeed;
        }
        #endregion
    }
}
