/*
 * Extends the toolkit DataGrid with cell-level helpers for programmatic editing, a painted line
 * marking the frozen-column boundary, and an AfterCommit event. Template parts and the adorner
 * layer are found lazily and cached in fields. OnKeyDown and OnExecutedCommitEdit share flags so
 * that a commit made while a key is being processed raises AfterCommit only once, after the base
 * key handling ends. GetCell realizes virtualized rows by scrolling them into view, and
 * BeginEditCellInternal builds on it to select a cell and switch it into edit mode.
 */
namespace ServiceStudio.WPFExtensions
{
    using System;
    using System.Windows;
    using Microsoft.Windows.Controls;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BridaNia.RuntimeCommon;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Documents;
    using System.Reflection;
    using System.Windows.Automation.Peers;
    using DataGrid = Microsoft.Windows.Controls.DataGrid;
    using DataGridCell = Microsoft.Windows.Controls.DataGridCell;
    using DataGridRow = Microsoft.Windows.Controls.DataGridRow;
    using DataGridCellsPresenter = Microsoft.Windows.Controls.Primitives.DataGridCellsPresenter;

    public class ExtendedDataGrid : DataGrid
    {
        /// <summary>
        /// Cached template parts; each is looked up by its template name on first access, and a
        /// null result is retried on every later access.
        /// </summary>
        private ScrollViewer scrollViewer;
        private ScrollContentPresenter scrollContentPresenter;
        private ScrollBar horizontalScrollbar;
        private ScrollBar verticalScrollbar;
        private FrameworkElement headersPresenter;
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Handlers of AfterCommit; the event accessors write to this delegate directly.
        /// </summary>
        private System.Action onAfterCommit;
        /// <summary>
        /// Re-entrancy guard, set while a commit runs so that nested commit commands return at
        /// once.
        /// </summary>
        private bool isCommittingEdit;
        /// <summary>
        /// Set for the duration of OnKeyDown; keyDownArgs holds that call's arguments, and
        /// delayedAfterCommitEvent records a commit that happened inside it.
        /// </summary>
        private bool isInsideKeyDown;
        private System.Windows.Input.KeyEventArgs keyDownArgs;
        private bool delayedAfterCommitEvent;

        /// <summary>
        /// Adorner drawing the frozen-column boundary; null while FrozenColumnCount is 0 or before
        /// the adorner layer exists.
        /// </summary>
        private ColumnSeparator columnSeparator;

        private ScrollViewer ScrollViewer {
            get {
                if (this.scrollViewer == null) {
                    this.scrollViewer = (ScrollViewer)this.FindVisualChild("DG_ScrollViewer");
                }
                return this.scrollViewer;
            }
        }

        private ScrollContentPresenter ScrollContentPresenter {
            get {
                if (this.scrollContentPresenter == null) {
                    this.scrollContentPresenter = (ScrollContentPresenter)this.FindVisualChild("PART_ScrollContentPresenter");
                }
                return this.scrollContentPresenter;
            }
        }

        private ScrollBar HorizontalScrollbar {
            get {
                if (this.horizontalScrollbar == null) {
                    this.horizontalScrollbar = (ScrollBar)this.FindVisualChild("PART_HorizontalScrollBar");
                }
                return this.horizontalScrollbar;
            }
        }

        private ScrollBar VerticalScrollbar {
            get {
                if (this.verticalScrollbar == null) {
                    this.verticalScrollbar = (ScrollBar)this.FindVisualChild("PART_VerticalScrollBar");
                }
                return this.verticalScrollbar;
            }
        }

        private FrameworkElement HeadersPresenter {
            get {
                if (this.headersPresenter == null) {
                    this.headersPresenter = (FrameworkElement)this.FindVisualChild("PART_ColumnHeadersPresenter");
                }
                return this.headersPresenter;
            }
        }

