/*
 * Routes each widget kind through a chain of Visit overloads, from its most specific interface or
 * class up to more general categories. Every chain ends at Visit(IWidget), which does nothing. A
 * subclass overrides only the overloads it cares about. Overriding a general one such as
 * Visit(IAbstractTable) makes it run for ITableRecords, ITable, IEditRecord and IShowRecord too,
 * as long as their own overloads are left alone. The compile-time type of the argument fixes which
 * overload runs first, and each step picks its successor the same way, through an explicit cast.
 */
namespace ServiceStudio.Model
{
    /// <summary>
    /// Abstract but with no abstract members, so a subclass must exist to use it, yet it needs to
    /// override nothing. A subclass that overrides nothing ignores every widget.
    /// </summary>
    public abstract class WidgetVisitor
    {
        /// <summary>
        /// End of every chain. An override here runs for each widget whose chain reaches it. A more
        /// specific override that does not call its base version stops the chain before it gets
        /// here.
        /// </summary>
        public virtual void Visit(Interfaces.IWidget widget) { }

        public virtual void Visit(Interfaces.IAbstractWebWidget widget)
        {
            // The cast is what moves the call up one level. Without it, overload resolution would
            // pick this same overload again and recurse without end. The same holds for every
            // forwarding call below.
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(Interfaces.IAbstractServerWebWidget widget)
        {
            Visit((Interfaces.IAbstractWebWidget)widget);
        }

        public virtual void Visit(Interfaces.IAbstractNRWebWidget widget)
        {
            // Server and NR chains meet here, so an override of Visit(IAbstractWebWidget) sees
            // both families but none of the SMS or tutorial widgets.
            Visit((Interfaces.IAbstractWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget widget)
        {
            // ICustomPlaceholderWidget, IIfBranch, IPlaceholderArgument and the row and cell
            // chains go to IAbstractServerWebWidget without passing through here. An override of
            // this overload does not see them.
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ICustomPlaceholderWidget widget)
        {
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ICustomWidget widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation widget)
        {
            // Three edit-record levels stack here: AndValidation reaches WithParentEditRecord,
            // which reaches IAbstractTopLevelWidget. IRadioButton and IInputFilename enter at the
            // middle level, so an override of the AndValidation overload does not see them.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractInput widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget widget)
        {
            // Submit widgets join the edit-record chain rather than a separate one. IButton and
            // ILink come through here; IEmailLink does not.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTable widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractSingleRecordTable widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTable)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractRow widget)
        {
            // IAbstractRow takes ITableRow directly, and takes the header, data, edit-record and
            // show-record rows through IAbstractTableRecordsRow or IAbstractSingleRecordRow.
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractSingleRecordRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractCell widget)
        {
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractCell)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractTableRecordsCell widget)
        {
            // Table-records cells skip the row-span level. They reach IAbstractCellWithColumnSpan
            // directly, while single-record cells and ITableCell pass through
            // IAbstractCellWithColumnAndRowSpan first.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractSingleRecordCell widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IText widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IComment widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractContainer widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IContainer widget)
        {
            // IContainer and IEmailContainer share IAbstractContainer, so one override there
            // covers both.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractContainer)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEmailContainer widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractContainer)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IInlineExpression widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IIf widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IIfBranch widget)
        {
            // An If and its branches take different routes. The branch skips
            // IAbstractTopLevelWidget, so an override there sees IIf but not IIfBranch.
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEditRecord widget)
        {
            // Trace for IEditRecord: IAbstractSingleRecordTable, IAbstractTable,
            // IAbstractTopLevelWidget, IAbstractServerWebWidget, IAbstractWebWidget, IWidget. That
            // makes seven overloads, counting its own.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordTable)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEditRecordRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEditRecordCell widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordCell)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IShowRecord widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordTable)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IShowRecordRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IShowRecordCell widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSingleRecordCell)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRecords widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTable)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow widget)
        {
            // Header and data rows meet at IAbstractTableRecordsRow, and header and data cells
            // meet at IAbstractTableRecordsCell. One override at either level covers both kinds.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRecordsDataRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTableRecordsCell)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRecordsDataCell widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTableRecordsCell)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IListRecords widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IInput widget)
        {
            // Trace for IInput: IAbstractInput, then the AndValidation, WithParentEditRecord and
            // top-level overloads, then IAbstractServerWebWidget, IAbstractWebWidget and IWidget.
            // IInputPassword follows the same path.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractInput)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IInputPassword widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractInput)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ICheckBox widget)
        {
            // ICheckBox, IComboBox and IListBox enter at the AndValidation level without passing
            // through IAbstractInput. An override of Visit(IAbstractInput) sees only IInput and
            // IInputPassword.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IRadioButton widget)
        {
            // IRadioButton skips the AndValidation level, unlike ICheckBox.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IComboBox widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IListBox widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IInputFilename widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IButton widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ILink widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEmailLink widget)
        {
            // IEmailLink goes straight to the top-level overload, so an override of
            // IAbstractSubmitWidget does not see it.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IImage widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IPlaceholder widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IPlaceholderArgument widget)
        {
            Visit((Interfaces.IAbstractServerWebWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance widget)
        {
            // IEmailWebBlockInstance and IWebBlockInstance share this level. The NR
            // IWebBlockInstance is a different type and never reaches it.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IEmailWebBlockInstance widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.IWebBlockInstance widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITable widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractTable)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableRow widget)
        {
            Visit((Interfaces.WebWidgetInterfaces.IAbstractRow)widget);
        }

        public virtual void Visit(Interfaces.WebWidgetInterfaces.ITableCell widget)
        {
            // Trace for ITableCell: IAbstractCellWithColumnAndRowSpan,
            // IAbstractCellWithColumnSpan, IAbstractCell, IAbstractServerWebWidget,
            // IAbstractWebWidget, IWidget.
            Visit((Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget widget)
        {
            // NR interfaces share names with web interfaces but are different types, so an
            // override of one family's IText or IIf does not see the other's. The NR chain ends at
            // IAbstractNRWebWidget instead of IAbstractServerWebWidget.
            Visit((Interfaces.IAbstractNRWebWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget widget)
        {
            // The NR custom placeholder, placeholder argument and If branch go straight to
            // IAbstractNRWebWidget and skip the NR top-level overload.
            Visit((Interfaces.IAbstractNRWebWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IPlaceholder widget)
        {
            Visit((Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument widget)
        {
            Visit((Interfaces.IAbstractNRWebWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.ICustomWidget widget)
        {
            Visit((Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IText widget)
        {
            Visit((Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IWebBlockInstance widget)
        {
            Visit((Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IIf widget)
        {
            Visit((Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget)widget);
        }

        public virtual void Visit(Interfaces.NRWebWidgetInterfaces.IIfBranch widget)
        {
            Visit((Interfaces.IAbstractNRWebWidget)widget);
        }

        // Specific SMS widgets
        public virtual void Visit(SMSWidgets.AbstractTopLevelWidget widget)
        {
            // SMS and tutorial chains go from their own AbstractTopLevelWidget straight to IWidget
            // and skip every web level. The only overload that widgets of every family reach is
            // Visit(IWidget).
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(SMSWidgets.Text widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(SMSWidgets.Paragraph widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(SMSWidgets.InlineExpression widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(SMSWidgets.If widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(SMSWidgets.IfBranch widget)
        {
            // As with the web and NR branches, the SMS IfBranch skips its family's top-level
            // overload.
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(SMSWidgets.ShowRecord widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(SMSWidgets.ListRecords widget)
        {
            Visit((SMSWidgets.AbstractTopLevelWidget)widget);
        }

        // Specific Tutorial widgets
        public virtual void Visit(TutorialWidgets.AbstractTopLevelWidget widget)
        {
            // Mirrors the SMS entry point: tutorial top-level widgets reach IWidget directly.
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.Text widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.InlineExpression widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.If widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.IfBranch widget)
        {
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.SubTasksContainer widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.SubTask widget)
        {
            // SubTask, like ListItem and IfBranch, bypasses the tutorial top-level overload. An
            // override there sees SubTasksContainer and List but not their children.
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.List widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.ListItem widget)
        {
            Visit((Interfaces.IWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.AbstractContainer widget)
        {
            // This AbstractContainer is the tutorial one, not the web IAbstractContainer.
            // ToolTipContainer and HighlightContainer meet here, and web containers never do.
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.ToolTipContainer widget)
        {
            Visit((TutorialWidgets.AbstractContainer)widget);
        }

        public virtual void Visit(TutorialWidgets.HighlightContainer widget)
        {
            Visit((TutorialWidgets.AbstractContainer)widget);
        }

        public virtual void Visit(TutorialWidgets.Icon widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.Comment widget)
        {
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.AbstractLink widget)
        {
            // PDFLink, Link and TutorialLink all meet at AbstractLink before the tutorial
            // top-level overload.
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }

        public virtual void Visit(TutorialWidgets.PDFLink widget)
        {
            Visit((TutorialWidgets.AbstractLink)widget);
        }

        public virtual void Visit(TutorialWidgets.Link widget)
        {
            Visit((TutorialWidgets.AbstractLink)widget);
        }

        public virtual void Visit(TutorialWidgets.TutorialLink widget)
        {
            Visit((TutorialWidgets.AbstractLink)widget);
        }

        public virtual void Visit(TutorialWidgets.Image widget)
        {
            // The web IImage is a different type, so the two image kinds share no overload below
            // IWidget.
            Visit((TutorialWidgets.AbstractTopLevelWidget)widget);
        }
    }
}
