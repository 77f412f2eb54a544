/*
 * Declares the contract for a grid component: a View accessor, a large set of events, settable
 * display and behaviour flags, and parameterless commands. The events fall into two kinds.
 * Query-style events start with Get, such as GetColumns, GetRows, GetSort and GetFooter.
 * Notification-style events report clicks, row expansion, sort changes and cell edits. No Refresh
 * or update command takes arguments, so whatever it shows cannot come from its parameters. Other
 * modules in this document reuse the contract as a submodule, including the debugger pane and the
 * entity editor.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// Every implementation must supply View plus each event, property and command below. The
    /// debugger pane alone declares seven properties of this type, so any member added here has to
    /// be implemented by every grid behind those properties.
    /// </summary>
    public interface IDataGridViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDataGridView View { get; }
        event DataGridViewGetHeaderConfigurationEventHandler GetHeaderConfiguration;
        event DataGridViewGetColumnsEventHandler GetColumns;
        /// <summary>
        /// Rows have three query events, GetRows, GetPartialRowsUpdate and GetFilteredRowKeys. They
        /// sit beside three distinct commands, RefreshRows, UpdateRows and FilterRows, so a change
        /// to one of these events usually means checking the related command too.
        /// </summary>
        event DataGridViewGetRowsEventHandler GetRows;
        event DataGridViewGetPartialRowsUpdateEventHandler GetPartialRowsUpdate;
        event DataGridViewGetFilteredRowKeysEventHandler GetFilteredRowKeys;
        event DataGridViewGetSortEventHandler GetSort;
        event DataGridViewGetFooterEventHandler GetFooter;
        event DataGridViewGetNoticeEventHandler GetNotice;
        /// <summary>
        /// SortChanged is the notification counterpart of the GetSort query and the RefreshSort
        /// command. IsColumnsSortEnabled is the flag declared for column sorting.
        /// </summary>
        event DataGridViewSortChangedEventHandler SortChanged;
        event DataGridViewCellRightClickedEventHandler CellRightClicked;
        event DataGridViewRowDoubleClickedEventHandler RowDoubleClicked;
        event DataGridViewCellDoubleClickedEventHandler CellDoubleClicked;
        event DataGridViewCellIconClickedEventHandler CellIconClicked;
        event DataGridViewFooterButtonClickedEventHandler FooterButtonClicked;
        event DataGridViewFooterButtonSelectedOptionChangedEventHandler FooterButtonSelectedOptionChanged;
        event DataGridViewFooterClickableTextClickedEventHandler FooterClickableTextClicked;
        event DataGridViewViewReadyEventHandler ViewReady;
        event DataGridViewRowExpandedEventHandler RowExpanded;
        event DataGridViewRowCollapsedEventHandler RowCollapsed;
        event DataGridViewFooterInputValueChangedEventHandler FooterInputValueChanged;
        /// <summary>
        /// Cell editing is split into three separate events for start, value change and end, plus a
        /// query for predefined values. A subscriber must not rely on one being raised together
        /// with another unless the implementation does so.
        /// </summary>
        event DataGridViewCellEditionStartedEventHandler CellEditionStarted;
        event DataGridViewCellValueChangedEventHandler CellValueChanged;
        event DataGridViewCellEditionEndedEventHandler CellEditionEnded;
        event DataGridViewGetCellEditionPredefinedValuesEventHandler GetCellEditionPredefinedValues;

        event DataGridViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked;

        bool IsColumnsSortEnabled { get; set; }
        bool IsColumnsResizeEnabled { get; set; }
        DataGridSelectionType SelectionType { get; set; }
        DataGridRowsType RowsType { get; set; }
        DataGridDisplayMode DisplayMode { get; set; }
        bool ShowGridHeader { get; set; }
        bool EnterKeyToMoveToSiblingNode { get; set; }
        bool ShowGridHeaderTooltip { get; set; }
        /// <summary>
        /// Both messages are plain strings, and nothing in the contract restricts them to non-null
        /// or non-empty values.
        /// </summary>
        string NoDataMessage { get; set; }
        string NoColumnsMessage { get; set; }
        bool ShouldScrollToLastRow { get; set; }
        bool UseVirtualization { get; set; }
        bool UseCustomFiltering { get; set; }
        DataGridTelemetry Telemetry { get; set; }
        bool IsTableLayoutFixed { get; set; }
        DataGridDesignMode DesignMode { get; set; }
        bool RenderCellRightBorder { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshColumns();
        /// <summary>
        /// These commands take no arguments, so a caller cannot pass data through them.
        /// </summary>
        void RefreshRows();
        void UpdateRows();
        void FilterRows();
        void RefreshSort();
        void RefreshSelection();
        void RefreshScrollPosition();
        void RefreshFooter();
        void RefreshNotice();
        void ViewActivated();
        void FitToAvailableWidth();
    }
}