        private AdornerLayer AdornerLayer {
            get {
                if (this.adornerLayer == null) {
                    // GetAdornerLayer returns null when no ancestor supplies an adorner layer; a
                    // null is not cached, so later calls look again.
                    this.adornerLayer = AdornerLayer.GetAdornerLayer(this);
                }
                return this.adornerLayer;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Horizontal scrolling moves the boundary between frozen and scrolling columns, so the
            // separator is redrawn on each scroll change.
            this.ScrollViewer.ScrollChanged += (sender, e) => {
                this.RefreshFrozenColumnSeparator();
            };
        }

        public event System.Action AfterCommit {
            add { this.onAfterCommit += value; }
            remove { this.onAfterCommit -= value; }
        }

        /// <summary>
        /// A commit made during OnKeyDown is deferred, so a key press whose base handling commits
        /// produces a single AfterCommit after all of that handling has finished.
        /// </summary>
        protected override void OnExecutedCommitEdit(System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (this.isCommittingEdit)
            {
                return;
            }

            // Reset in finally so that an exception from the base commit does not leave the guard
            // set.
            this.isCommittingEdit = true;

            try {    
                base.OnExecutedCommitEdit(e);

                // Raise event if commit edit wasn't triggered by an internal action
                if (this.isInsideKeyDown) {
                    this.delayedAfterCommitEvent = true;
                }
                else if (this.onAfterCommit != null) {
                    this.onAfterCommit();
                }
            }
            finally {
                this.isCommittingEdit = false;
            }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Both flags are expected to be clear on entry: nested key-down handling is not
            // anticipated, and no deferred event survives a previous call.
            this.delayedAfterCommitEvent.MustBeFalse();
            this.isInsideKeyDown.MustBeFalse();

            this.isInsideKeyDown = true;
            // Kept so that GetCellBeingEdited can tell whether a navigation key is being
            // processed.
            this.keyDownArgs = e;

            try {
                base.OnKeyDown(e);

                // Raised here only if OnExecutedCommitEdit deferred it during base.OnKeyDown; the
                // finally block clears the flag even when the base call throws, so a pending event
                // is dropped rather than carried to the next key.
                if (this.delayedAfterCommitEvent && this.onAfterCommit != null) {
                    this.onAfterCommit();
                }
            }
            finally {
                this.delayedAfterCommitEvent = false;
                this.isInsideKeyDown = false;
                this.keyDownArgs = null;   
            }
        }

        private bool IsValidCell(int row, int column)
        {
            // Bounds check made before any call that indexes Items or realizes containers;
            // negative indexes, including the -1 given by GetCellPosition, are rejected.
            return (row >= 0) && (row < this.Items.Count) && (column >= 0) && (column < this.Columns.Count);
        }

        private bool IsNavigationKey(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifiers)
        {
            // Tab, Up, Down and Return count as navigation keys whatever the modifiers.
            return (key == System.Windows.Input.Key.Tab) ||
                   (key == System.Windows.Input.Key.Up) ||
                   (key == System.Windows.Input.Key.Down) ||
                   (key == System.Windows.Input.Key.Return);
        }

        /// <summary>
        /// Callers must pass an in-range cell, because Items[row] is indexed directly when the row
        /// has no container.
        /// </summary>
        public Microsoft.Windows.Controls.DataGridCell GetCell(int row, int column)
        {
            // Warning: partial copy of ItemSelector.CurrentCell (IsDisplayed = false);

            // For better performance first update immediately.
            // If not visible, virtualized items only exist in root visual.
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted) {
                // Applies the scroll viewer and presenter templates so that the layout pass below
                // has a panel in which to generate row containers.
                this.ScrollViewer.ApplyTemplate();
                this.ScrollContentPresenter.ApplyTemplate();
            }
            this.UpdateLayout();

            // Get cell visual. (virtualized elements are not visible so we animate to it first)
            bool isAutoScrollCalled = true;
            DataGridRow rowContainer = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(row);
            // A null container means the row is virtualized away; ScrollIntoView realizes it, and
            // the second lookup must then succeed. isAutoScrollCalled is false exactly on this
            // path, and only then is the cell laid out below.
            if (rowContainer == null) {
                isAutoScrollCalled = false;
                this.ScrollIntoView(this.Items[row]);
                rowContainer = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(row).AndCheckNotNull();
                rowContainer.UpdateLayout();
            }
            DataGridCellsPresenter presenter = rowContainer.FindFirstVisualChild<DataGridCellsPresenter>();

            // Cells are the items of the row's cells presenter, so the column index maps directly
            // to a container index.
            DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            if (!isAutoScrollCalled) {
                cell.UpdateLayout();
            }

            return cell;            
        }

        public void GetCellPosition(Microsoft.Windows.Controls.DataGridCell cell, out int row, out int column)
        {
            // IndexFromContainer gives -1 when the row is not a container of this grid, and
            // IndexOf gives -1 for a column not in Columns.
            DataGridRow rowContainer = cell.FindVisualParent<DataGridRow>();
            row = this.ItemContainerGenerator.IndexFromContainer(rowContainer);
            column = this.Columns.IndexOf(cell.Column);
        }

