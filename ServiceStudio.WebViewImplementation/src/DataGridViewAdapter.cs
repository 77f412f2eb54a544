/*
 * Exposes a data grid view module through the IDataGridView contract, so callers can drive the
 * grid without holding the module itself. Every event, property and method reads the base class's
 * Component, casts it to IDataGridViewModule with `as`, and passes the call straight through. The
 * adapter keeps no state of its own, so handler lists, settings and refresh requests all live on
 * the module. It builds on ViewAdapter<IDataGridViewModuleReact> from the framework namespace,
 * which supplies Component and ViewName.
 */
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Pure pass-through: no member here adds validation, caching or ordering. Component must
    /// implement IDataGridViewModule. Otherwise `as` yields null and the first member used throws
    /// NullReferenceException. Because Component is read on every access, each call reaches
    /// whichever module Component returns at that moment.
    /// </summary>
    internal class DataGridViewAdapter :
        ViewAdapter<IDataGridViewModuleReact>,
        IDataGridView
    {
        // Constructors
        public DataGridViewAdapter(DataGridView view)
            : base(view as ExtendedReactView)
        {

        }

        /// <summary>
        /// Wraps an existing module object, with an optional view name that defaults to null. Both
        /// values go unchanged to the base constructor. The other constructor takes a DataGridView
        /// instead and passes it on cast with `as`, so a view that is not an ExtendedReactView
        /// reaches the base as null.
        /// </summary>
        public DataGridViewAdapter(IDataGridViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {

        }

        /// <summary>
        /// Returns the adapter itself typed as IDataGridView. A caller holding the adapter
        /// therefore gets the forwarding members rather than the underlying module.
        /// </summary>
        public IDataGridView View => this;

        // IDataGridViewModule events

        public event DataGridViewGetHeaderConfigurationEventHandler GetHeaderConfiguration
        {
            // Every event in this class follows this pattern. A handler added here goes straight
            // onto the module's event, and the adapter keeps no list of its own. Handlers added
            // through the adapter and handlers added directly on the module share one invocation
            // list, so the module raises both, in the order they were added.
            add { (Component as IDataGridViewModule).GetHeaderConfiguration += value; }
            // Removal follows the normal delegate rule: it takes off a handler equal to the given
            // delegate from the module's current event. If Component returned a different module
            // when the handler was added, this removes nothing from that earlier module.
            remove { (Component as IDataGridViewModule).GetHeaderConfiguration -= value; }
        }

        public event DataGridViewGetColumnsEventHandler GetColumns
        {
            add { (Component as IDataGridViewModule).GetColumns += value; }
            remove { (Component as IDataGridViewModule).GetColumns -= value; }
        }

        public event DataGridViewGetRowsEventHandler GetRows
        {
            add { (Component as IDataGridViewModule).GetRows += value; }
            remove { (Component as IDataGridViewModule).GetRows -= value; }
        }

        public event DataGridViewGetPartialRowsUpdateEventHandler GetPartialRowsUpdate
        {
            add { (Component as IDataGridViewModule).GetPartialRowsUpdate += value; }
            remove { (Component as IDataGridViewModule).GetPartialRowsUpdate -= value; }
        }

        public event DataGridViewGetFilteredRowKeysEventHandler GetFilteredRowKeys
        {
            add { (Component as IDataGridViewModule).GetFilteredRowKeys += value; }
            remove { (Component as IDataGridViewModule).GetFilteredRowKeys -= value; }
        }

        public event DataGridViewGetSortEventHandler GetSort
        {
            add { (Component as IDataGridViewModule).GetSort += value; }
            remove { (Component as IDataGridViewModule).GetSort -= value; }
        }

        public event DataGridViewGetFooterEventHandler GetFooter
        {
            add { (Component as IDataGridViewModule).GetFooter += value; }
            remove { (Component as IDataGridViewModule).GetFooter -= value; }
        }

        public event DataGridViewGetNoticeEventHandler GetNotice
        {
            add { (Component as IDataGridViewModule).GetNotice += value; }
            remove { (Component as IDataGridViewModule).GetNotice -= value; }
        }

        public event DataGridViewSortChangedEventHandler SortChanged
        {
            add { (Component as IDataGridViewModule).SortChanged += value; }
            remove { (Component as IDataGridViewModule).SortChanged -= value; }
        }

        public event DataGridViewCellRightClickedEventHandler CellRightClicked
        {
            add { (Component as IDataGridViewModule).CellRightClicked += value; }
            remove { (Component as IDataGridViewModule).CellRightClicked -= value; }
        }

        public event DataGridViewRowDoubleClickedEventHandler RowDoubleClicked
        {
            add { (Component as IDataGridViewModule).RowDoubleClicked += value; }
            remove { (Component as IDataGridViewModule).RowDoubleClicked -= value; }
        }

        public event DataGridViewCellDoubleClickedEventHandler CellDoubleClicked
        {
            add { (Component as IDataGridViewModule).CellDoubleClicked += value; }
            remove { (Component as IDataGridViewModule).CellDoubleClicked -= value; }
        }

        public event DataGridViewCellIconClickedEventHandler CellIconClicked
        {
            add { (Component as IDataGridViewModule).CellIconClicked += value; }
            remove { (Component as IDataGridViewModule).CellIconClicked -= value; }
        }

        public event DataGridViewFooterButtonClickedEventHandler FooterButtonClicked
        {
            add { (Component as IDataGridViewModule).FooterButtonClicked += value; }
            remove { (Component as IDataGridViewModule).FooterButtonClicked -= value; }
        }

        public event DataGridViewFooterButtonSelectedOptionChangedEventHandler FooterButtonSelectedOptionChanged
        {
            add { (Component as IDataGridViewModule).FooterButtonSelectedOptionChanged += value; }
            remove { (Component as IDataGridViewModule).FooterButtonSelectedOptionChanged -= value; }
        }

        public event DataGridViewFooterClickableTextClickedEventHandler FooterClickableTextClicked
        {
            add { (Component as IDataGridViewModule).FooterClickableTextClicked += value; }
            remove { (Component as IDataGridViewModule).FooterClickableTextClicked -= value; }
        }

        public event DataGridViewViewReadyEventHandler ViewReady
        {
            add { (Component as IDataGridViewModule).ViewReady += value; }
            remove { (Component as IDataGridViewModule).ViewReady -= value; }
        }

        public event DataGridViewRowExpandedEventHandler RowExpanded
        {
            add { (Component as IDataGridViewModule).RowExpanded += value; }
            remove { (Component as IDataGridViewModule).RowExpanded -= value; }
        }

        public event DataGridViewRowCollapsedEventHandler RowCollapsed
        {
            add { (Component as IDataGridViewModule).RowCollapsed += value; }
            remove { (Component as IDataGridViewModule).RowCollapsed -= value; }
        }

        public event DataGridViewFooterInputValueChangedEventHandler FooterInputValueChanged
        {
            add { (Component as IDataGridViewModule).FooterInputValueChanged += value; }
            remove { (Component as IDataGridViewModule).FooterInputValueChanged -= value; }
        }

        public event DataGridViewCellEditionStartedEventHandler CellEditionStarted
        {
            add { (Component as IDataGridViewModule).CellEditionStarted += value; }
            remove { (Component as IDataGridViewModule).CellEditionStarted -= value; }
        }

        public event DataGridViewCellValueChangedEventHandler CellValueChanged
        {
            add { (Component as IDataGridViewModule).CellValueChanged += value; }
            remove { (Component as IDataGridViewModule).CellValueChanged -= value; }
        }

        public event DataGridViewCellEditionEndedEventHandler CellEditionEnded
        {
            add { (Component as IDataGridViewModule).CellEditionEnded += value; }
            remove { (Component as IDataGridViewModule).CellEditionEnded -= value; }
        }

        public event DataGridViewGetCellEditionPredefinedValuesEventHandler GetCellEditionPredefinedValues
        {
            add { (Component as IDataGridViewModule).GetCellEditionPredefinedValues += value; }
            remove { (Component as IDataGridViewModule).GetCellEditionPredefinedValues -= value; }
        }

        public event DataGridViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked
        {
            add { (Component as IDataGridViewModule).GiveUsFeedbackClicked += value; }
            remove { (Component as IDataGridViewModule).GiveUsFeedbackClicked -= value; }
        }


        // IDataGridView properties and methods

        public bool IsColumnsSortEnabled
        {
            // Every property works this way: each get asks the module afresh, with no value kept
            // in the adapter. A value read after a set is whatever the module then reports, which
            // need not be the value just written.
            get { return (Component as IDataGridViewModule).IsColumnsSortEnabled; }
            // Setters write straight to the module without comparing old and new values. Setting
            // the same value twice reaches the module twice.
            set { (Component as IDataGridViewModule).IsColumnsSortEnabled = value; }
        }

        public bool IsColumnsResizeEnabled
        {
            get { return (Component as IDataGridViewModule).IsColumnsResizeEnabled; }
            set { (Component as IDataGridViewModule).IsColumnsResizeEnabled = value; }
        }

        public DataGridSelectionType SelectionType
        {
            // Enum values pass through unchecked. An undefined numeric value of
            // DataGridSelectionType reaches the module as it is, and the same holds for RowsType,
            // DisplayMode and DesignMode.
            get { return (Component as IDataGridViewModule).SelectionType; }
            set { (Component as IDataGridViewModule).SelectionType = value; }
        }

        public DataGridRowsType RowsType
        {
            get { return (Component as IDataGridViewModule).RowsType; }
            set { (Component as IDataGridViewModule).RowsType = value; }
        }

        public DataGridDisplayMode DisplayMode
        {
            get { return (Component as IDataGridViewModule).DisplayMode; }
            set { (Component as IDataGridViewModule).DisplayMode = value; }
        }

        public bool ShowGridHeader
        {
            get { return (Component as IDataGridViewModule).ShowGridHeader; }
            set { (Component as IDataGridViewModule).ShowGridHeader = value; }
        }

        public bool EnterKeyToMoveToSiblingNode
        {
            get { return (Component as IDataGridViewModule).EnterKeyToMoveToSiblingNode; }
            set { (Component as IDataGridViewModule).EnterKeyToMoveToSiblingNode = value; }
        }

        public string NoDataMessage
        {
            // Strings, null and empty included, go to the module as given. Any handling of a
            // missing message is left to the module; the same holds for NoColumnsMessage.
            get { return (Component as IDataGridViewModule).NoDataMessage; }
            set { (Component as IDataGridViewModule).NoDataMessage = value; }
        }

        public string NoColumnsMessage
        {
            get { return (Component as IDataGridViewModule).NoColumnsMessage; }
            set { (Component as IDataGridViewModule).NoColumnsMessage = value; }
        }

        public bool ShouldScrollToLastRow
        {
            get { return (Component as IDataGridViewModule).ShouldScrollToLastRow; }
            set { (Component as IDataGridViewModule).ShouldScrollToLastRow = value; }
        }

        public bool UseVirtualization
        {
            get { return (Component as IDataGridViewModule).UseVirtualization; }
            set { (Component as IDataGridViewModule).UseVirtualization = value; }
        }

        public bool UseCustomFiltering
        {
            get { return (Component as IDataGridViewModule).UseCustomFiltering; }
            set { (Component as IDataGridViewModule).UseCustomFiltering = value; }
        }

        public DataGridTelemetry Telemetry
        {
            // The adapter passes the Telemetry reference on and neither inspects nor replaces it.
            get { return (Component as IDataGridViewModule).Telemetry; }
            set { (Component as IDataGridViewModule).Telemetry = value; }
        }

        public bool IsTableLayoutFixed
        {
            get { return (Component as IDataGridViewModule).IsTableLayoutFixed; }
            set { (Component as IDataGridViewModule).IsTableLayoutFixed = value; }
        }

        public DataGridDesignMode DesignMode
        {
            get { return (Component as IDataGridViewModule).DesignMode; }
            set { (Component as IDataGridViewModule).DesignMode = value; }
        }

        public bool ShowGridHeaderTooltip
        {
            get { return (Component as IDataGridViewModule).ShowGridHeaderTooltip; }
            set { (Component as IDataGridViewModule).ShowGridHeaderTooltip = value; }
        }

        public bool RenderCellRightBorder
        {
            get { return (Component as IDataGridViewModule).RenderCellRightBorder; }
            set { (Component as IDataGridViewModule).RenderCellRightBorder = value; }
        }

        /// <summary>
        /// Each refresh and update method in this class is a single forwarding call that returns
        /// nothing and reports nothing back. The adapter imposes no order among them. When several
        /// are called in sequence, any batching or ordering happens inside the module.
        /// </summary>
        public void RefreshColumns()
        {
            (Component as IDataGridViewModule).RefreshColumns();
        }

        public void RefreshRows()
        {
            (Component as IDataGridViewModule).RefreshRows();
        }

        public void UpdateRows()
        {
            (Component as IDataGridViewModule).UpdateRows();
        }

        public void FilterRows()
        {
            (Component as IDataGridViewModule).FilterRows();
        }

        public void RefreshSort()
        {
            (Component as IDataGridViewModule).RefreshSort();
        }

        public void RefreshSelection()
        {
            (Component as IDataGridViewModule).RefreshSelection();
        }

        public void RefreshScrollPosition()
        {
            (Component as IDataGridViewModule).RefreshScrollPosition();
        }

        public void RefreshFooter()
        {
            (Component as IDataGridViewModule).RefreshFooter();
        }

        public void RefreshNotice()
        {
            (Component as IDataGridViewModule).RefreshNotice();
        }

        /// <summary>
        /// Forwards activation to the module like the refresh methods above. The adapter tracks no
        /// activation state, so repeated calls all reach the module.
        /// </summary>
        public void ViewActivated()
        {
            (Component as IDataGridViewModule).ViewActivated();
        }

        public void FitToAvailableWidth()
        {
            (Component as IDataGridViewModule).FitToAvailableWidth();
        }

        /// <summary>
        /// Satisfies IWebView.ViewName by returning the base class's ViewName, which the second
        /// constructor can set and which defaults to null there. Being an explicit implementation,
        /// it is reachable only through an IWebView reference.
        /// </summary>
        string IWebView.ViewName => ViewName;

    }
}
