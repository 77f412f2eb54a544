/*
 * Hosts the data grid's script module and bridges it to .NET handlers. In the outgoing direction,
 * the setters store plain values that PropertiesValues reads into camelCase key/value pairs, and
 * each command method asks ExecutionEngine to run a method named by a camelCase literal. In the
 * incoming direction, CreateNativeObject returns a Properties object whose methods raise this
 * class's events. For the Get callbacks, these methods return a handler's result, or null or a
 * default value when no handler is attached. The Events array, the event declarations, IProperties
 * and Properties list the same 25 callbacks in the same order, so adding one means updating each
 * of them and the forwarding event on DataGridView.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDataGridViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDataGridViewModule
    {
    }

    public class DataGridViewModule : ViewModuleContainer, IDataGridViewModuleReact
    {
        #region View

        /// <summary>
        /// Cache filled by the first GetViewAdapter call; it is independent of DataGridView's own
        /// view cache.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1065", Justification = "Required before refactoring to proper View->Module->Service decoupling.")]
        private View.IDataGridView view;
        /// <summary>
        /// Virtual, so subclasses may override it; the base version calls GetViewAdapter with an
        /// empty view name.
        /// </summary>
        public virtual View.IDataGridView View => GetViewAdapter("");

        /// <summary>
        /// Creates the adapter on the first call and returns that same instance afterwards, so only
        /// the first viewName counts. For example, GetViewAdapter("a") followed by
        /// GetViewAdapter("b") returns the adapter built with "a". Reading View first therefore
        /// fixes the name to the empty string.
        /// </summary>
        internal View.IDataGridView GetViewAdapter(string viewName)
        {
            return view ?? (view = new DataGridViewAdapter((IDataGridViewModuleReact)this, viewName));
        }

        #endregion

        #region Events

        /// <summary>
        /// These are field-like events, so only code inside this class, here the nested Properties
        /// class, can raise them. DataGridView's events add and remove handlers on them.
        /// </summary>
        public event DataGridViewGetHeaderConfigurationEventHandler GetHeaderConfiguration;

        public event DataGridViewGetColumnsEventHandler GetColumns;

        public event DataGridViewGetRowsEventHandler GetRows;

        public event DataGridViewGetPartialRowsUpdateEventHandler GetPartialRowsUpdate;

        public event DataGridViewGetFilteredRowKeysEventHandler GetFilteredRowKeys;

        public event DataGridViewGetSortEventHandler GetSort;

        public event DataGridViewGetFooterEventHandler GetFooter;

        public event DataGridViewGetNoticeEventHandler GetNotice;

        public event DataGridViewSortChangedEventHandler SortChanged;

        public event DataGridViewCellRightClickedEventHandler CellRightClicked;

        public event DataGridViewRowDoubleClickedEventHandler RowDoubleClicked;

        public event DataGridViewCellDoubleClickedEventHandler CellDoubleClicked;

        public event DataGridViewCellIconClickedEventHandler CellIconClicked;

        public event DataGridViewFooterButtonClickedEventHandler FooterButtonClicked;

        public event DataGridViewFooterButtonSelectedOptionChangedEventHandler FooterButtonSelectedOptionChanged;

        public event DataGridViewFooterClickableTextClickedEventHandler FooterClickableTextClicked;

        public event DataGridViewViewReadyEventHandler ViewReady;

        public event DataGridViewRowExpandedEventHandler RowExpanded;

        public event DataGridViewRowCollapsedEventHandler RowCollapsed;

        public event DataGridViewFooterInputValueChangedEventHandler FooterInputValueChanged;

        public event DataGridViewCellEditionStartedEventHandler CellEditionStarted;

        public event DataGridViewCellValueChangedEventHandler CellValueChanged;

        public event DataGridViewCellEditionEndedEventHandler CellEditionEnded;

        public event DataGridViewGetCellEditionPredefinedValuesEventHandler GetCellEditionPredefinedValues;

        public event DataGridViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked;

        #endregion

        #region Properties

        /// <summary>
        /// Plain auto-properties with no change notification; PropertiesValues reads their current
        /// values each time it is evaluated.
        /// </summary>
        public bool UseCustomFiltering { get; set; }

        public bool ShouldScrollToLastRow { get; set; }

        public string NoColumnsMessage { get; set; }

        public string NoDataMessage { get; set; }

        public bool EnterKeyToMoveToSiblingNode { get; set; }

        public bool ShowGridHeader { get; set; }

        public DataGridDisplayMode DisplayMode { get; set; }

        public DataGridRowsType RowsType { get; set; }

        public DataGridSelectionType SelectionType { get; set; }

        public bool IsColumnsResizeEnabled { get; set; }

        public bool IsColumnsSortEnabled { get; set; }

        public DataGridTelemetry Telemetry { get; set; }

        public bool UseVirtualization { get; set; }

        public bool IsTableLayoutFixed { get; set; }

        public DataGridDesignMode DesignMode { get; set; }

        public bool ShowGridHeaderTooltip { get; set; }

        public bool RenderCellRightBorder { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Passes only the method name to ExecutionEngine, with no arguments. Every command below
        /// follows the same pattern with its own literal, so a misspelt name is not caught at
        /// compile time.
        /// </summary>
        public void RefreshColumns()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshColumns");
        }

        public void RefreshRows()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshRows");
        }

        public void UpdateRows()
        {
            ExecutionEngine.ExecuteMethod(this, "updateRows");
        }

        public void FilterRows()
        {
            ExecutionEngine.ExecuteMethod(this, "filterRows");
        }

        public void RefreshSort()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshSort");
        }

        public void RefreshSelection()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshSelection");
        }

        public void RefreshScrollPosition()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshScrollPosition");
        }

        public void RefreshFooter()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshFooter");
        }

        public void RefreshNotice()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshNotice");
        }

        public void ViewActivated()
        {
            ExecutionEngine.ExecuteMethod(this, "viewActivated");
        }

        public void FitToAvailableWidth()
        {
            ExecutionEngine.ExecuteMethod(this, "fitToAvailableWidth");
        }

        #endregion

        #region Override implementation

        /// <summary>
        /// These three literals name the generated script bundle, the native object and the module;
        /// nothing here checks them against the script files.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DataGrid.view.js";

        protected override string NativeObjectName => "DataGrid";

        protected override string ModuleName => "DataGrid.view";

        /// <summary>
        /// Builds a new Properties wrapper on every call. All wrappers point at this module, so any
        /// of them raises the same events and reaches the same handlers.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Expression-bodied, so each read allocates a new array. The 25 names are the camelCase
        /// forms of the event and IProperties member names, in the same order.
        /// </summary>
        protected override string[] Events => new string[] {
            "getHeaderConfiguration",
            "getColumns",
            "getRows",
            "getPartialRowsUpdate",
            "getFilteredRowKeys",
            "getSort",
            "getFooter",
            "getNotice",
            "sortChanged",
            "cellRightClicked",
            "rowDoubleClicked",
            "cellDoubleClicked",
            "cellIconClicked",
            "footerButtonClicked",
            "footerButtonSelectedOptionChanged",
            "footerClickableTextClicked",
            "viewReady",
            "rowExpanded",
            "rowCollapsed",
            "footerInputValueChanged",
            "cellEditionStarted",
            "cellValueChanged",
            "cellEditionEnded",
            "getCellEditionPredefinedValues",
            "giveUsFeedbackClicked",
            };

        /// <summary>
        /// Rebuilt on every read from the current property values, so it reflects whatever was set
        /// just before. Values are boxed as object and strings may be null: for example, an unset
        /// NoDataMessage gives the pair ("noDataMessage", null).
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[] {
            new KeyValuePair<string, object>("isColumnsSortEnabled", IsColumnsSortEnabled),
            new KeyValuePair<string, object>("isColumnsResizeEnabled", IsColumnsResizeEnabled),
            new KeyValuePair<string, object>("selectionType", SelectionType),
            new KeyValuePair<string, object>("rowsType", RowsType),
            new KeyValuePair<string, object>("displayMode", DisplayMode),
            new KeyValuePair<string, object>("showGridHeader", ShowGridHeader),
            new KeyValuePair<string, object>("enterKeyToMoveToSiblingNode", EnterKeyToMoveToSiblingNode),
            new KeyValuePair<string, object>("noDataMessage", NoDataMessage),
            new KeyValuePair<string, object>("noColumnsMessage", NoColumnsMessage),
            new KeyValuePair<string, object>("shouldScrollToLastRow", ShouldScrollToLastRow),
            new KeyValuePair<string, object>("useVirtualization", UseVirtualization),
            new KeyValuePair<string, object>("useCustomFiltering", UseCustomFiltering),
            new KeyValuePair<string, object>("telemetry", Telemetry),
            new KeyValuePair<string, object>("isTableLayoutFixed", IsTableLayoutFixed),
            new KeyValuePair<string, object>("designMode", DesignMode),
            new KeyValuePair<string, object>("showGridHeaderTooltip", ShowGridHeaderTooltip),
            new KeyValuePair<string, object>("renderCellRightBorder", RenderCellRightBorder)
        };

        /// <summary>
        /// Object returned by CreateNativeObject. Each method raises the owner's event of the same
        /// name, which it can do only because it is nested inside the declaring class.
        /// </summary>
        private class Properties : IProperties
        {
            /// <summary>
            /// Set once in the constructor. Callbacks read the owner's events at call time, so
            /// handlers added after this wrapper was created are still invoked.
            /// </summary>
            protected DataGridViewModule Owner { get; }

            public Properties(DataGridViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// The null-conditional invoke yields null when no handler is attached, and ?? then
            /// substitutes default(DataGridViewHeaderConfiguration). With several handlers, only
            /// the last one's result survives.
            /// </summary>
            public DataGridViewHeaderConfiguration GetHeaderConfiguration()
            {
                return Owner.GetHeaderConfiguration?.Invoke() ?? default(DataGridViewHeaderConfiguration);
            }

            public DataGridViewColumn[] GetColumns()
            {
                // No fallback is applied: without a handler, or when the handler returns null, the
                // caller receives null.
                return Owner.GetColumns?.Invoke();
            }

            public DataGridViewRow[] GetRows()
            {
                return Owner.GetRows?.Invoke();
            }

            public DataGridPartialRowsUpdate GetPartialRowsUpdate()
            {
                return Owner.GetPartialRowsUpdate?.Invoke() ?? default(DataGridPartialRowsUpdate);
            }

            public string[] GetFilteredRowKeys()
            {
                return Owner.GetFilteredRowKeys?.Invoke();
            }

            public DataGridColumnSort GetSort()
            {
                return Owner.GetSort?.Invoke() ?? default(DataGridColumnSort);
            }

            public DataGridFooter GetFooter()
            {
                return Owner.GetFooter?.Invoke() ?? default(DataGridFooter);
            }

            public DataGridNotice GetNotice()
            {
                // Unlike GetSort and GetFooter, no ?? default is applied here, so a missing
                // handler yields null.
                return Owner.GetNotice?.Invoke();
            }

            public void SortChanged(string columnKey)
            {
                // With no handler attached the call is dropped. Any exception a handler throws
                // propagates back to the caller of this method.
                Owner.SortChanged?.Invoke(columnKey);
            }

            public void CellRightClicked(string rowKey, string columnKey)
            {
                Owner.CellRightClicked?.Invoke(rowKey, columnKey);
            }

            public void RowDoubleClicked(string columnKey)
            {
                Owner.RowDoubleClicked?.Invoke(columnKey);
            }

            public void CellDoubleClicked(string rowKey, string columnKey)
            {
                Owner.CellDoubleClicked?.Invoke(rowKey, columnKey);
            }

            public void CellIconClicked(string iconId, string rowKey, string columnKey, double x, double y, double token)
            {
                // Forwards all six arguments in order; x, y and token arrive as doubles and are
                // passed through unconverted.
                Owner.CellIconClicked?.Invoke(iconId, rowKey, columnKey, x, y, token);
            }

            public void FooterButtonClicked(string buttonId, string option)
            {
                Owner.FooterButtonClicked?.Invoke(buttonId, option);
            }

            public void FooterButtonSelectedOptionChanged(string buttonId, string option)
            {
                Owner.FooterButtonSelectedOptionChanged?.Invoke(buttonId, option);
            }

            public void FooterClickableTextClicked()
            {
                Owner.FooterClickableTextClicked?.Invoke();
            }

            public void ViewReady()
            {
                Owner.ViewReady?.Invoke();
            }

            /// <summary>
            /// The flag is forwarded as given; RowCollapsed below does the same with
            /// collapseChildren.
            /// </summary>
            public void RowExpanded(string rowKey, bool expandChildren)
            {
                Owner.RowExpanded?.Invoke(rowKey, expandChildren);
            }

            public void RowCollapsed(string rowKey, bool collapseChildren)
            {
                Owner.RowCollapsed?.Invoke(rowKey, collapseChildren);
            }

            public void FooterInputValueChanged(string newValue)
            {
                Owner.FooterInputValueChanged?.Invoke(newValue);
            }

            public void CellEditionStarted(CellIdentifier cellId)
            {
                Owner.CellEditionStarted?.Invoke(cellId);
            }

            /// <summary>
            /// The CellIdentifier and the new string value are passed on as received, as in
            /// CellEditionEnded.
            /// </summary>
            public void CellValueChanged(CellIdentifier cellId, string newValue)
            {
                Owner.CellValueChanged?.Invoke(cellId, newValue);
            }

            public void CellEditionEnded(CellIdentifier cellId, string newValue)
            {
                Owner.CellEditionEnded?.Invoke(cellId, newValue);
            }

            public PredefinedValue[] GetCellEditionPredefinedValues(CellIdentifier cellId)
            {
                // Without a handler this returns null rather than an empty array.
                return Owner.GetCellEditionPredefinedValues?.Invoke(cellId);
            }

            public void GiveUsFeedbackClicked()
            {
                Owner.GiveUsFeedbackClicked?.Invoke();
            }
        }

        /// <summary>
        /// Contract of the callback object, implemented by Properties. Its members match the Events
        /// list one to one, in camelCase.
        /// </summary>
        internal interface IProperties
        {
            DataGridViewHeaderConfiguration GetHeaderConfiguration();

            DataGridViewColumn[] GetColumns();

            DataGridViewRow[] GetRows();

            DataGridPartialRowsUpdate GetPartialRowsUpdate();

            string[] GetFilteredRowKeys();

            DataGridColumnSort GetSort();

            DataGridFooter GetFooter();

            DataGridNotice GetNotice();

            void SortChanged(string columnKey);

            void CellRightClicked(string rowKey, string columnKey);

            void RowDoubleClicked(string columnKey);

            void CellDoubleClicked(string rowKey, string columnKey);

            void CellIconClicked(string iconId, string rowKey, string columnKey, double x, double y, double token);

            void FooterButtonClicked(string buttonId, string option);

            void FooterButtonSelectedOptionChanged(string buttonId, string option);

            void FooterClickableTextClicked();

            void ViewReady();

            void RowExpanded(string rowKey, bool expandChildren);

            void RowCollapsed(string rowKey, bool collapseChildren);

            void FooterInputValueChanged(string newValue);

            void CellEditionStarted(CellIdentifier cellId);

            void CellValueChanged(CellIdentifier cellId, string newValue);

            void CellEditionEnded(CellIdentifier cellId, string newValue);

            PredefinedValue[] GetCellEditionPredefinedValues(CellIdentifier cellId);

            void GiveUsFeedbackClicked();
        }

        #endregion
    }
}