        public void GetCellPosition(Microsoft.Windows.Controls.DataGridCellInfo cellInfo, out int row, out int column)
        {
            // ContainerFromItem yields null for an item whose row is not realized, which gives
            // (-1, -1); column is forced to -1 whenever row is -1, so callers can test either
            // value.
            DataGridRow rowContainer = (DataGridRow)this.ItemContainerGenerator.ContainerFromItem(cellInfo.Item);
            row = (rowContainer == null) ? -1 : this.ItemContainerGenerator.IndexFromContainer(rowContainer);
            column = (row == -1) ? -1 : this.Columns.IndexOf(cellInfo.Column);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Both properties change where the frozen boundary lies, so the separator is refreshed
            // before the base handler runs.
            if (e.Property == DataGrid.FrozenColumnCountProperty ||
                e.Property == DataGrid.NonFrozenColumnsViewportHorizontalOffsetProperty) {
                this.RefreshFrozenColumnSeparator();
            }

            base.OnPropertyChanged(e);
        }

        private void RefreshFrozenColumnSeparator()
        {
            // With no frozen columns the separator is removed and dropped. Otherwise an existing
            // one only needs a redraw, and a new one is created over the ScrollViewer once both it
            // and the adorner layer are available.
            if (this.FrozenColumnCount == 0) {
                if (this.columnSeparator != null) {
                    this.AdornerLayer.Remove(this.columnSeparator);
                    this.columnSeparator = null;
                }
            }
            else {
                if (this.columnSeparator != null) {
                    this.columnSeparator.InvalidateVisual();
                }
                else if (this.ScrollViewer != null && this.AdornerLayer != null) {
                    this.columnSeparator = new ColumnSeparator(this, this.ScrollViewer);
                    this.AdornerLayer.Add(this.columnSeparator);
                }
            }
        }

        /// <summary>
        /// Adorner over the ScrollViewer that draws one vertical line where the non-frozen columns
        /// begin.
        /// </summary>
        private sealed class ColumnSeparator : Adorner
        {
            /// <summary>
            /// One frozen pen shared by every instance, using the system inactive-caption brush at
            /// 1.5 units thick.
            /// </summary>
            private static readonly Pen PEN = new Pen(SystemColors.InactiveCaptionBrushKey.FindResource<Brush>(), 1.5).AndFreeze();

            private readonly ExtendedDataGrid dataGrid;

            public ColumnSeparator(ExtendedDataGrid dataGrid, UIElement adornedElement) : base(adornedElement)
            {
                this.dataGrid = dataGrid;
                // Not hit-testable, so mouse input passes through the line to the cells
                // underneath.
                this.IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                double left, height;
                // Nothing is drawn when GetPlacement reports that the line lies beyond the
                // vertical scrollbar.
                if (this.GetPlacement(out left, out height)) {
                    drawingContext.DrawLine(PEN, new Point(left, 0), new Point(left, height));
                }
            }

            private bool GetPlacement(out double left, out double height)
            {
                // The line's x is the offset at which the non-frozen columns start; its height
                // starts as the adorner's desired height and is then clipped.
                left = this.dataGrid.NonFrozenColumnsViewportHorizontalOffset;
                height = this.DesiredSize.Height;

                // If we scroll too much, scroll line may fall outside of DataGrid area
                DataGridRow lastRowContainer = (DataGridRow)this.dataGrid.ItemContainerGenerator.ContainerFromIndex(this.dataGrid.Items.Count - 1);
                if (lastRowContainer != null) {
                    // Clipped to one unit above the bottom of the last row. This is possible only
                    // when that row is realized; under virtualization the container is often null
                    // and the clip is skipped.
                    height = Math.Min(height, lastRowContainer.TransformToAncestor(this.dataGrid).Transform(new Point()).Y + lastRowContainer.ActualHeight - 1);
                }

                if (this.dataGrid.HorizontalScrollbar.IsVisible) {
                    // Also clipped at the top of a visible horizontal scrollbar.
                    height = Math.Min(height, this.dataGrid.HorizontalScrollbar.TransformToAncestor(this.dataGrid).Transform(new Point()).Y);
                }

                if (this.dataGrid.VerticalScrollbar.IsVisible) {
                    double scrollbarLeft = this.dataGrid.VerticalScrollbar.TransformToAncestor(this.dataGrid).Transform(new Point()).X;
                    // Example: with the scrollbar at x 300 and 17 wide, a left of 310 lies on it,
                    // so the line is shortened to the header height, while a left of 320 is past
                    // it and the line is not drawn.
                    if (scrollbarLeft <= left && left <= scrollbarLeft + this.dataGrid.VerticalScrollbar.ActualWidth) {
                        height = Math.Min(height, this.dataGrid.HeadersPresenter.ActualHeight);
                    }
                    else if (left > scrollbarLeft + this.dataGrid.VerticalScrollbar.ActualWidth) {
                        return false;
                    }
                }

                return true;
            }
        }

