/*
 * Declares the contract for looking up template content by name and, where a theme parameter
 * exists, by theme, and for registering template items as action references, plus the enums that
 * name placeholders, snippets, template items and operation types. Several lookups come in Get and
 * TryGet pairs with matching out parameters, and many return reference blocks or actions alongside
 * extra values handed back through out parameters. No implementation is present here, so the
 * behaviour of each member rests with whichever class implements the interface.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
    /// <summary>
    /// Template lookup by name for a theme, and registration of action references for template
    /// items.
    /// </summary>
    public interface ILegacyIntelliWarp
    {
        string GetTemplateString(string name, ITheme theme);
        global::ServiceStudio.Model.Flows.AbstractUserAction GetTemplateAction(string name);
        global::ServiceStudio.Model.Nodes.WebScreen GetTemplateScreen(string name, ITheme theme);
        ReferenceWebBlock GetAutoComplete(out IInputParameter inputWidgetId);
        /// <summary>
        /// Same lookup as the one-parameter overload, but it also hands back the action that gets
        /// the identifier through a second out parameter.
        /// </summary>
        ReferenceWebBlock GetAutoComplete(out IInputParameter inputWidgetId, out AbstractReferenceAction getIdentifier);
        /// <summary>
        /// Shares its out parameters with the two-parameter GetAutoComplete overload, so callers
        /// can switch between them without changing the receiving variables.
        /// </summary>
        ReferenceWebBlock TryGetAutoComplete(out IInputParameter inputWidgetId, out AbstractReferenceAction getIdentifier);
        ReferenceWebBlock TryGetPopupInfoBalloon(out IInputParameter linkId);
        ReferenceWebBlock TryGetPopupEditor(out IInputParameter linkId);
        /// <summary>
        /// Receives the entity's plural name twice: once as is and once in a form that may hold
        /// invalid characters.
        /// </summary>
        void AddExportToExcel(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode screen, AbstractObject root, string entityPrettyNamePlural, string entityPrettyNamePluralAllowingInvalidChars);
        /// <summary>Without a theme (null) the block is looked up by its plain name.</summary>
        ServiceStudio.Model.Nodes.WebBlock GetTemplateBlock(LegacyIntelliWarpContentSnippets block, ITheme theme = null);

        void AddActionReference(LegacyIntelliWarpTemplateItem item);
        ESpace GetTemplatesESpace();
        global::ServiceStudio.Model.Flows.WebScreenAction GetTemplateScreenAction(string name);
        ReferenceWebBlock GetDropDownMenu(out IInputParameter param);
        ReferenceWebBlock TryGetDropDownMenu(out IInputParameter param);
        ReferenceWebBlock GetPopupEditor(out IInputParameter linkId);
        ReferenceWebScreen GetPopupUpload();
        AbstractReferenceAction GetPopupUploadGetFile();
        ReferenceAction GetListSortColumnGetOrderBy(out IInputParameter defaultOrder);
        /// <summary>
        /// Takes a delegate from an expression to a string, returns a sequence of objects, and
        /// reports a second sequence of unmodified objects through the out parameter.
        /// </summary>
        System.Collections.Generic.IEnumerable<AbstractObject> FixListSortColumn(AbstractObject parent, System.Func<global::ServiceStudio.Expressions.AbstractExpression, string> tryGetReplacement, out System.Collections.Generic.IEnumerable<AbstractObject> unmodifiedObjects);
        AbstractReferenceAction TryGetDateTimePrettyFormat();
        AbstractReferenceAction TryGetDatePrettyFormat();
        AbstractReferenceAction TryGetRichWidgetsGetApplicationName();
        AbstractReferenceAction TryGetFeedbackMessage();
    }

    /// <summary>
    /// Names of template placeholders. The strings must match the placeholders used in the
    /// templates.
    /// </summary>
    public static class LegacyIntelliWarpConstants
    {
        /// <summary>
        /// These are const fields, so their values are compiled into every caller. Changing a value
        /// takes effect only once the callers are rebuilt.
        /// </summary>
        public const string HeaderPlaceholder = "Header";
        public const string MenuPlaceholder = "Menu";
        public const string TitlePlaceholder = "Title";
        public const string ActionsPlaceholder = "Actions";
        public const string MainContentPlaceholder = "MainContent";
        public const string FooterPlaceholder = "Footer";
    }


    /// <summary>
    /// Content snippets inserted into templates.
    /// </summary>
    public enum LegacyIntelliWarpContentSnippets
    {
        /// <summary>
        /// No explicit values, so the members number 0 to 7 in declaration order. Inserting a
        /// member shifts the numbers of every member after it.
        /// </summary>
        ChangePicture,
        SubMenuEntry,
        MenuEntry,
        MenuEntryDropDown,
        ListSnippet,
        DetailList,
        ExportToExcelForActionsPlaceholder,
        ExportToExcelInInlineActions
    }

    /// <summary>
    /// Template items that can be referenced. Members are referred to by name, so renaming one
    /// changes which item is meant.
    /// </summary>
    public enum LegacyIntelliWarpTemplateItem
    {
	    /// <summary>
	    /// Implicit numbering: AutoComplete is 0 and JQueryUI is 30. The chart group starts at
	    /// AreaChart = 31, User_Login is 43, and Regex_Replace is 44.
	    /// </summary>
	    AutoComplete,
	    AutoCompleteGetIdentifier,
	    BooleanStructure,
	    CellMergeRight,
	    ContainerRound,
	    DatePrettyFormat,
	    DateTimePrettyFormat,
	    DropDownMenu,
	    FeedbackMessage,
	    GetApplicationNameAction,
	    InputCalendar,
	    InputSetPrompt,
	    LastModified,
	    ListBulkSelect,
	    ListCounter,
	    ListNavigation,
	    ListNavigationResetStartIndexAction,
	    ListSortColumn,
	    ListSortColumnGetOrderByAction,
	    MenuGetStyle,
	    MenuHighlightActive,
	    MobileScripts,
	    PopupEditor,
	    PopupInfoBalloon,
	    PopupUpload,
	    PopupUploadGetFile,
	    UploadFileStructure,
	    RecentItems,
	    RecentItemAddAction,
	    RecentItemRemoveAction,
	    JQueryUI,

	    AreaChart,
	    BarChart,
	    ColumnChart,
	    LineChart,
	    PieChart,
	    HighCharts,
	    OSHighCharts,
	    BarColumnChartHighCharts,
	    LineAreaChartHighCharts,
	    PieChartHighCharts,
	    LondonTheme,
	    LondonFixedTheme,
        User_Login,

	    Regex_Replace
    }

    /// <summary>
    /// Whether the operation creates elements or changes existing ones.
    /// </summary>
    public enum LegacyIntelliWarpOperationType
    {
        /// <summary>
        /// Create is 0, so a default or uninitialised value of this enum reads as Create.
        /// </summary>
        Create,
        Change
    }
}
