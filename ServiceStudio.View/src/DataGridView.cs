/*
 * Defines the enums that configure a data grid's cells, headers, selection, footer, display,
 * design and row size, and the callback signatures between the grid and its owner. Getter
 * callbacks supply columns, rows, footer, header, notice, sort, partial updates and predefined
 * values. Void callbacks report cell edits, clicks, row expansion and collapse, sort changes and
 * readiness.
 */
using System.Runtime.CompilerServices;


using ServiceStudio.Properties;
using Avalonia.Threading;

namespace ServiceStudio.View
{
    /// <summary>
    /// Text is zero, so an unset CellValueType reads as Text.
    /// </summary>
    public enum CellValueType
    {
        Text,
        Expression,
        EnumValue,
        // chosen: the tree holds no value for this
        Choice,
        PredefinedValues,
        String
    }

    /// <summary>
    /// None is zero, so a default sort direction reads as None.
    /// </summary>
    public enum DataGridColumnSortDirection
    {
        None,
        Ascending,
        Descending
    }

    public enum DataGridHeaderTitleType
    {
        Default,
        Emphasize,
        // chosen: the tree holds no value for this
        Normal
    }

    /// <summary>
    /// NoSelection is the zero value and therefore the default.
    /// </summary>
    public enum DataGridSelectionType
    {
        NoSelection,
        SingleRowSelection,
        MultipleSelection,
        // chosen: the tree holds no value for this
        SingleSelection
    }

    public enum DataGridFooterInputType
    {
        None,
        Text,
        Number
    }

    public enum DataGridDisplayMode
    {
        Default,
        Shell,
        // chosen: the tree holds no value for this
        Normal
    }

    public enum DataGridDesignMode
    {
        Default,
        Padded,
        // chosen: the tree holds no value for this
        Environments,
        Normal
    }

    public enum DataGridFooterMessageHorizontalAlignType
    {
        Left,
        Right
    }

    public enum DataGridRowsType
    {
        Default,
        Large,
        // chosen: the tree holds no value for this
        Compact
    }

    public delegate void DataGridViewCellDoubleClickedEventHandler(string rowKey, string columnKey);
    
    /// <summary>
    /// Edits are identified by a CellIdentifier, whereas the click callbacks pass row and column
    /// key strings.
    /// </summary>
    public delegate void DataGridViewCellEditionEndedEventHandler(CellIdentifier cellId, string newValue);

    public delegate void DataGridViewCellEditionStartedEventHandler(CellIdentifier cellId);

    /// <summary>
    /// Besides the icon, row and column ids, this passes x and y coordinates and a token, all as
    /// doubles.
    /// </summary>
    public delegate void DataGridViewCellIconClickedEventHandler(string iconId, string rowKey, string columnKey, double x, double y, double token);

    public enum DataGridViewCellLinkPosition
    {
        Start,
        End,
        // chosen: the tree holds no value for this
        Before,
        BeforeText,
        Left,
        LeftSide,
        RightSide
    }

    public delegate void DataGridViewCellRightClickedEventHandler(string rowKey, string columnKey);
    
    /// <summary>
    /// Has the same signature as the edition-ended callback, so one handler method can be attached
    /// to either.
    /// </summary>
    public delegate void DataGridViewCellValueChangedEventHandler(CellIdentifier cellId, string newValue);

    /// <summary>
    /// Shares its two-string signature with the selected-option callback, with the option in the
    /// second position.
    /// </summary>
    public delegate void DataGridViewFooterButtonClickedEventHandler(string buttonId, string option);

    public delegate void DataGridViewFooterButtonSelectedOptionChangedEventHandler(string buttonId, string option);

    public delegate void DataGridViewFooterClickableTextClickedEventHandler();

    public delegate void DataGridViewFooterInputValueChangedEventHandler(string newValue);

    /// <summary>
    /// Takes one CellIdentifier and returns its predefined values. With several handlers attached,
    /// only the last handler's array is returned.
    /// </summary>
    public delegate PredefinedValue[] DataGridViewGetCellEditionPredefinedValuesEventHandler(CellIdentifier cellId);

    public delegate DataGridViewColumn[] DataGridViewGetColumnsEventHandler();

    public delegate string[] DataGridViewGetFilteredRowKeysEventHandler();

    public delegate DataGridFooter DataGridViewGetFooterEventHandler();

    public delegate DataGridViewHeaderConfiguration DataGridViewGetHeaderConfigurationEventHandler();

    public delegate DataGridNotice DataGridViewGetNoticeEventHandler();

    /// <summary>
    /// Returns row data as a single DataGridPartialRowsUpdate, separate from the full
    /// DataGridViewRow array the rows getter returns.
    /// </summary>
    public delegate DataGridPartialRowsUpdate DataGridViewGetPartialRowsUpdateEventHandler();

    public delegate DataGridViewRow[] DataGridViewGetRowsEventHandler();

    public delegate DataGridColumnSort DataGridViewGetSortEventHandler();

    public delegate void DataGridViewGiveUsFeedbackClickedEventHandler();

    /// <summary>
    /// The bool travels with the row key, and expansion mirrors this with its own bool.
    /// </summary>
    public delegate void DataGridViewRowCollapsedEventHandler(string rowKey, bool collapseChildren);

    public delegate void DataGridViewRowDoubleClickedEventHandler(string columnKey);

    public delegate void DataGridViewRowExpandedEventHandler(string rowKey, bool expandChildren);
    
    public delegate void DataGridViewSortChangedEventHandler(string columnKey);

    public delegate void DataGridViewViewReadyEventHandler();
}
