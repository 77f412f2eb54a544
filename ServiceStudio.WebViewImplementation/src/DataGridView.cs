/*
 * Exposes a React-backed data grid as a control whose events, settings and commands are all handed
 * straight to one DataGridViewModule created in the constructor. Subscribing to an event on the
 * control stores the handler on the module, whose Properties callback object raises it when the
 * matching method is called. Each setting reads and writes the module's property of the same name,
 * and the module's PropertiesValues later reads these under camelCase keys. Each command method
 * calls the module, which passes a camelCase method name to its ExecutionEngine. The control keeps
 * no grid state of its own apart from the cached View adapter.
 */
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    [SuppressMessage("Microsoft.Design", "CA1063", Justification = "False positive from ExtendedReactView.")]
    public class DataGridView : Framework.ExtendedReactView, View.IDataGridViewModule
    {
        /// <summary>
        /// Cache behind View: null until View is first read, then the same adapter is returned on
        /// every later read.
        /// </summary>
        [SuppressMessage("Design", "CA1065", Justification = "Required before refactoring to proper View->Module->Service decoupling.")]
        private View.IDataGridView view;
        /// <summary>
        /// Wraps the control itself, not the module; the module keeps its own separate cache, so
        /// View here and MainModule.View are two different adapter instances.
        /// </summary>
        public View.IDataGridView View => view ?? (view = new DataGridViewAdapter(this));

        /// <summary>
        /// Each control creates its own module and passes it to the base class; every forwarding
        /// member below reaches that module through MainModule.
        /// </summary>
        public DataGridView()
            : base(new DataGridViewModule())
        { }

        /// <summary>
        /// Casts the base class's main module back to the concrete type. The cast succeeds when the
        /// base returns the module passed in the constructor and throws InvalidCastException
        /// otherwise.
        /// </summary>
        protected DataGridViewModule MainModule => (DataGridViewModule)base.MainModule;

        /// <summary>
        /// The accessors store or remove the handler on the module's event, not on this control.
        /// Removing works only with the same delegate instance that was added, as with any event.
        /// </summary>
        public event DataGridViewGetHeaderConfigurationEventHandler GetHeaderConfiguration
        {
            add { MainModule.GetHeaderConfiguration += value; }
            remove { MainModule.GetHeaderConfiguration -= value; }
        }

        /// <summary>
        /// A handler returning null, or no handler at all, gives the caller of the module's
        /// GetColumns callback a null column array.
        /// </summary>
        public event DataGridViewGetColumnsEventHandler GetColumns
        {
            add { MainModule.GetColumns += value; }
            remove { MainModule.GetColumns -= value; }
        }

        /// <summary>
        /// With several handlers attached, all of them run but only the last one's array is
        /// returned, since a multicast delegate yields its final result.
        /// </summary>
        public event DataGridViewGetRowsEventHandler GetRows
        {
            add { MainModule.GetRows += value; }
            remove { MainModule.GetRows -= value; }
        }

        public event DataGridViewGetPartialRowsUpdateEventHandler GetPartialRowsUpdate
        {
            add { MainModule.GetPartialRowsUpdate += value; }
            remove { MainModule.GetPartialRowsUpdate -= value; }
        }

        public event DataGridViewGetFilteredRowKeysEventHandler GetFilteredRowKeys
        {
            add { MainModule.GetFilteredRowKeys += value; }
            remove { MainModule.GetFilteredRowKeys -= value; }
        }

        public event DataGridViewGetSortEventHandler GetSort
        {
            add { MainModule.GetSort += value; }
            remove { MainModule.GetSort -= value; }
        }

        public event DataGridViewGetFooterEventHandler GetFooter
        {
            add { MainModule.GetFooter += value; }
            remove { MainModule.GetFooter -= value; }
        }

        public event DataGridViewGetNoticeEventHandler GetNotice
        {
            add { MainModule.GetNotice += value; }
            remove { MainModule.GetNotice -= value; }
        }

        /// <summary>
        /// Handlers receive the column key reported by the caller, and nothing is returned.
        /// </summary>
        public event DataGridViewSortChangedEventHandler SortChanged
        {
            add { MainModule.SortChanged += value; }
            remove { MainModule.SortChanged -= value; }
        }

        public event DataGridViewCellRightClickedEventHandler CellRightClicked
        {
            add { MainModule.CellRightClicked += value; }
            remove { MainModule.CellRightClicked -= value; }
        }

        /// <summary>
        /// Handlers receive a single key, which the module passes on unchanged under the parameter
        /// name columnKey.
        /// </summary>
        public event DataGridViewRowDoubleClickedEventHandler RowDoubleClicked
        {
            add { MainModule.RowDoubleClicked += value; }
            remove { MainModule.RowDoubleClicked -= value; }
        }

        public event DataGridViewCellDoubleClickedEventHandler CellDoubleClicked
        {
            add { MainModule.CellDoubleClicked += value; }
            remove { MainModule.CellDoubleClicked -= value; }
        }

        public event DataGridViewCellIconClickedEventHandler CellIconClicked
        {
            add { MainModule.CellIconClicked += value; }
            remove { MainModule.CellIconClicked -= value; }
        }

        public event DataGridViewFooterButtonClickedEventHandler FooterButtonClicked
        {
            add { MainModule.FooterButtonClicked += value; }
            remove { MainModule.FooterButtonClicked -= value; }
        }

        public event DataGridViewFooterButtonSelectedOptionChangedEventHandler FooterButtonSelectedOptionChanged
        {
            add { MainModule.FooterButtonSelectedOptionChanged += value; }
            remove { MainModule.FooterButtonSelectedOptionChanged -= value; }
        }

        public event DataGridViewFooterClickableTextClickedEventHandler FooterClickableTextClicked
        {
            add { MainModule.FooterClickableTextClicked += value; }
            remove { MainModule.FooterClickableTextClicked -= value; }
        }

        /// <summary>
        /// With no handler attached, the module's viewReady callback does nothing.
        /// </summary>
        public event DataGridViewViewReadyEventHandler ViewReady
        {
            add { MainModule.ViewReady += value; }
            remove { MainModule.ViewReady -= value; }
        }

        public event DataGridViewRowExpandedEventHandler RowExpanded
        {
            add { MainModule.RowExpanded += value; }
            remove { MainModule.RowExpanded -= value; }
        }

        public event DataGridViewRowCollapsedEventHandler RowCollapsed
        {
            add { MainModule.RowCollapsed += value; }
            remove { MainModule.RowCollapsed -= value; }
        }

        public event DataGridViewFooterInputValueChangedEventHandler FooterInputValueChanged
        {
            add { MainModule.FooterInputValueChanged += value; }
            remove { MainModule.FooterInputValueChanged -= value; }
        }

        public event DataGridViewCellEditionStartedEventHandler CellEditionStarted
        {
            add { MainModule.CellEditionStarted += value; }
            remove { MainModule.CellEditionStarted -= value; }
        }

        public event DataGridViewCellValueChangedEventHandler CellValueChanged
        {
            add { MainModule.CellValueChanged += value; }
            remove { MainModule.CellValueChanged -= value; }
        }

        public event DataGridViewCellEditionEndedEventHandler CellEditionEnded
        {
            add { MainModule.CellEditionEnded += value; }
            remove { MainModule.CellEditionEnded -= value; }
        }

        /// <summary>
        /// Unlike the other Get events, this one takes an argument: handlers get a CellIdentifier
        /// and return an array of PredefinedValue for that cell, or null.
        /// </summary>
        public event DataGridViewGetCellEditionPredefinedValuesEventHandler GetCellEditionPredefinedValues
        {
            add { MainModule.GetCellEditionPredefinedValues += value; }
            remove { MainModule.GetCellEditionPredefinedValues -= value; }
        }

        public event DataGridViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked
        {
            add { MainModule.GiveUsFeedbackClicked += value; }
            remove { MainModule.GiveUsFeedbackClicked -= value; }
        }

        /// <summary>
        /// Each setting forwards get and set to the module's auto-property of the same name, so the
        /// control and the module always agree. The module exports them under camelCase keys such
        /// as isColumnsSortEnabled. Until set, booleans read false and strings read null.
        /// </summary>
        public bool IsColumnsSortEnabled
        {
            get { return MainModule.IsColumnsSortEnabled; }
            set { MainModule.IsColumnsSortEnabled = value; }
        }

        public bool IsColumnsResizeEnabled
        {
            get { return MainModule.IsColumnsResizeEnabled; }
            set { MainModule.IsColumnsResizeEnabled = value; }
        }

        public View.DataGridSelectionType SelectionType
        {
            get { return MainModule.SelectionType; }
            set { MainModule.SelectionType = value; }
        }

        public View.DataGridRowsType RowsType
        {
            get { return MainModule.RowsType; }
            set { MainModule.RowsType = value; }
        }

        public View.DataGridDisplayMode DisplayMode
        {
            get { return MainModule.DisplayMode; }
            set { MainModule.DisplayMode = value; }
        }

        public bool ShowGridHeader
        {
            get { return MainModule.ShowGridHeader; }
            set { MainModule.ShowGridHeader = value; }
        }

        public bool EnterKeyToMoveToSiblingNode
        {
            get { return MainModule.EnterKeyToMoveToSiblingNode; }
            set { MainModule.EnterKeyToMoveToSiblingNode = value; }
        }

        /// <summary>
        /// May stay null, in which case the module exports the pair noDataMessage with a null
        /// value.
        /// </summary>
        public string NoDataMessage
        {
            get { return MainModule.NoDataMessage; }
            set { MainModule.NoDataMessage = value; }
        }
        public string NoColumnsMessage
        {
            get { return MainModule.NoColumnsMessage; }
            set { MainModule.NoColumnsMessage = value; }
        }

        public bool ShouldScrollToLastRow
        {
            get { return MainModule.ShouldScrollToLastRow; }
            set { MainModule.ShouldScrollToLastRow = value; }
        }

        public bool UseVirtualization
        {
            get { return MainModule.UseVirtualization; }
            set { MainModule.UseVirtualization = value; }
        }

        public bool UseCustomFiltering
        {
            get { return MainModule.UseCustomFiltering; }
            set { MainModule.UseCustomFiltering = value; }
        }

        public View.DataGridTelemetry Telemetry
        {
            get { return MainModule.Telemetry; }
            set { MainModule.Telemetry = value; }
        }

        public bool IsTableLayoutFixed
        {
            get { return MainModule.IsTableLayoutFixed; }
            set { MainModule.IsTableLayoutFixed = value; }
        }

        public View.DataGridDesignMode DesignMode
        {
            get { return MainModule.DesignMode; }
            set { MainModule.DesignMode = value; }
        }

        public bool ShowGridHeaderTooltip
        {
            get { return MainModule.ShowGridHeaderTooltip; }
            set { MainModule.ShowGridHeaderTooltip = value; }
        }

        public bool RenderCellRightBorder
        {
            get { return MainModule.RenderCellRightBorder; }
            set { MainModule.RenderCellRightBorder = value; }
        }

        #region Methods

        /// <summary>
        /// Commands carry no data. Each one calls the module, which passes only a camelCase method
        /// name such as refreshColumns to ExecutionEngine. The columns themselves are whatever the
        /// GetColumns handlers return when the callback is invoked.
        /// </summary>
        public void RefreshColumns()
        {
            MainModule.RefreshColumns();
        }

        public void RefreshRows()
        {
            MainModule.RefreshRows();
        }

        /// <summary>
        /// Separate from RefreshRows: the module sends updateRows rather than refreshRows.
        /// </summary>
        public void UpdateRows()
        {
            MainModule.UpdateRows();
        }

        public void FilterRows()
        {
            MainModule.FilterRows();
        }

        public void RefreshSort()
        {
            MainModule.RefreshSort();
        }

        public void RefreshSelection()
        {
            MainModule.RefreshSelection();
        }

        public void RefreshScrollPosition()
        {
            MainModule.RefreshScrollPosition();
        }

        public void RefreshFooter()
        {
            MainModule.RefreshFooter();
        }

        public void RefreshNotice()
        {
            MainModule.RefreshNotice();
        }

        public void ViewActivated()
        {
            MainModule.ViewActivated();
        }

        public void FitToAvailableWidth()
        {
            MainModule.FitToAvailableWidth();
        }

        #endregion
    }
}
