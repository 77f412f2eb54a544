/*
 * Supplies default OnEnter and OnExit handlers for web widgets, non-reference web widgets, SMS
 * widgets, special list entries and basic types. Each handler casts its argument to a more general
 * model type and calls that type's overload, so a visitor can override only the level of the
 * hierarchy it cares about. C# picks an overload by the argument's static type, so each cast
 * decides the next step, and a call climbs one level at a time toward the most general overload.
 * OnEnter hands the VisitorResult from the top of the chain back down unchanged, while OnExit
 * returns nothing. Where a type has both handlers here, they forward to the same parent, so
 * entering and exiting take matching paths. DebuggerNonUserCode marks every handler as non-user
 * code, so a debugger using Just My Code steps over these forwarding frames.
 */
using System;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
#region Abstract visit

        /// <summary>
        /// Every cell exit handler in this class ends up here, then passes on to
        /// AbstractServerWebWidget. Those handlers are for column-span, column-and-row-span, table
        /// records, single-record, edit, show and table cells. An override here therefore sees
        /// every cell exit, unless a more specific override replaces its own step without calling
        /// base.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractCell obj)
        {
            OnExit((AbstractServerWebWidget)obj);
        }

        /// <summary>
        /// The cast is what makes overload resolution choose the AbstractCell handler. Without it,
        /// OnEnter(obj) would bind back to this same method, because its parameter type is the best
        /// match, and it would recurse until the stack overflows. Every handler in the class
        /// depends on its cast in the same way.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractCellWithColumnSpan obj)
        {
            return OnEnter((WebWidgets.AbstractCell)obj);
        }

        /// <summary>
        /// An override of this or any other handler in the chain replaces that step entirely. To
        /// keep the general behaviour too, it must call base.OnExit(obj); otherwise the climb stops
        /// at the override.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractCellWithColumnSpan obj)
        {
            OnExit((WebWidgets.AbstractCell)obj);
        }

        /// <summary>
        /// Table records cells carry only the column-span level, not the row-span one. Exiting a
        /// TableRecordsDataCell runs the AbstractTableRecordsCell, AbstractCellWithColumnSpan,
        /// AbstractCell and AbstractServerWebWidget handlers in that order.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractTableRecordsCell obj)
        {
            return OnEnter((WebWidgets.AbstractCellWithColumnSpan)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractTableRecordsCell obj)
        {
            OnExit((WebWidgets.AbstractCellWithColumnSpan)obj);
        }

        /// <summary>
        /// Cells with both spans climb through the column-span level. An override of the
        /// column-span handler therefore also covers these cells, and the single-record and table
        /// cells beneath them.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractCellWithColumnAndRowSpan obj)
        {
            return OnEnter((WebWidgets.AbstractCellWithColumnSpan)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractCellWithColumnAndRowSpan obj)
        {
            OnExit((WebWidgets.AbstractCellWithColumnSpan)obj);
        }

        /// <summary>
        /// This is the shared parent of edit-record and show-record cells, so one override here
        /// handles both kinds of cell at once.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractSingleRecordCell obj)
        {
            return OnEnter((WebWidgets.AbstractCellWithColumnAndRowSpan)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractSingleRecordCell obj)
        {
            OnExit((WebWidgets.AbstractCellWithColumnAndRowSpan)obj);
        }

        /// <summary>
        /// The WebWidgets prefix matters here. NRWebWidgets and SMSWidgets each have a Text type
        /// too, and each prefix selects a different overload with a different chain.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Text obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Text obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Comments are leaves of the top-level widget level and have no intermediate handler of
        /// their own.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Comment obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Comment obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Container and EmailContainer both pass through this pair before the top-level widget
        /// handler. Handling shared by both kinds of container belongs here.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractContainer obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractContainer obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Container obj)
        {
            return OnEnter((WebWidgets.AbstractContainer)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Container obj)
        {
            OnExit((WebWidgets.AbstractContainer)obj);
        }

        /// <summary>
        /// Email containers take the same container path as Container rather than a separate email
        /// branch. An AbstractContainer override therefore sees both.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EmailContainer obj)
        {
            return OnEnter((WebWidgets.AbstractContainer)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EmailContainer obj)
        {
            OnExit((WebWidgets.AbstractContainer)obj);
        }

        /// <summary>
        /// An inline expression goes straight to the top-level widget handler with no intermediate
        /// level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.InlineExpression obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.InlineExpression obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// The If itself is a top-level widget, but its branches, handled next, are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.If obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.If obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Unlike If, a branch skips the top-level widget level and goes straight to
        /// AbstractServerWebWidget. An override at AbstractTopLevelWidget sees each If but none of
        /// its branches.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.IfBranch obj)
        {
            return OnEnter((AbstractServerWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.IfBranch obj)
        {
            OnExit((AbstractServerWebWidget)obj);
        }

        /// <summary>
        /// EditRecord and ShowRecord meet at the single-record table level. Their rows meet at
        /// AbstractSingleRecordRow and their cells at AbstractSingleRecordCell, so the three levels
        /// run side by side.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EditRecord obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordTable)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EditRecord obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordTable)obj);
        }

        /// <summary>
        /// Edit rows climb to the single-record row level, the same level show rows use.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EditRecordRow obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EditRecordRow obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordRow)obj);
        }

        /// <summary>
        /// Exiting an EditRecordCell passes through AbstractSingleRecordCell,
        /// AbstractCellWithColumnAndRowSpan, AbstractCellWithColumnSpan, AbstractCell and
        /// AbstractServerWebWidget, which is five forwarding steps in all.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EditRecordCell obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordCell)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EditRecordCell obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordCell)obj);
        }

        /// <summary>
        /// Show records share the single-record table handler with EditRecord. Code that must tell
        /// the two apart has to override this pair or the EditRecord pair.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ShowRecord obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordTable)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ShowRecord obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordTable)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ShowRecordRow obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ShowRecordRow obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ShowRecordCell obj)
        {
            return OnEnter((WebWidgets.AbstractSingleRecordCell)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ShowRecordCell obj)
        {
            OnExit((WebWidgets.AbstractSingleRecordCell)obj);
        }

        /// <summary>
        /// TableRecords and Table share AbstractTable, but their cells differ. TableRecords cells
        /// use the column-span-only level, while TableCell uses the column-and-row-span level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRecords obj)
        {
            return OnEnter((WebWidgets.AbstractTable)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRecords obj)
        {
            OnExit((WebWidgets.AbstractTable)obj);
        }

        /// <summary>
        /// Header and data rows meet at AbstractTableRecordsRow. An override there treats them
        /// alike, while overriding one of these two pairs tells them apart.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRecordsHeaderRow obj)
        {
            return OnEnter((WebWidgets.AbstractTableRecordsRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRecordsHeaderRow obj)
        {
            OnExit((WebWidgets.AbstractTableRecordsRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRecordsDataRow obj)
        {
            return OnEnter((WebWidgets.AbstractTableRecordsRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRecordsDataRow obj)
        {
            OnExit((WebWidgets.AbstractTableRecordsRow)obj);
        }

        /// <summary>
        /// Header and data cells likewise meet at AbstractTableRecordsCell.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRecordsHeaderCell obj)
        {
            return OnEnter((WebWidgets.AbstractTableRecordsCell)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRecordsHeaderCell obj)
        {
            OnExit((WebWidgets.AbstractTableRecordsCell)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRecordsDataCell obj)
        {
            return OnEnter((WebWidgets.AbstractTableRecordsCell)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRecordsDataCell obj)
        {
            OnExit((WebWidgets.AbstractTableRecordsCell)obj);
        }

        /// <summary>
        /// ListRecords goes straight to the top-level widget handler and does not pass through any
        /// of the table, row or cell levels above.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ListRecords obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ListRecords obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Input and InputPassword share the AbstractInput level, which is the place to handle both
        /// text inputs together.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Input obj)
        {
            return OnEnter((WebWidgets.AbstractInput)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Input obj)
        {
            OnExit((WebWidgets.AbstractInput)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.InputPassword obj)
        {
            return OnEnter((WebWidgets.AbstractInput)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.InputPassword obj)
        {
            OnExit((WebWidgets.AbstractInput)obj);
        }

        /// <summary>
        /// CheckBox, ComboBox and ListBox forward to the edit-record level with validation.
        /// RadioButton and InputFilename forward to the level without it. Of these five, only the
        /// first three go directly through the validation handler.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.CheckBox obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.CheckBox obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        /// <summary>
        /// Radio buttons forward to the edit-record level without validation, unlike CheckBox.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.RadioButton obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.RadioButton obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ComboBox obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ComboBox obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.ListBox obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.ListBox obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.InputFilename obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.InputFilename obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj);
        }

        /// <summary>
        /// Button and Link share the submit-widget level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Button obj)
        {
            return OnEnter((WebWidgets.AbstractSubmitWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Button obj)
        {
            OnExit((WebWidgets.AbstractSubmitWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Link obj)
        {
            return OnEnter((WebWidgets.AbstractSubmitWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Link obj)
        {
            OnExit((WebWidgets.AbstractSubmitWidget)obj);
        }

        /// <summary>
        /// EmailLink does not take the submit-widget path that Link takes. It goes straight to the
        /// top-level widget handler, so the AbstractSubmitWidget handler is not on its path.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EmailLink obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EmailLink obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Image obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Image obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Placeholders are top-level widgets, but their arguments, handled next, are not.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Placeholder obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Placeholder obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Like IfBranch, a placeholder argument skips AbstractTopLevelWidget and goes directly to
        /// AbstractServerWebWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.PlaceholderArgument obj)
        {
            return OnEnter((AbstractServerWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.PlaceholderArgument obj)
        {
            OnExit((AbstractServerWebWidget)obj);
        }

        /// <summary>
        /// EmailWebBlockInstance and WebBlockInstance both pass through here before reaching the
        /// top-level widget handler.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractWebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.AbstractWebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.EmailWebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractWebBlockInstance)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.EmailWebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractWebBlockInstance)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.WebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractWebBlockInstance)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.WebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractWebBlockInstance)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.Table obj)
        {
            return OnEnter((WebWidgets.AbstractTable)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.Table obj)
        {
            OnExit((WebWidgets.AbstractTable)obj);
        }

        /// <summary>
        /// Plain table rows use AbstractRow, not the table records row level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableRow obj)
        {
            return OnEnter((WebWidgets.AbstractRow)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableRow obj)
        {
            OnExit((WebWidgets.AbstractRow)obj);
        }

        /// <summary>
        /// TableCell joins the cell chain at the column-and-row-span level, so it shares every cell
        /// handler from there upward with single-record cells.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebWidgets.TableCell obj)
        {
            return OnEnter((WebWidgets.AbstractCellWithColumnAndRowSpan)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(WebWidgets.TableCell obj)
        {
            OnExit((WebWidgets.AbstractCellWithColumnAndRowSpan)obj);
        }

        /// <summary>
        /// The NR family has its own top-level level, separate from the web widget one.
        /// Placeholder, CustomWidget, Text, WebBlockInstance and If come through here.
        /// CustomPlaceholderWidget, PlaceholderArgument and IfBranch go directly to
        /// AbstractNRWebWidget.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.AbstractTopLevelWidget obj)
        {
            return OnEnter((AbstractNRWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.AbstractTopLevelWidget obj)
        {
            OnExit((AbstractNRWebWidget)obj);
        }

        /// <summary>
        /// Although its name mentions placeholders, this type skips the NR top-level handler that
        /// NRWebWidgets.Placeholder uses, so overrides at that level see one and not the other.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.CustomPlaceholderWidget obj)
        {
            return OnEnter((AbstractNRWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.CustomPlaceholderWidget obj)
        {
            OnExit((AbstractNRWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.Placeholder obj)
        {
            return OnEnter((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.Placeholder obj)
        {
            OnExit((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.PlaceholderArgument obj)
        {
            return OnEnter((AbstractNRWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.PlaceholderArgument obj)
        {
            OnExit((AbstractNRWebWidget)obj);
        }

        /// <summary>
        /// Custom widgets share the NR top-level handler with NR placeholders, text, block
        /// instances and If.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.CustomWidget obj)
        {
            return OnEnter((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.CustomWidget obj)
        {
            OnExit((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.Text obj)
        {
            return OnEnter((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.Text obj)
        {
            OnExit((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.WebBlockInstance obj)
        {
            return OnEnter((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.WebBlockInstance obj)
        {
            OnExit((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.If obj)
        {
            return OnEnter((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.If obj)
        {
            OnExit((NRWebWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// As with the web family, an NR branch bypasses the top-level level that its NR If passes
        /// through.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRWebWidgets.IfBranch obj)
        {
            return OnEnter((AbstractNRWebWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(NRWebWidgets.IfBranch obj)
        {
            OnExit((AbstractNRWebWidget)obj);
        }

        /// <summary>
        /// SMS widgets join the model at AbstractNonReferenceWidget. None of the web or NR widget
        /// handlers in this class lie on their path.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSMSWidget obj)
        {
            return OnEnter((AbstractNonReferenceWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractSMSWidget obj)
        {
            OnExit((AbstractNonReferenceWidget)obj);
        }

        /// <summary>
        /// Every SMS type in this class reaches AbstractSMSWidget. IfBranch does so directly, and
        /// the others through this top-level pair.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.AbstractTopLevelWidget obj)
        {
            return OnEnter((AbstractSMSWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.AbstractTopLevelWidget obj)
        {
            OnExit((AbstractSMSWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.Text obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.Text obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.Paragraph obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.Paragraph obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.InlineExpression obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.InlineExpression obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.If obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.If obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// The SMS branch skips the SMS top-level level, matching the web and NR IfBranch handlers.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.IfBranch obj)
        {
            return OnEnter((AbstractSMSWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.IfBranch obj)
        {
            OnExit((AbstractSMSWidget)obj);
        }

        /// <summary>
        /// The SMS ShowRecord and ListRecords are plain SMS top-level widgets. They share no
        /// handler here with the web ShowRecord chain through single-record tables.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.ShowRecord obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.ShowRecord obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SMSWidgets.ListRecords obj)
        {
            return OnEnter((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SMSWidgets.ListRecords obj)
        {
            OnExit((SMSWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Special list entries sit outside the widget chains and climb directly to AbstractObject.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSpecialListEntry obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractSpecialListEntry obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// SpecialListEntry and ReferenceSpecialListEntry both reach AbstractObject through the
        /// AbstractSpecialListEntry handler, so an override there covers both.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SpecialListEntry obj)
        {
            return OnEnter((AbstractSpecialListEntry)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(SpecialListEntry obj)
        {
            OnExit((AbstractSpecialListEntry)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceSpecialListEntry obj)
        {
            return OnEnter((AbstractSpecialListEntry)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ReferenceSpecialListEntry obj)
        {
            OnExit((AbstractSpecialListEntry)obj);
        }

        /// <summary>
        /// Type nodes form a separate chain that also ends at AbstractObject, so an AbstractObject
        /// override sees both types and special list entries.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractType obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractType obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSerializableType obj)
        {
            return OnEnter((AbstractType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractSerializableType obj)
        {
            OnExit((AbstractType)obj);
        }

        /// <summary>
        /// The URL-serializable level sits between serializable and database types. ListType skips
        /// it.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractURLSerializableType obj)
        {
            return OnEnter((AbstractSerializableType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractURLSerializableType obj)
        {
            OnExit((AbstractSerializableType)obj);
        }

        /// <summary>
        /// Database types climb through URL-serializable and serializable before reaching
        /// AbstractType.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractDatabaseType obj)
        {
            return OnEnter((AbstractURLSerializableType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractDatabaseType obj)
        {
            OnExit((AbstractURLSerializableType)obj);
        }

        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractConstantDBType obj)
        {
            return OnEnter((AbstractDatabaseType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractConstantDBType obj)
        {
            OnExit((AbstractDatabaseType)obj);
        }

        /// <summary>
        /// ListType rises straight to AbstractSerializableType, skipping the URL-serializable,
        /// database and constant levels. Overrides at those levels do not see lists.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ListType obj)
        {
            return OnEnter((AbstractSerializableType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ListType obj)
        {
            OnExit((AbstractSerializableType)obj);
        }

        /// <summary>
        /// Entering a BasicTypes.Text climbs through AbstractConstantDBType, AbstractDatabaseType,
        /// AbstractURLSerializableType, AbstractSerializableType, AbstractType and AbstractObject.
        /// That is six forwarding calls, and the AbstractObject handler's result is returned back
        /// through all of them. The full name keeps this overload apart from the widget Text types.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BasicTypes.Text obj)
        {
            return OnEnter((AbstractConstantDBType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BasicTypes.Text obj)
        {
            OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// Integer, like the other basic types here, enters at the constant database type level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BasicTypes.Integer obj)
        {
            return OnEnter((AbstractConstantDBType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BasicTypes.Integer obj)
        {
            OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// The full name is required here. Through the using System directive, the short name
        /// Decimal would resolve to System.Decimal instead of the model type.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BasicTypes.Decimal obj)
        {
            return OnEnter((AbstractConstantDBType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BasicTypes.Decimal obj)
        {
            OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// LongInteger shares the constant database type path with Integer, so one override at that
        /// level covers both.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BasicTypes.LongInteger obj)
        {
            return OnEnter((AbstractConstantDBType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BasicTypes.LongInteger obj)
        {
            OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// As with Decimal, the short name Boolean would resolve to System.Boolean through the
        /// using directive, so the full name keeps this overload bound to the model type.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BasicTypes.Boolean obj)
        {
            return OnEnter((AbstractConstantDBType)obj);
        }

        [DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BasicTypes.Boolean obj)
        {
            OnExit((AbstractConstantDBType)obj);
        }

#endregion
    }
}
