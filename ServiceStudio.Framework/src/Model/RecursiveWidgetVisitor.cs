/*
 * Routes visits over widget trees, and over the content nodes that own them, through virtual
 * OnEnter/OnExit overloads, one pair per widget or node type. Each default overload upcasts its
 * argument to the next more general type and calls that overload. An unhandled call therefore
 * climbs a fixed chain until it reaches OnEnter(IWidget) or OnEnter(IWidgetOwner), which return
 * VisitorResult.Continue, while OnExit chains end in empty bodies. A subclass overrides the
 * overload at the level it cares about and so catches every more specific type that forwards to
 * it. Each OnEnter and its OnExit forward along the same chain, so entry and exit handling stay
 * symmetric.
 */
using ServiceStudio.Model.Interfaces;
using System.Diagnostics;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Holds no state, and every member is a virtual hook whose default delegates upward. A
    /// subclass that overrides nothing returns Continue from every OnEnter and does nothing on
    /// every OnExit. Overloads are bound at compile time from the argument's static type, so a
    /// caller holding a widget only as IWidget reaches OnEnter(IWidget) directly and skips every
    /// more specific hook. The class is abstract and must be subclassed before use.
    /// </summary>
    public abstract class RecursiveWidgetVisitor
    {
        /// <summary>
        /// Root of every content-node chain: all Nodes, NRNodes and ScriptNodes overloads below end
        /// here unless an override stops them earlier. It never reads its argument, so even a null
        /// owner, which the upcasts pass through unchanged, yields Continue. The
        /// DebuggerNonUserCode attribute, repeated on every member, marks these bodies as non-user
        /// code, so with Just My Code enabled the debugger steps over the forwarding hops.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IWidgetOwner widgetOwner) { return VisitorResult.Continue; }
        /// <summary>
        /// Terminal exit hook for owners. It is empty, so owner exits do nothing unless this or a
        /// more specific owner overload is overridden.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(IWidgetOwner widgetOwner) { }

        /// <summary>
        /// Root of every widget chain: web, NR, SMS and tutorial widgets all end here when nothing
        /// overrides an intermediate level. Overriding only this method therefore reaches every
        /// widget type. An override of a more specific overload that does not call base cuts the
        /// chain at that point, and this root never sees that widget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IWidget widget) { return VisitorResult.Continue; }
        /// <summary>
        /// Terminal exit hook for widgets; empty, so an unhandled exit costs only the chain of
        /// forwarding calls.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(IWidget widget) { }

        /// <summary>
        /// Links the tutorial family to IWidget. Tutorial IfBranch, SubTask and ListItem come here
        /// directly and skip the tutorial AbstractTopLevelWidget level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractTutorialWidget widget) { return OnEnter((IWidget)widget); }
        /// <summary>
        /// Mirrors the OnEnter above, so an OnExit(IWidget) override also sees tutorial exits.
        /// OnEnter and OnExit overrides are independent, and a visitor may override one without the
        /// other.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractTutorialWidget widget) { OnExit((IWidget)widget); }

        /// <summary>
        /// The server-side and NR web families meet here, so an override at this level handles both
        /// before they reach IWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractWebWidget widget) { return OnEnter((IWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractWebWidget widget) { OnExit((IWidget)widget); }

        /// <summary>
        /// Top-level web widgets, custom placeholders, rows, cells, if branches and placeholder
        /// arguments converge here. Each forwarding overload returns its callee's result unchanged,
        /// so whatever an override at this level returns is what the caller of, for example,
        /// OnEnter(ITableCell) receives.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractServerWebWidget widget) { return OnEnter((IAbstractWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractServerWebWidget widget) { OnExit((IAbstractWebWidget)widget); }

        /// <summary>
        /// NR top-level widgets, NR custom placeholders, NR placeholder arguments and NR if
        /// branches arrive here before joining the server-side family at IAbstractWebWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractNRWebWidget widget) { return OnEnter((IAbstractWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractNRWebWidget widget) { OnExit((IAbstractWebWidget)widget); }

        /// <summary>
        /// Most web widget kinds pass through here: text, comment, containers, tables, list
        /// records, inputs, buttons, links, images, placeholders, block instances, inline
        /// expressions and if. Rows, cells, if branches and placeholder arguments do not, so an
        /// override here misses them.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTopLevelWidget widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTopLevelWidget widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Skips the top-level layer and goes straight to the server-widget level, so a top-level
        /// override does not see custom placeholders.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ICustomPlaceholderWidget widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ICustomPlaceholderWidget widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Custom widgets are treated as ordinary top-level widgets unless this is overridden.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ICustomWidget widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ICustomWidget widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Submit widgets, radio buttons, file inputs and the whole validation layer pass through
        /// here. It is the common point for anything bound to a parent edit record.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTopLevelWidgetWithParentEditRecord widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTopLevelWidgetWithParentEditRecord widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Inputs, password inputs, check boxes, combo boxes and list boxes reach this level. Radio
        /// buttons, file inputs and submit widgets go straight to the edit-record level and are not
        /// seen here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTopLevelWidgetWithParentEditRecordAndValidation widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecord)widget); }
        /// <summary>
        /// Same route on exit as on entry, so validation-aware handling stays paired.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTopLevelWidgetWithParentEditRecordAndValidation widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecord)widget); }

        /// <summary>
        /// Shared by IInput and IInputPassword. Check boxes, combo boxes and list boxes skip this
        /// level and enter the validation layer directly.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractInput widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractInput widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }

        /// <summary>
        /// Buttons and links meet here. The submit level hangs off the edit-record level, not the
        /// validation level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractSubmitWidget widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecord)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractSubmitWidget widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecord)widget); }

        /// <summary>
        /// ITable, ITableRecords and the single-record tables share this level; IListRecords does
        /// not and goes straight to top-level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTable widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTable widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Edit and show record tables meet here before joining the generic table level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractSingleRecordTable widget) { return OnEnter((IAbstractTable)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractSingleRecordTable widget) { OnExit((IAbstractTable)widget); }

        /// <summary>
        /// Rows attach to the server-widget level, not the top-level one, so a visitor watching
        /// top-level widgets must also override this to see rows.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractRow widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractRow widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Header and data rows of table records merge here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTableRecordsRow widget) { return OnEnter((IAbstractRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTableRecordsRow widget) { OnExit((IAbstractRow)widget); }

        /// <summary>
        /// Edit-record and show-record rows merge here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractSingleRecordRow widget) { return OnEnter((IAbstractRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractSingleRecordRow widget) { OnExit((IAbstractRow)widget); }

        /// <summary>
        /// Every cell kind ends here before the server-widget level. For a data cell of table
        /// records, OnEnter(ITableRecordsDataCell) calls the IAbstractTableRecordsCell,
        /// IAbstractCellWithColumnSpan, IAbstractCell, IAbstractServerWebWidget, IAbstractWebWidget
        /// and IWidget overloads in turn. That makes six forwarding calls before Continue comes
        /// back up unchanged.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractCell widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractCell widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Reached by table-records cells and, through the row-span level, by table and
        /// single-record cells.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractCellWithColumnSpan widget) { return OnEnter((IAbstractCell)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractCellWithColumnSpan widget) { OnExit((IAbstractCell)widget); }

        /// <summary>
        /// Header and data cells of table records meet here; they carry a column span but no row
        /// span.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractTableRecordsCell widget) { return OnEnter((IAbstractCellWithColumnSpan)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractTableRecordsCell widget) { OnExit((IAbstractCellWithColumnSpan)widget); }

        /// <summary>
        /// Table cells and single-record cells pass through here, so an override at this level
        /// affects both.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractCellWithColumnAndRowSpan widget) { return OnEnter((IAbstractCellWithColumnSpan)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractCellWithColumnAndRowSpan widget) { OnExit((IAbstractCellWithColumnSpan)widget); }

        /// <summary>
        /// Edit-record and show-record cells merge here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractSingleRecordCell widget) { return OnEnter((IAbstractCellWithColumnAndRowSpan)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractSingleRecordCell widget) { OnExit((IAbstractCellWithColumnAndRowSpan)widget); }

        /// <summary>
        /// Unhandled text climbs IAbstractTopLevelWidget, IAbstractServerWebWidget,
        /// IAbstractWebWidget and IWidget, four calls, before returning Continue.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IText widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IText widget) { OnExit((IAbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IComment widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IComment widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// IContainer and IEmailContainer share this level, so one override covers both.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractContainer widget){ return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractContainer widget) { OnExit((IAbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IContainer widget) { return OnEnter((IAbstractContainer)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IContainer widget) { OnExit((IAbstractContainer)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEmailContainer widget) { return OnEnter((IAbstractContainer)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEmailContainer widget) { OnExit((IAbstractContainer)widget); }

        /// <summary>
        /// Inline expressions are handled as plain top-level widgets.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IInlineExpression widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IInlineExpression widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// The if widget itself is top-level, but its branches below are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IIf widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IIf widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Branches go to the server-widget level and skip the top-level layer, so a top-level
        /// override sees the if but not its branches.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IIfBranch widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IIfBranch widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Route for an edit record: single-record table, table, top-level, server widget, web
        /// widget, then IWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEditRecord widget) { return OnEnter((IAbstractSingleRecordTable)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEditRecord widget) { OnExit((IAbstractSingleRecordTable)widget); }

        /// <summary>
        /// The row of an edit record follows the single-record-row, row and server-widget path.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEditRecordRow widget) { return OnEnter((IAbstractSingleRecordRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEditRecordRow widget) { OnExit((IAbstractSingleRecordRow)widget); }

        /// <summary>
        /// The cell of an edit record climbs single-record cell, row-span cell, column-span cell
        /// and cell before reaching the server-widget level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEditRecordCell widget) { return OnEnter((IAbstractSingleRecordCell)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEditRecordCell widget) { OnExit((IAbstractSingleRecordCell)widget); }

        /// <summary>
        /// Show records share every level above with edit records from the single-record table
        /// upward.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IShowRecord widget) { return OnEnter((IAbstractSingleRecordTable)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IShowRecord widget) { OnExit((IAbstractSingleRecordTable)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IShowRecordRow widget) { return OnEnter((IAbstractSingleRecordRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IShowRecordRow widget) { OnExit((IAbstractSingleRecordRow)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IShowRecordCell widget) { return OnEnter((IAbstractSingleRecordCell)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IShowRecordCell widget) { OnExit((IAbstractSingleRecordCell)widget); }

        /// <summary>
        /// Table records join the generic table level directly, beside ITable and the single-record
        /// tables.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRecords widget) { return OnEnter((IAbstractTable)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRecords widget) { OnExit((IAbstractTable)widget); }

        /// <summary>
        /// Header rows and data rows of table records differ only at this first step.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRecordsHeaderRow widget) { return OnEnter((IAbstractTableRecordsRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRecordsHeaderRow widget) { OnExit((IAbstractTableRecordsRow)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRecordsDataRow widget) { return OnEnter((IAbstractTableRecordsRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRecordsDataRow widget) { OnExit((IAbstractTableRecordsRow)widget); }

        /// <summary>
        /// Header cells and data cells of table records differ only at this first step.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRecordsHeaderCell widget){ return OnEnter((IAbstractTableRecordsCell)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRecordsHeaderCell widget) { OnExit((IAbstractTableRecordsCell)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRecordsDataCell widget){ return OnEnter((IAbstractTableRecordsCell)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRecordsDataCell widget) { OnExit((IAbstractTableRecordsCell)widget); }

        /// <summary>
        /// List records skip IAbstractTable entirely, so a table-level override does not see them.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IListRecords widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IListRecords widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Plain and password inputs share every level from IAbstractInput upward.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IInput widget) { return OnEnter((IAbstractInput)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IInput widget) { OnExit((IAbstractInput)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IInputPassword widget) { return OnEnter((IAbstractInput)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IInputPassword widget) { OnExit((IAbstractInput)widget); }

        /// <summary>
        /// Check boxes enter the validation layer directly and are not seen by an IAbstractInput
        /// override.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ICheckBox widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ICheckBox widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }

        /// <summary>
        /// Radio buttons join the edit-record level without passing through the validation layer.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IRadioButton widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecord)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IRadioButton widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecord)widget); }

        /// <summary>
        /// Combo boxes take the same route as check boxes.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IComboBox widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IComboBox widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IListBox widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IListBox widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget); }

        /// <summary>
        /// File-name inputs, like radio buttons, skip the validation layer.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IInputFilename widget) { return OnEnter((IAbstractTopLevelWidgetWithParentEditRecord)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IInputFilename widget) { OnExit((IAbstractTopLevelWidgetWithParentEditRecord)widget); }

        /// <summary>
        /// Buttons and links differ only at this step; from IAbstractSubmitWidget upward they share
        /// handling.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IButton widget) { return OnEnter((IAbstractSubmitWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IButton widget) { OnExit((IAbstractSubmitWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ILink widget) { return OnEnter((IAbstractSubmitWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ILink widget) { OnExit((IAbstractSubmitWidget)widget); }

        /// <summary>
        /// Email links go straight to top-level and are not treated as submit widgets.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEmailLink widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEmailLink widget) { OnExit((IAbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IImage widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IImage widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Web placeholders are top-level, while their arguments below are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IPlaceholder widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IPlaceholder widget) { OnExit((IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// Placeholder arguments attach to the server-widget level, like rows, cells and if
        /// branches.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IPlaceholderArgument widget) { return OnEnter((IAbstractServerWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IPlaceholderArgument widget) { OnExit((IAbstractServerWebWidget)widget); }

        /// <summary>
        /// Email and regular block instances meet here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IAbstractWebBlockInstance widget) { return OnEnter((IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IAbstractWebBlockInstance widget) { OnExit((IAbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IEmailWebBlockInstance widget) { return OnEnter((IAbstractWebBlockInstance)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IEmailWebBlockInstance widget) { OnExit((IAbstractWebBlockInstance)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(IWebBlockInstance widget) { return OnEnter((IAbstractWebBlockInstance)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(IWebBlockInstance widget) { OnExit((IAbstractWebBlockInstance)widget); }

        /// <summary>
        /// Plain tables share the generic table level with table records and single-record tables.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITable widget) { return OnEnter((IAbstractTable)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITable widget) { OnExit((IAbstractTable)widget); }

        /// <summary>
        /// Plain table rows go directly to the generic row level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableRow widget) { return OnEnter((IAbstractRow)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableRow widget) { OnExit((IAbstractRow)widget); }

        /// <summary>
        /// Plain table cells enter at the row-span level, so they share handling with single-record
        /// cells from there up.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ITableCell widget) { return OnEnter((IAbstractCellWithColumnAndRowSpan)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ITableCell widget) { OnExit((IAbstractCellWithColumnAndRowSpan)widget); }

        /// <summary>
        /// The NR top-level type is a different type from the web IAbstractTopLevelWidget used
        /// above, hence the separate overload and full qualification. The NR and web families share
        /// no handler until IAbstractWebWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget widget) { return OnEnter((IAbstractNRWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget widget) { OnExit((IAbstractNRWebWidget)widget); }

        /// <summary>
        /// NR custom placeholders skip the NR top-level layer and go straight to the NR widget
        /// level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget widget) { return OnEnter((IAbstractNRWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget widget) { OnExit((IAbstractNRWebWidget)widget); }

        /// <summary>
        /// NR placeholders are NR top-level widgets, but NR placeholder arguments below are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder widget) { return OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder widget) { OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// NR placeholder arguments attach directly to the NR widget level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument widget) { return OnEnter((IAbstractNRWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument widget) { OnExit((IAbstractNRWebWidget)widget); }

        /// <summary>
        /// NR custom widgets are handled as NR top-level widgets.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget widget) { return OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget widget) { OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IText widget) { return OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IText widget) { OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// NR block instances have no shared block-instance level with the web family; they join at
        /// the NR top-level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance widget) { return OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance widget) { OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// The NR if is top-level, while its branches below are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf widget) { return OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf widget) { OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget); }

        /// <summary>
        /// NR branches skip the NR top-level layer.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch widget) { return OnEnter((IAbstractNRWebWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch widget) { OnExit((IAbstractNRWebWidget)widget); }

        /// <summary>
        /// SMS widgets have no intermediate base between their top-level type and IWidget, so this
        /// override covers every SMS top-level kind and nothing else.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.AbstractTopLevelWidget widget) { return OnEnter((IWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.AbstractTopLevelWidget widget) { OnExit((IWidget)widget); }

        /// <summary>
        /// SMS text, paragraphs, inline expressions, if, show records and list records all meet at
        /// the SMS top-level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.Text widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.Text widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.Paragraph widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.Paragraph widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.InlineExpression widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.InlineExpression widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.If widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.If widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// SMS branches go straight to IWidget and bypass the SMS top-level, so an override of that
        /// level misses them.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.IfBranch widget) { return OnEnter((IWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.IfBranch widget) { OnExit((IWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.ShowRecord widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.ShowRecord widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.ListRecords widget) { return OnEnter((SMSWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.ListRecords widget) { OnExit((SMSWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// Every tutorial top-level kind reaches AbstractTutorialWidget through here before
        /// IWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractTopLevelWidget widget) { return OnEnter((AbstractTutorialWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractTopLevelWidget widget) { OnExit((AbstractTutorialWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Text widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Text widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.InlineExpression widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.InlineExpression widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.If widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.If widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// Tutorial branches bypass the tutorial top-level and go straight to
        /// AbstractTutorialWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.IfBranch widget) { return OnEnter((AbstractTutorialWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.IfBranch widget) { OnExit((AbstractTutorialWidget)widget); }

        /// <summary>
        /// The sub-task container is top-level, but its sub-tasks below are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.SubTasksContainer widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.SubTasksContainer widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// Sub-tasks, like tutorial branches and list items, join AbstractTutorialWidget directly.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.SubTask widget) { return OnEnter((AbstractTutorialWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.SubTask widget) { OnExit((AbstractTutorialWidget)widget); }

        /// <summary>
        /// Tutorial lists are top-level, while their items are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.List widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.List widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// List items skip the tutorial top-level layer.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.ListItem widget) { return OnEnter((AbstractTutorialWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.ListItem widget) { OnExit((AbstractTutorialWidget)widget); }

        /// <summary>
        /// Tooltip and highlight containers meet here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractContainer widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractContainer widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// Tooltip containers share all handling from AbstractContainer upward with highlight
        /// containers.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.ToolTipContainer widget) { return OnEnter((TutorialWidgets.AbstractContainer)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.ToolTipContainer widget) { OnExit((TutorialWidgets.AbstractContainer)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.HighlightContainer widget) { return OnEnter((TutorialWidgets.AbstractContainer)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.HighlightContainer widget) { OnExit((TutorialWidgets.AbstractContainer)widget); }

        /// <summary>
        /// Icons are plain tutorial top-level widgets.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Icon widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Icon widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Comment widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Comment widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// PDF, plain and tutorial links meet here, so one override handles every tutorial link
        /// kind.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractLink widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractLink widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// A PDF link climbs AbstractLink, tutorial AbstractTopLevelWidget, AbstractTutorialWidget
        /// and IWidget before Continue.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.PDFLink widget) { return OnEnter((TutorialWidgets.AbstractLink)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.PDFLink widget) { OnExit((TutorialWidgets.AbstractLink)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Link widget) { return OnEnter((TutorialWidgets.AbstractLink)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Link widget) { OnExit((TutorialWidgets.AbstractLink)widget); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.TutorialLink widget) { return OnEnter((TutorialWidgets.AbstractLink)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.TutorialLink widget) { OnExit((TutorialWidgets.AbstractLink)widget); }

        /// <summary>
        /// Tutorial images are handled as plain tutorial top-level widgets.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Image widget) { return OnEnter((TutorialWidgets.AbstractTopLevelWidget)widget); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Image widget) { OnExit((TutorialWidgets.AbstractTopLevelWidget)widget); }

        /// <summary>
        /// Web screens, web blocks and email screens of this node family meet here before
        /// IWidgetOwner.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractWebContentNode contentNode) { return OnEnter((IWidgetOwner)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractWebContentNode contentNode) { OnExit((IWidgetOwner)contentNode); }

        /// <summary>
        /// Screens and blocks share this level; email screens skip it.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractWebInteractiveContentNode contentNode) { return OnEnter((Nodes.AbstractWebContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractWebInteractiveContentNode contentNode) { OnExit((Nodes.AbstractWebContentNode)contentNode); }

        /// <summary>
        /// Every SMS node kind passes through here before IWidgetOwner.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractSMSContentNode contentNode) { return OnEnter((IWidgetOwner)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractSMSContentNode contentNode) { OnExit((IWidgetOwner)contentNode); }

        /// <summary>
        /// SMS screens and interactive SMS meet here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractNonQueueSMSContentNode contentNode) { return OnEnter((Nodes.AbstractSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractNonQueueSMSContentNode contentNode) { OnExit((Nodes.AbstractSMSContentNode)contentNode); }

        /// <summary>
        /// Queued and bulk-queued SMS meet here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractQueueSMSContentNode contentNode) { return OnEnter((Nodes.AbstractSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractQueueSMSContentNode contentNode) { OnExit((Nodes.AbstractSMSContentNode)contentNode); }

        /// <summary>
        /// An unhandled screen climbs the interactive node, web content node and IWidgetOwner
        /// overloads, three calls, and returns Continue.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebScreen contentNode) { return OnEnter((Nodes.AbstractWebInteractiveContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebScreen contentNode) { OnExit((Nodes.AbstractWebInteractiveContentNode)contentNode); }

        /// <summary>
        /// Email screens join the web content level directly and are not seen by an
        /// interactive-node override.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.EmailScreen contentNode) { return OnEnter((Nodes.AbstractWebContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.EmailScreen contentNode) { OnExit((Nodes.AbstractWebContentNode)contentNode); }

        /// <summary>
        /// Blocks share every level from the interactive node upward with screens.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebBlock contentNode) { return OnEnter((Nodes.AbstractWebInteractiveContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebBlock contentNode) { OnExit((Nodes.AbstractWebInteractiveContentNode)contentNode); }

        /// <summary>
        /// SMS screens and interactive SMS differ only at this step.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.SMSScreen contentNode) { return OnEnter((Nodes.AbstractNonQueueSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.SMSScreen contentNode) { OnExit((Nodes.AbstractNonQueueSMSContentNode)contentNode); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.InteractiveSMS contentNode) { return OnEnter((Nodes.AbstractNonQueueSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.InteractiveSMS contentNode) { OnExit((Nodes.AbstractNonQueueSMSContentNode)contentNode); }

        /// <summary>
        /// Queued and bulk SMS differ only at this step.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.QueueSMS contentNode) { return OnEnter((Nodes.AbstractQueueSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.QueueSMS contentNode) { OnExit((Nodes.AbstractQueueSMSContentNode)contentNode); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.QueueBulkSMS contentNode) { return OnEnter((Nodes.AbstractQueueSMSContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.QueueBulkSMS contentNode) { OnExit((Nodes.AbstractQueueSMSContentNode)contentNode); }

        /// <summary>
        /// NRNodes forms a separate node chain that meets the Nodes family only at IWidgetOwner, so
        /// an override of the Nodes web content level does not see NR nodes.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.AbstractWebContentNode contentNode) { return OnEnter((IWidgetOwner)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.AbstractWebContentNode contentNode) { OnExit((IWidgetOwner)contentNode); }

        /// <summary>
        /// NR screens and blocks meet here; NR email screens skip this level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.AbstractWebInteractiveContentNode contentNode) { return OnEnter((NRNodes.AbstractWebContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.AbstractWebInteractiveContentNode contentNode) { OnExit((NRNodes.AbstractWebContentNode)contentNode); }

        /// <summary>
        /// Mirrors the route of the non-NR web screen inside the NR family.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.WebScreen contentNode) { return OnEnter((NRNodes.AbstractWebInteractiveContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.WebScreen contentNode) { OnExit((NRNodes.AbstractWebInteractiveContentNode)contentNode); }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.WebBlock contentNode) { return OnEnter((NRNodes.AbstractWebInteractiveContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.WebBlock contentNode) { OnExit((NRNodes.AbstractWebInteractiveContentNode)contentNode); }

        /// <summary>
        /// NR email screens join the NR web content level directly.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.EmailScreen contentNode) { return OnEnter((NRNodes.AbstractWebContentNode)contentNode); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.EmailScreen contentNode) { OnExit((NRNodes.AbstractWebContentNode)contentNode); }

        /// <summary>
        /// Tasks have no intermediate node level and go straight to IWidgetOwner, so only an
        /// IWidgetOwner override or this one sees them.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.Task contentNode) { return OnEnter((IWidgetOwner)contentNode); }
        /// <summary>
        /// Exit counterpart; without an override it reaches the empty owner exit hook.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.Task contentNode) { OnExit((IWidgetOwner)contentNode); }
    }
}
