/* ==================================================================
 * This file was generated automatically, please do not modify it!
 * ================================================================== */

namespace ServiceStudio.Model {
    public abstract partial class RecursiveVisitor {
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestFlows.TestCase obj) {
            // The explicit upcast picks the more general overload. C# chooses an overload by the
            // argument's compile-time type, so calling OnEnter(obj) while obj is still typed as
            // TestCase would bind to this same method and recurse until the stack overflows. The
            // upcast cannot fail, and a null obj is passed on as null.
            return this.OnEnter((ServiceStudio.Model.TestFlows.AbstractTestCase)obj);
        }

        /// <summary>
        /// Leaving a TestCase goes to the same AbstractTestCase level that entering uses, so enter
        /// and exit stay paired. If one of the pair were sent elsewhere, a general handler could
        /// see an exit without the matching enter, or the reverse.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestFlows.TestCase obj) {
            // Exit returns nothing, so the general handler's side effects are the only outcome. As
            // on enter, removing the cast would make this method call itself.
            this.OnExit((ServiceStudio.Model.TestFlows.AbstractTestCase)obj);
        }

        /// <summary>
        /// TestCaseInsideFolder shares the AbstractTestCase handler with TestCase, so a visitor
        /// that overrides only that general overload treats both kinds alike. The VisitorResult it
        /// produces comes back unchanged to whoever called this method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestFlows.TestCaseInsideFolder obj) {
            return this.OnEnter((ServiceStudio.Model.TestFlows.AbstractTestCase)obj);
        }

        /// <summary>
        /// The exit for TestCaseInsideFolder mirrors its enter and reaches the same
        /// AbstractTestCase handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestFlows.TestCaseInsideFolder obj) {
            this.OnExit((ServiceStudio.Model.TestFlows.AbstractTestCase)obj);
        }

        /// <summary>
        /// Setup, TearDown and TestStub each route to the AbstractTestFlow overload. None of them
        /// passes through the AbstractTestCase level, so an override of the test-case handler is
        /// not reached from these three types.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestFlows.Setup obj) {
            // The result is whatever the AbstractTestFlow handler returns, passed back without
            // change, so that handler decides the outcome for Setup unless this method is
            // overridden.
            return this.OnEnter((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// Setup exit stops at the same AbstractTestFlow level as its enter, keeping the pair
        /// symmetric.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestFlows.Setup obj) {
            this.OnExit((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// TearDown joins Setup at the AbstractTestFlow handler, so one override there covers both
        /// unless a per-type override intercepts first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestFlows.TearDown obj) {
            return this.OnEnter((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// TearDown exit mirrors its enter at the AbstractTestFlow level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestFlows.TearDown obj) {
            this.OnExit((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// TestStub is the third type that shares the AbstractTestFlow handler, making that
        /// overload the single place to treat all three flow kinds together.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestFlows.TestStub obj) {
            return this.OnEnter((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// TestStub exit reaches AbstractTestFlow, just as its enter does.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestFlows.TestStub obj) {
            this.OnExit((ServiceStudio.Model.TestFlows.AbstractTestFlow)obj);
        }

        /// <summary>
        /// AbstractAssert goes straight to the AbstractNode overload and forms the middle step of a
        /// two-hop chain: Assert and DataAssert pass through here before reaching AbstractNode. An
        /// override at either level therefore catches both assert types.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestNodes.AbstractAssert obj) {
            // Worked chain: OnEnter(Assert) calls OnEnter(AbstractAssert), which calls
            // OnEnter(AbstractNode). If a subclass overrides OnEnter(AbstractAssert) without
            // calling base, the AbstractNode handler is never reached for asserts.
            return this.OnEnter((ServiceStudio.Model.AbstractNode)obj);
        }

        /// <summary>
        /// Exit for asserts takes the same two-hop path to AbstractNode as enter.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestNodes.AbstractAssert obj) {
            this.OnExit((ServiceStudio.Model.AbstractNode)obj);
        }

        /// <summary>
        /// Assert is one hop below AbstractAssert, so it reaches the AbstractNode handler only
        /// after passing the AbstractAssert overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestNodes.Assert obj) {
            return this.OnEnter((ServiceStudio.Model.TestNodes.AbstractAssert)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestNodes.Assert obj) {
            this.OnExit((ServiceStudio.Model.TestNodes.AbstractAssert)obj);
        }

        /// <summary>
        /// DataAssert shares the AbstractAssert step with Assert, so assert-wide handling written
        /// there applies to both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestNodes.DataAssert obj) {
            return this.OnEnter((ServiceStudio.Model.TestNodes.AbstractAssert)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestNodes.DataAssert obj) {
            this.OnExit((ServiceStudio.Model.TestNodes.AbstractAssert)obj);
        }

        /// <summary>
        /// ExecuteQuery goes to AbstractNode directly and skips the AbstractAssert level. Handlers
        /// written for asserts do not see it, while an AbstractNode override sees it together with
        /// every assert.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TestNodes.ExecuteQuery obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractNode)obj);
        }

        /// <summary>
        /// ExecuteQuery exit also skips the assert level, matching its enter.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TestNodes.ExecuteQuery obj) {
            this.OnExit((ServiceStudio.Model.AbstractNode)obj);
        }

        /// <summary>
        /// AbstractTheme forwards to the AbstractObject overload, the common root that
        /// ReferenceWebFlow and the metadata types also reach in this file. Overriding
        /// OnEnter(AbstractObject) therefore intercepts themes, web flows and metadata alike,
        /// unless a more specific override stops the chain first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.AbstractTheme obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// Theme exits reach AbstractObject by the same route as their enters.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.NewRuntime.AbstractTheme obj) {
            this.OnExit((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// For a Theme the chain is Theme, then AbstractTheme, then AbstractObject, so three calls
        /// are made before the most general handler runs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.Theme obj) {
            return this.OnEnter((ServiceStudio.Model.NewRuntime.AbstractTheme)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.NewRuntime.Theme obj) {
            this.OnExit((ServiceStudio.Model.NewRuntime.AbstractTheme)obj);
        }

        /// <summary>
        /// ReferenceTheme shares the AbstractTheme step with Theme, so theme-wide logic placed
        /// there covers both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.ReferenceTheme obj) {
            return this.OnEnter((ServiceStudio.Model.NewRuntime.AbstractTheme)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.NewRuntime.ReferenceTheme obj) {
            this.OnExit((ServiceStudio.Model.NewRuntime.AbstractTheme)obj);
        }

        /// <summary>
        /// ReferenceWebFlow has no intermediate level and goes straight to AbstractObject. Only a
        /// direct override of this method separates it from other objects.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.ReferenceWebFlow obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// ReferenceWebFlow exit goes directly to AbstractObject as well.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.NewRuntime.ReferenceWebFlow obj) {
            this.OnExit((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// AbstractMetadata is the shared stop for the five concrete metadata kinds below.
        /// Overriding it lets one method handle binary, text, boolean, numeric and date-time
        /// metadata together before control reaches AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.AbstractMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// Metadata exits converge on the AbstractMetadata exit handler in the same way as enters.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.AbstractMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractObject)obj);
        }

        /// <summary>
        /// BinaryMetadata is a one-hop forward into AbstractMetadata. The chain to the root is
        /// BinaryMetadata, then AbstractMetadata, then AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BinaryMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractMetadata)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BinaryMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractMetadata)obj);
        }

        /// <summary>
        /// TextMetadata follows the same single hop into AbstractMetadata as BinaryMetadata.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.TextMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractMetadata)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.TextMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractMetadata)obj);
        }

        /// <summary>
        /// BooleanMetadata is forwarded to AbstractMetadata like the other metadata kinds.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.BooleanMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractMetadata)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.BooleanMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractMetadata)obj);
        }

        /// <summary>
        /// NumericMetadata is forwarded to AbstractMetadata, which keeps all metadata types on one
        /// shared handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.NumericMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractMetadata)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.NumericMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractMetadata)obj);
        }

        /// <summary>
        /// DateTimeMetadata is the last of the five metadata kinds sent to the AbstractMetadata
        /// handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.DateTimeMetadata obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractMetadata)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.DateTimeMetadata obj) {
            this.OnExit((ServiceStudio.Model.AbstractMetadata)obj);
        }

        /// <summary>
        /// AbstractReferenceWebWidget forwards to AbstractReferenceWidget, the most general widget
        /// overload called in this file. Every reference web widget type below eventually reaches
        /// that overload if no override stops the chain on the way.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.AbstractReferenceWebWidget obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceWidget)obj);
        }

        /// <summary>
        /// Web widget exits climb the same route to AbstractReferenceWidget as the enters.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.AbstractReferenceWebWidget obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceServerWebWidget and AbstractReferenceNRWebWidget both land on
        /// AbstractReferenceWebWidget. They are the two direct branches under it in this file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.AbstractReferenceServerWebWidget obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.AbstractReferenceServerWebWidget obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceWebWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceNRWebWidget goes to AbstractReferenceWebWidget without passing the
        /// server-widget level, so server-widget overrides do not see it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.AbstractReferenceNRWebWidget obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.AbstractReferenceNRWebWidget obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceWebWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceTopLevelWidget sits under the server web widget level. The many
        /// concrete widgets routed to it therefore pass through that server level and then the
        /// web-widget level before reaching AbstractReferenceWidget.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// ReferenceCustomPlaceholderWidget goes to the server level directly and bypasses the
        /// top-level step, so OnEnter(AbstractReferenceTopLevelWidget) overrides are not reached
        /// for it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// ReferenceCustomWidget is handled as a top-level widget. Its full chain is
        /// ReferenceCustomWidget, then AbstractReferenceTopLevelWidget, then the server, web and
        /// general widget levels, five calls in all.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceCustomWidget obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// The WithParentEditRecord level forwards to the top-level widget handler. Submit widgets,
        /// radio buttons, filename inputs and the validation level all pass through here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// The validation level narrows WithParentEditRecord one step further. Inputs, check boxes,
        /// combo boxes and list boxes pass through it, while radio buttons, submit widgets and
        /// filename inputs go around it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        /// <summary>
        /// AbstractReferenceInput hangs under the validation level. Worked chain for a
        /// ReferenceInput: ReferenceInput, AbstractReferenceInput, the validation level, the
        /// WithParentEditRecord level, top-level, server, web, then AbstractReferenceWidget, eight
        /// overloads in all, any of which an override can stop.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        /// <summary>
        /// AbstractReferenceSubmitWidget hangs under WithParentEditRecord, not under the validation
        /// level. Buttons and links routed here never reach a validation override.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        /// <summary>
        /// AbstractReferenceTable is the shared step for record-list tables and single-record
        /// tables before the top-level handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTable obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTable obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceSingleRecordTable is one level below AbstractReferenceTable.
        /// ReferenceEditRecord and ReferenceShowRecord pass here first, then through the table
        /// level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTable)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTable)obj);
        }

        /// <summary>
        /// AbstractReferenceRow goes directly to the server level rather than top-level, so rows
        /// are not seen by top-level widget overrides.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceRow obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceRow obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// Rows of record tables share the AbstractReferenceRow step with single-record rows.
        /// Header and data rows reach it through this level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceRow)obj);
        }

        /// <summary>
        /// AbstractReferenceSingleRecordRow is the row level for edit-record and show-record rows,
        /// one hop above AbstractReferenceRow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceRow)obj);
        }

        /// <summary>
        /// AbstractReferenceCell, like rows, goes straight to the server level and skips top-level
        /// widget handling.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceCell obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceCell obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceCellWithColumnSpan is the branch point for cell chains. Record-table
        /// cells and the column-and-row-span cells both pass through it to AbstractReferenceCell.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceCell)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceCell)obj);
        }

        /// <summary>
        /// Record-table cells sit under the column-span level. A ReferenceTableRecordsDataCell
        /// takes the route data cell, table-records cell, column-span cell, cell, then server, web
        /// and general widget levels, seven calls in all.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan)obj);
        }

        /// <summary>
        /// AbstractReferenceCellWithColumnAndRowSpan adds a step between single-record cells and
        /// the column-span level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpan obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpan obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnSpan)obj);
        }

        /// <summary>
        /// AbstractReferenceSingleRecordCell is the shared step for edit-record and show-record
        /// cells on the way to the column-and-row-span handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpan)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpan)obj);
        }

        /// <summary>
        /// ReferenceText is a direct top-level widget, with no intermediate abstract level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceText obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceText obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// AbstractReferenceContainer is the shared step for ReferenceContainer and
        /// ReferenceEmailContainer before the top-level handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferenceContainer reaches top-level only through AbstractReferenceContainer, so
        /// container-wide logic placed there applies to it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceContainer obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceContainer obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceContainer)obj);
        }

        /// <summary>
        /// ReferenceEmailContainer shares the AbstractReferenceContainer step with
        /// ReferenceContainer.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceEmailContainer obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceEmailContainer obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceContainer)obj);
        }

        /// <summary>
        /// ReferenceInlineExpression is forwarded directly to the top-level widget handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceInlineExpression obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceInlineExpression obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferenceIf is handled at top-level, while ReferenceIfBranch below goes to the server
        /// level. An override of OnEnter(AbstractReferenceTopLevelWidget) therefore sees the If but
        /// not its branches.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceIf obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceIf obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferenceIfBranch skips the top-level step and reaches AbstractReferenceServerWebWidget
        /// directly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceIfBranch obj) {
            return this.OnEnter((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceIfBranch obj) {
            this.OnExit((ServiceStudio.Model.AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// ReferenceEditRecord passes through the single-record table level and then the table
        /// level before reaching top-level handling.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceEditRecord obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceEditRecord obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable)obj);
        }

        /// <summary>
        /// ReferenceEditRecordRow shares the single-record row step with ReferenceShowRecordRow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceEditRecordRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceEditRecordRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow)obj);
        }

        /// <summary>
        /// ReferenceEditRecordCell enters the single-record cell chain, which runs up through the
        /// row-span and column-span levels to AbstractReferenceCell.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceEditRecordCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceEditRecordCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell)obj);
        }

        /// <summary>
        /// ReferenceShowRecord shares the single-record table step with ReferenceEditRecord, so one
        /// override there covers both record forms.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceShowRecord obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceShowRecord obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTable)obj);
        }

        /// <summary>
        /// ReferenceShowRecordRow takes the same single-record row route as the edit-record row.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceShowRecordRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceShowRecordRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow)obj);
        }

        /// <summary>
        /// ReferenceShowRecordCell joins the edit-record cell at the single-record cell handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceShowRecordCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceShowRecordCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordCell)obj);
        }

        /// <summary>
        /// ReferenceTableRecords goes straight to the table level and skips the single-record table
        /// step.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceTableRecords obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTable)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceTableRecords obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTable)obj);
        }

        /// <summary>
        /// Header rows of record tables pass through the table-records row step, then the generic
        /// row level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow)obj);
        }

        /// <summary>
        /// Data rows share the table-records row step with header rows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsDataRow obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsDataRow obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsRow)obj);
        }

        /// <summary>
        /// Header cells pass through the table-records cell step, then the column-span level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsHeaderCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell)obj);
        }

        /// <summary>
        /// Data cells share the table-records cell step with header cells.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsDataCell obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceTableRecordsDataCell obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTableRecordsCell)obj);
        }

        /// <summary>
        /// ReferenceListRecords is a direct top-level widget and does not pass through the table
        /// levels that ReferenceTableRecords uses.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceListRecords obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceListRecords obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferenceInput shares the AbstractReferenceInput step with ReferenceInputPassword.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceInput obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceInput obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj);
        }

        /// <summary>
        /// ReferenceInputPassword reaches the validation level through AbstractReferenceInput,
        /// exactly as ReferenceInput does.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceInputPassword obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceInputPassword obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj);
        }

        /// <summary>
        /// ReferenceCheckBox skips the AbstractReferenceInput step and goes straight to the
        /// validation level. Input-specific overrides do not see check boxes.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceCheckBox obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceCheckBox obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        /// <summary>
        /// ReferenceRadioButton goes to the WithParentEditRecord level and never passes through the
        /// validation handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceRadioButton obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceRadioButton obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        /// <summary>
        /// ReferenceComboBox is forwarded straight to the validation level, as check boxes are.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceComboBox obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceComboBox obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        /// <summary>
        /// ReferenceListBox joins combo boxes and check boxes at the validation level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceListBox obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceListBox obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)obj);
        }

        /// <summary>
        /// ReferenceInputFilename goes to WithParentEditRecord and bypasses both the validation and
        /// the AbstractReferenceInput levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceInputFilename obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceInputFilename obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord)obj);
        }

        /// <summary>
        /// ReferenceButton reaches the WithParentEditRecord level through the submit widget step.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceButton obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceButton obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget)obj);
        }

        /// <summary>
        /// ReferenceLink shares the submit widget step with ReferenceButton.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceLink obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceLink obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceSubmitWidget)obj);
        }

        /// <summary>
        /// ReferenceEmailLink goes directly to top-level and does not pass through the submit
        /// widget step that ReferenceLink uses.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceEmailLink obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceEmailLink obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferenceImage is forwarded directly to the top-level widget handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferenceImage obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ServiceStudio.Model.WebWidgets.ReferenceImage obj) {
            this.OnExit((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// ReferencePlaceholder is handled as a plain top-level widget. This differs from
        /// ReferenceCustomPlaceholderWidget, which goes to the server level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ServiceStudio.Model.WebWidgets.ReferencePlaceholder obj) {
            return this.OnEnter((ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }
    }
}
