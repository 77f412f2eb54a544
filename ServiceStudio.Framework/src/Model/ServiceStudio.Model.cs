/*
 * Routes each specific model type up its type hierarchy by giving it default OnEnter and OnExit
 * overloads. Every overload casts its argument to one base type and calls the overload for that
 * base, so a node passes through a chain of ever more general handlers that ends at the
 * AbstractNode, AbstractObject or data-set overloads. A subclass overrides only the levels it
 * cares about, and an override at a base level also catches every derived type whose own overloads
 * are left alone. OnEnter returns whatever VisitorResult the overload it forwards to returns,
 * while OnExit returns nothing. C# picks the first overload from the argument's static type at the
 * call site, so routing only climbs from there. DebuggerNonUserCode makes the debugger step over
 * these forwarding bodies.
 */
#region Visitor

namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
        // Special
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.FeedbackMessage obj) { OnExit((AbstractNode)obj); }

        // Nodes
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.TriggerEvent obj) { return OnEnter((AbstractNode)obj); }
        /// <summary>
        /// OnExit for TriggerEvent goes straight to the AbstractNode overload. The cast is what
        /// makes this a forward rather than a call to itself: without it, C# would bind obj to this
        /// same most specific overload and recurse until the stack overflows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.TriggerEvent obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// Web content nodes add one level before the content-node handlers:
        /// OnEnter(AbstractWebContentNode) forwards to OnEnter(AbstractContentNode). Overriding the
        /// latter therefore covers web screens, blocks and email screens, unless a more specific
        /// overload is overridden.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.AbstractWebContentNode obj) { return OnEnter((NRNodes.AbstractContentNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.AbstractWebContentNode obj) { OnExit((NRNodes.AbstractContentNode)obj); }
        /// <summary>
        /// EmailScreen skips this interactive level and forwards straight to
        /// AbstractWebContentNode. An override here sees WebScreen and WebBlock but never
        /// EmailScreen.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.AbstractWebInteractiveContentNode obj) { return OnEnter((NRNodes.AbstractWebContentNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.AbstractWebInteractiveContentNode obj) { OnExit((NRNodes.AbstractWebContentNode)obj); }
        /// <summary>
        /// Worked chain for a WebScreen: OnEnter(WebScreen) calls
        /// OnEnter(AbstractWebInteractiveContentNode), which calls OnEnter(AbstractWebContentNode),
        /// which calls OnEnter(AbstractContentNode). Handling happens at the first of these a
        /// subclass overrides, and the VisitorResult it returns travels back unchanged. An override
        /// that still wants the more general handling must call base, which resumes the chain from
        /// that level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.WebScreen obj) { return OnEnter((NRNodes.AbstractWebInteractiveContentNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.WebScreen obj) { OnExit((NRNodes.AbstractWebInteractiveContentNode)obj); }
        /// <summary>
        /// WebBlock takes the same route as WebScreen, so by default both end at the same
        /// interactive-content handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.WebBlock obj) { return OnEnter((NRNodes.AbstractWebInteractiveContentNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.WebBlock obj) { OnExit((NRNodes.AbstractWebInteractiveContentNode)obj); }
        /// <summary>
        /// EmailScreen's OnEnter and OnExit both bypass the interactive level, so enter and exit
        /// notifications for this type reach handlers at the same levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.EmailScreen obj) { return OnEnter((NRNodes.AbstractWebContentNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.EmailScreen obj) { OnExit((NRNodes.AbstractWebContentNode)obj); }
        /// <summary>
        /// SendEmail and WebExternalSite go directly to the AbstractNode handlers, with no
        /// intermediate abstract level in their chains.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.SendEmail obj) { return OnEnter((AbstractNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.SendEmail obj) { OnExit((AbstractNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.WebExternalSite obj) { return OnEnter((AbstractNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.WebExternalSite obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// WebScreenDataSet joins the data-set chain rather than the node chain, so an override of
        /// OnEnter(Nodes.AbstractDataSet) also receives screen data sets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.WebScreenDataSet obj) { return OnEnter((Nodes.AbstractDataSet)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.WebScreenDataSet obj) { OnExit((Nodes.AbstractDataSet)obj); }
        /// <summary>
        /// Download calls land on the AbstractTerminalNode overloads, so logic written for terminal
        /// nodes also applies to downloads unless these two overloads are overridden.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRNodes.Download obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRNodes.Download obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        /// <summary>
        /// RecordListToExcelAttribute goes to the AbstractObject handlers rather than to any node
        /// handler, so node-level overrides never see it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(RecordListToExcelAttribute obj) { return OnEnter((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(RecordListToExcelAttribute obj) { OnExit((AbstractObject)obj); }

        // Process
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.AbstractProcessActivity obj) { return OnEnter((AbstractNode)obj); }
        /// <summary>
        /// Every process activity in this section reaches OnEnter and OnExit(AbstractNode) through
        /// this level. That makes it the single place to hook all of them at once.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.AbstractProcessActivity obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// Named activities add a level under AbstractProcessActivity, which Start and End skip. An
        /// override here sees Activity, Decision, HumanActivity, WaitActivity, ExecuteProcess,
        /// ConditionalStart and SendEmailActivity, but not Start or End.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.AbstractNamedProcessActivity obj) { return OnEnter((ProcessNodes.AbstractProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.AbstractNamedProcessActivity obj) { OnExit((ProcessNodes.AbstractProcessActivity)obj); }
        /// <summary>
        /// Start forwards to the general process-activity overload, two steps away from
        /// AbstractNode.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.Start obj) { return OnEnter((ProcessNodes.AbstractProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.Start obj) { OnExit((ProcessNodes.AbstractProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.End obj) { return OnEnter((ProcessNodes.AbstractProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.End obj) { OnExit((ProcessNodes.AbstractProcessActivity)obj); }
        /// <summary>
        /// Example chain for Activity: OnEnter(Activity) goes to
        /// OnEnter(AbstractNamedProcessActivity), then to OnEnter(AbstractProcessActivity), then to
        /// OnEnter(AbstractNode). That is three forwards before the node-level handler runs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.Activity obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.Activity obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.Decision obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.Decision obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.HumanActivity obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.HumanActivity obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.WaitActivity obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.WaitActivity obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.ExecuteProcess obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.ExecuteProcess obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        /// <summary>
        /// ConditionalStart is routed through the named-activity level, not alongside Start, so an
        /// override written for Start does not catch it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.ConditionalStart obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.ConditionalStart obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ProcessNodes.SendEmailActivity obj) { return OnEnter((ProcessNodes.AbstractNamedProcessActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ProcessNodes.SendEmailActivity obj) { OnExit((ProcessNodes.AbstractNamedProcessActivity)obj); }

        // References
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceActivity obj) { return OnEnter((AbstractObject)obj); }
        /// <summary>
        /// Reference activities form their own chain ending at AbstractObject, not AbstractNode, so
        /// process-node overrides never receive them.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceActivity obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Each of the three reference activity types below forwards to AbstractReferenceActivity,
        /// which is the common override point for all of them.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceHumanActivity obj) { return OnEnter((AbstractReferenceActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceHumanActivity obj) { OnExit((AbstractReferenceActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceWaitActivity obj) { return OnEnter((AbstractReferenceActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceWaitActivity obj) { OnExit((AbstractReferenceActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceConditionalStart obj) { return OnEnter((AbstractReferenceActivity)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceConditionalStart obj) { OnExit((AbstractReferenceActivity)obj); }
        /// <summary>
        /// Each ReferenceWebScreen type, this one and the NewRuntime one, goes straight to
        /// AbstractObject with no shared intermediate level. Handling both takes two overrides, or
        /// an AbstractObject override that checks the type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceWebScreen obj) { return OnEnter((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceWebScreen obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// The fully qualified NewRuntime name separates this overload from the ReferenceWebScreen
        /// one above. Since both overloads coexist, they take different types, and C# picks between
        /// them by the argument's declared type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.ReferenceWebScreen obj) { return OnEnter((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ServiceStudio.Model.NewRuntime.ReferenceWebScreen obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Exception-handling-flow references do share an abstract level, unlike the screen
        /// references above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceFlowExceptionHandlingFlow obj) { return OnEnter((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceFlowExceptionHandlingFlow obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Both ReferenceFlowExceptionHandlingFlow types, the unqualified one and the NewRuntime
        /// one, meet at AbstractReferenceFlowExceptionHandlingFlow, so one override there handles
        /// both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceFlowExceptionHandlingFlow obj) { return OnEnter((AbstractReferenceFlowExceptionHandlingFlow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceFlowExceptionHandlingFlow obj) { OnExit((AbstractReferenceFlowExceptionHandlingFlow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.ReferenceFlowExceptionHandlingFlow obj) { return OnEnter((AbstractReferenceFlowExceptionHandlingFlow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ServiceStudio.Model.NewRuntime.ReferenceFlowExceptionHandlingFlow obj) { OnExit((AbstractReferenceFlowExceptionHandlingFlow)obj); }
        /// <summary>
        /// Web block references follow the same pattern: AbstractReferenceWebBlock collects both
        /// concrete reference types before handing off to AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceWebBlock obj) { return OnEnter((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceWebBlock obj) { OnExit((AbstractObject)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceWebBlock obj) { return OnEnter((AbstractReferenceWebBlock)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ReferenceWebBlock obj) { OnExit((AbstractReferenceWebBlock)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(ServiceStudio.Model.NewRuntime.ReferenceWebBlock obj) { return OnEnter((AbstractReferenceWebBlock)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(ServiceStudio.Model.NewRuntime.ReferenceWebBlock obj) { OnExit((AbstractReferenceWebBlock)obj); }

        // WebEvents
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractBuiltinWebWidgetEvent obj) { return OnEnter((AbstractObject)obj); }
        /// <summary>
        /// Built-in web widget events chain to AbstractObject. The levels below split into
        /// submit-style click events and ajax events.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractBuiltinWebWidgetEvent obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// LinkOnClick, EmailLinkOnClick and ButtonOnClick forward here, and this overload forwards
        /// to the built-in event level, so none of them pass through the ajax overloads.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent obj) { return OnEnter((AbstractBuiltinWebWidgetEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent obj) { OnExit((AbstractBuiltinWebWidgetEvent)obj); }
        /// <summary>
        /// AbstractAjaxEvent is reached both from the built-in ajax events and directly from
        /// WebWidgetEvents.EventHandler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.AbstractAjaxEvent obj) { return OnEnter((AbstractBuiltinWebWidgetEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.AbstractAjaxEvent obj) { OnExit((AbstractBuiltinWebWidgetEvent)obj); }
        /// <summary>
        /// OnChange, ContainerOnClick and OnNotify pass through this built-in ajax level, but
        /// EventHandler does not.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.AbstractBuiltinAjaxEvent obj) { return OnEnter((WebWidgetEvents.AbstractAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.AbstractBuiltinAjaxEvent obj) { OnExit((WebWidgetEvents.AbstractAjaxEvent)obj); }
        /// <summary>
        /// Example chain for OnChange: it goes to AbstractBuiltinAjaxEvent, then AbstractAjaxEvent,
        /// then AbstractBuiltinWebWidgetEvent, then AbstractObject, four forwards in all.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.OnChange obj) { return OnEnter((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.OnChange obj) { OnExit((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.ContainerOnClick obj) { return OnEnter((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.ContainerOnClick obj) { OnExit((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.OnNotify obj) { return OnEnter((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.OnNotify obj) { OnExit((WebWidgetEvents.AbstractBuiltinAjaxEvent)obj); }
        /// <summary>
        /// WebWidgetEvents.EventHandler skips the built-in ajax level. An override of
        /// OnEnter(AbstractBuiltinAjaxEvent) does not see it, while an override of
        /// OnEnter(AbstractAjaxEvent) does.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.EventHandler obj) { return OnEnter((WebWidgetEvents.AbstractAjaxEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.EventHandler obj) { OnExit((WebWidgetEvents.AbstractAjaxEvent)obj); }
        /// <summary>
        /// The click events below sit on the submit branch, while ContainerOnClick sits on the ajax
        /// branch, so overriding one branch leaves the other untouched.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.LinkOnClick obj) { return OnEnter((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.LinkOnClick obj) { OnExit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.EmailLinkOnClick obj) { return OnEnter((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.EmailLinkOnClick obj) { OnExit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgetEvents.ButtonOnClick obj) { return OnEnter((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgetEvents.ButtonOnClick obj) { OnExit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)obj); }

        // NRWebEvents
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.AbstractClientSideEvent obj) { return OnEnter((AbstractObject)obj); }
        /// <summary>
        /// Client-side events have a chain of their own, separate from the web widget events above,
        /// and the two families share no level before AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.AbstractClientSideEvent obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Lifecycle events sit under AbstractClientSideEvent. OnAfterFetch and
        /// NRWebWidgetEvents.EventHandler bypass this level and forward to AbstractClientSideEvent
        /// directly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.AbstractLifecycleEvent obj) { return OnEnter((NREvents.AbstractClientSideEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.AbstractLifecycleEvent obj) { OnExit((NREvents.AbstractClientSideEvent)obj); }
        /// <summary>
        /// Because OnAfterFetch skips the lifecycle level, an override of the lifecycle overload
        /// never receives it. Handling it along with lifecycle events needs an override at the
        /// client-side event level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnAfterFetch obj) { return OnEnter((NREvents.AbstractClientSideEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnAfterFetch obj) { OnExit((NREvents.AbstractClientSideEvent)obj); }
        /// <summary>
        /// OnInitialize, OnReady, OnRender, OnParametersChanged and OnDestroy all forward through
        /// the lifecycle level, so one override there covers all five.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnInitialize obj) { return OnEnter((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnInitialize obj) { OnExit((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnReady obj) { return OnEnter((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnReady obj) { OnExit((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnRender obj) { return OnEnter((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnRender obj) { OnExit((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnParametersChanged obj) { return OnEnter((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnParametersChanged obj) { OnExit((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NREvents.OnDestroy obj) { return OnEnter((NREvents.AbstractLifecycleEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NREvents.OnDestroy obj) { OnExit((NREvents.AbstractLifecycleEvent)obj); }
        /// <summary>
        /// This EventHandler is the NRWebWidgetEvents one, a different type from
        /// WebWidgetEvents.EventHandler. It joins the client-side chain, not the ajax one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(NRWebWidgetEvents.EventHandler obj) { return OnEnter((NREvents.AbstractClientSideEvent)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(NRWebWidgetEvents.EventHandler obj) { OnExit((NREvents.AbstractClientSideEvent)obj); }

        // Widgets
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractWidget obj) { return OnEnter((AbstractObject)obj); }
        /// <summary>
        /// AbstractWidget is the root of the widget chain and forwards to AbstractObject. Below it
        /// the hierarchy splits into reference and non-reference widgets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractWidget obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Reference widgets stop one level under AbstractWidget and pass through no web widget
        /// overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceWidget obj) { return OnEnter((AbstractWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceWidget obj) { OnExit((AbstractWidget)obj); }
        /// <summary>
        /// Non-reference widgets lead to AbstractReferenceableWidget, and from there to every web
        /// widget type shown below.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractNonReferenceWidget obj) { return OnEnter((AbstractWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractNonReferenceWidget obj) { OnExit((AbstractWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableWidget obj) { return OnEnter((AbstractNonReferenceWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableWidget obj) { OnExit((AbstractNonReferenceWidget)obj); }
        /// <summary>
        /// Both server web widgets and AbstractNRWebWidget forward to AbstractWebWidget, which
        /// makes it the lowest common override point for the two.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractWebWidget obj) { return OnEnter((AbstractReferenceableWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractWebWidget obj) { OnExit((AbstractReferenceableWidget)obj); }
        /// <summary>
        /// Server web widgets gather top-level widgets, placeholder widgets, rows and cells.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractServerWebWidget obj) { return OnEnter((AbstractWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractServerWebWidget obj) { OnExit((AbstractWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractNRWebWidget obj) { return OnEnter((AbstractWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(AbstractNRWebWidget obj) { OnExit((AbstractWebWidget)obj); }
        /// <summary>
        /// Example chain for a CustomWidget: it goes to AbstractTopLevelWidget,
        /// AbstractServerWebWidget, AbstractWebWidget, AbstractReferenceableWidget,
        /// AbstractNonReferenceWidget, AbstractWidget, then AbstractObject. That is seven forwards
        /// before the object-level handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractTopLevelWidget obj) { return OnEnter((AbstractServerWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractTopLevelWidget obj) { OnExit((AbstractServerWebWidget)obj); }
        /// <summary>
        /// CustomPlaceholderWidget is a server web widget but not a top-level one, so top-level
        /// overrides skip it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.CustomPlaceholderWidget obj) { return OnEnter((AbstractServerWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.CustomPlaceholderWidget obj) { OnExit((AbstractServerWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.CustomWidget obj) { return OnEnter((WebWidgets.AbstractTopLevelWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.CustomWidget obj) { OnExit((WebWidgets.AbstractTopLevelWidget)obj); }
        /// <summary>
        /// The edit-record levels nest: AbstractTopLevelWidgetWithParentEditRecordAndValidation
        /// forwards to AbstractTopLevelWidgetWithParentEditRecord, which forwards to
        /// AbstractTopLevelWidget.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) { return OnEnter((WebWidgets.AbstractTopLevelWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) { OnExit((WebWidgets.AbstractTopLevelWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation obj) { return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation obj) { OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj); }
        /// <summary>
        /// Inputs pass through the validation level, while submit widgets join one level higher at
        /// the plain edit-record level. An override of the validation overload therefore sees
        /// inputs but not submit widgets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractInput obj) { return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractInput obj) { OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractSubmitWidget obj) { return OnEnter((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractSubmitWidget obj) { OnExit((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj); }
        /// <summary>
        /// Tables are top-level widgets with no edit-record level, and AbstractSingleRecordTable
        /// adds one more level beneath AbstractTable.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractTable obj) { return OnEnter((WebWidgets.AbstractTopLevelWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractTable obj) { OnExit((WebWidgets.AbstractTopLevelWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractSingleRecordTable obj) { return OnEnter((WebWidgets.AbstractTable)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractSingleRecordTable obj) { OnExit((WebWidgets.AbstractTable)obj); }
        /// <summary>
        /// Rows are server web widgets outside the top-level chain, and both row kinds below
        /// forward to AbstractRow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractRow obj) { return OnEnter((AbstractServerWebWidget)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractRow obj) { OnExit((AbstractServerWebWidget)obj); }
        /// <summary>
        /// Table-records rows and single-record rows meet only at AbstractRow, so an override there
        /// is the common point for both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractTableRecordsRow obj) { return OnEnter((WebWidgets.AbstractRow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractTableRecordsRow obj) { OnExit((WebWidgets.AbstractRow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractSingleRecordRow obj) { return OnEnter((WebWidgets.AbstractRow)obj); }
        [System.Diagnostics.DebuggerNonUserCode] public virtual void OnExit(WebWidgets.AbstractSingleRecordRow obj) { OnExit((WebWidgets.AbstractRow)obj); }
        /// <summary>
        /// AbstractCell, like AbstractRow, forwards straight to AbstractServerWebWidget and
        /// bypasses the top-level chain.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebWidgets.AbstractCell obj) { return OnEnter((AbstractServerWebWidget)obj); }
    }
}
#endregion