        private DataGridCell BeginEditCellInternal(int row, int column)
        {
            // Any pending edit is committed first, which may raise AfterCommit, even when the
            // target cell is out of range.
            this.CommitEdit();

            if (this.IsValidCell(row, column)) {
                DataGridCell cell = this.GetCell(row, column);

                // Select
                if (this.SelectionUnit != Microsoft.Windows.Controls.DataGridSelectionUnit.FullRow) {
                    cell.IsSelected = true;
                }
                else {
                    cell.FindVisualParent<DataGridRow>().IsSelected = true;
                }

                // Go into edit mode
                cell.IsEditing = true;
                // Laying out the cell after it enters edit mode builds its editing elements, so
                // callers can find the TextBox straight away.
                cell.UpdateLayout();

                return cell;
            }
            // Null signals an out-of-range cell.
            return null;
        }

        public void BeginEditCell(int row, int column)
        {
            this.BeginEditCellInternal(row, column);
        }

        private TextBox BeginEditTextBoxCell(int row, int column)
        {
            // Assumes a valid cell whose editing content holds a TextBox; public callers check
            // IsValidCell first, because BeginEditCellInternal returns null otherwise.
            DataGridCell cell = this.BeginEditCellInternal(row, column);
            TextBox tb = cell.FindFirstVisualChild<TextBox>().AndCheckNotNull();
            tb.SafeSetKeyboardFocus();

            return tb;
        }

        public void GetCellBeingEdited(out int row, out int column)
        {
            // Get current selection
            this.GetCellPosition(this.CurrentCell, out row, out column);

            // If doing cell navigation wait for key down end to check IsEditing state (UI virtualization and 
            // datagrid logic may have row container visual elements unexpectedly deleted between public calls)
            if (this.isInsideKeyDown && this.IsNavigationKey(this.keyDownArgs.Key, this.keyDownArgs.KeyboardDevice.Modifiers)) {
                return;
            }

            // Check if cell input is active
            if (row != -1 && column != -1) {
                DataGridCell cell = this.GetCell(row, column);
                if (!cell.IsEditing) {
                    row = -1;
                    column = -1;
                }
            }
        }

        public void SelectTextBox(int row, int column)
        {
            if (this.IsValidCell(row, column)) {
                // Both overloads do nothing for an out-of-range cell; this one selects all the
                // text, and the other selects selectionLength characters from selectionStart.
                this.BeginEditTextBoxCell(row, column).SelectAll();
            }
        }

        public void SelectTextBox(int row, int column, int selectionStart, int selectionLength)
        {
            if (this.IsValidCell(row, column)) {
                this.BeginEditTextBoxCell(row, column).Select(selectionStart, selectionLength);
            }
        }

        // This is a workaround for a DataGrid bug - It calls set _selectionAnchor AFTER having an InvalidOperationException due to a row deletion.
        // It also happens when we do Delete Row from context menu, but we need to fix it only on the exception case because it's the expected behavior for the other case.
        public void Dispose()
        {
            // Clears DataGrid's non-public _selectionAnchor field by reflection, looking the field
            // up by name on each call.
            FieldInfo _selectionAnchorField = typeof(DataGrid).GetField("_selectionAnchor", BindingFlags.NonPublic | BindingFlags.Instance);
            _selectionAnchorField.SetValue(this, null);
        }

        /// <summary>
        /// When true, OnCreateAutomationPeer returns null instead of the base peer.
        /// </summary>
        public bool DisableAutomationPeerAPI { get; set; }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return this.DisableAutomationPeerAPI ? null : base.OnCreateAutomationPeer();
        }

    }
}
