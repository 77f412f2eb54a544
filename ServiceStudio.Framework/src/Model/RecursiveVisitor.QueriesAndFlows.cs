/*
 * Supplies default enter and exit hooks for many model node types. Each hook only upcasts its
 * argument and calls the same hook for the next type up, so a visit climbs a fixed chain until it
 * reaches the AbstractException or AbstractObject overload. Overloads are picked by the argument's
 * static type, so the explicit casts are what move each call one step up. The value returned by
 * OnEnter passes back through every hop unchanged. Overriding one overload changes the result for
 * that type and for every type whose chain passes through it, unless a more specific override
 * stops the climb first.
 */
using System;
using BridaNia.RuntimeCommon;
using System.Diagnostics;
namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
        /// <summary>
        /// DebuggerNonUserCode makes a debugger with Just My Code step over these forwarding
        /// bodies, so stepping into a hook lands in whichever override does real work. The
        /// exception hooks end at AbstractException rather than AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractSystemException obj) { return OnEnter((AbstractException)obj); }
        /// <summary>
        /// The exit hook mirrors the enter hook's chain but returns nothing. An override of
        /// OnExit(AbstractSystemException) therefore also runs on exit for SystemException and
        /// UserRaisableSystemException.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractSystemException obj) { OnExit((AbstractException)obj); }
        /// <summary>
        /// The cast is required. Without it, obj keeps static type SystemException, overload
        /// resolution chooses this same method, and the call recurses until the stack overflows.
        /// With it, the chain runs SystemException to AbstractSystemException to AbstractException.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(SystemException obj) { return OnEnter((AbstractSystemException)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(SystemException obj) { OnExit((AbstractSystemException)obj); }
        /// <summary>
        /// UserRaisableSystemException shares the AbstractSystemException step with
        /// SystemException. The two can be told apart only by overriding one of their own
        /// overloads.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(UserRaisableSystemException obj) { return OnEnter((AbstractSystemException)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(UserRaisableSystemException obj) { OnExit((AbstractSystemException)obj); }
        /// <summary>
        /// UserException and RoleException skip the system layer and go straight to
        /// AbstractException, so overriding OnEnter(AbstractSystemException) does not affect them.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(UserException obj) { return OnEnter((AbstractException)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(UserException obj) { OnExit((AbstractException)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(RoleException obj) { return OnEnter((AbstractException)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(RoleException obj) { OnExit((AbstractException)obj); }
        /// <summary>
        /// From here on the chains end at the AbstractObject overload. Query records take two
        /// steps: SimpleQueryRecord or AdvancedQueryRecord to AbstractQueryRecord, then
        /// AbstractQueryRecord to AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractQueryRecord obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractQueryRecord obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// The argument's static type, not its runtime type, picks the overload. A caller holding
        /// an AbstractQueryRecord reference reaches OnEnter(AbstractQueryRecord) directly even when
        /// the object is a SimpleQueryRecord, and this overload is skipped.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(SimpleQueryRecord obj) { return OnEnter((AbstractQueryRecord)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(SimpleQueryRecord obj) { OnExit((AbstractQueryRecord)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AdvancedQueryRecord obj) { return OnEnter((AbstractQueryRecord)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AdvancedQueryRecord obj) { OnExit((AbstractQueryRecord)obj); }
        /// <summary>
        /// QueryCondition has no intermediate layer, so its hooks go straight to AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(QueryCondition obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(QueryCondition obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Order items form a two-level chain. QueryOrderByAttribute and QueryOrderByParameter both
        /// pass through AbstractQueryOrderItem, so one override there covers both ordering kinds.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractQueryOrderItem obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractQueryOrderItem obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(QueryOrderByAttribute obj) { return OnEnter((AbstractQueryOrderItem)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(QueryOrderByAttribute obj) { OnExit((AbstractQueryOrderItem)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(QueryOrderByParameter obj) { return OnEnter((AbstractQueryOrderItem)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(QueryOrderByParameter obj) { OnExit((AbstractQueryOrderItem)obj); }
        /// <summary>
        /// DataTable goes through AbstractDataTable first. Overriding the abstract overload
        /// therefore reaches DataTable nodes too, unless OnEnter(DataTable) is overridden without
        /// calling base.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractDataTable obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractDataTable obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DataTable obj) { return OnEnter((AbstractDataTable)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DataTable obj) { OnExit((AbstractDataTable)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AttributeReference obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AttributeReference obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// The three DataSetOperations types, AddSource, CombineSources and GroupBy, all funnel
        /// into AbstractTableOperation before AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractTableOperation obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractTableOperation obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Worked example: OnEnter(AddSource) calls OnEnter(AbstractTableOperation), which calls
        /// OnEnter(AbstractObject). Whatever VisitorResult that last call returns comes back out of
        /// OnEnter(AddSource) unchanged.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DataSetOperations.AddSource obj) { return OnEnter((AbstractTableOperation)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DataSetOperations.AddSource obj) { OnExit((AbstractTableOperation)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DataSetOperations.CombineSources obj) { return OnEnter((AbstractTableOperation)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DataSetOperations.CombineSources obj) { OnExit((AbstractTableOperation)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DataSetOperations.GroupBy obj) { return OnEnter((AbstractTableOperation)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DataSetOperations.GroupBy obj) { OnExit((AbstractTableOperation)obj); }
        /// <summary>
        /// DataSource, JoinCondition, Filter, AttributeSort and the four attribute kinds that
        /// follow each take a single step to AbstractObject. Only their own overload or the
        /// AbstractObject one can intercept them.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DataSource obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DataSource obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(JoinCondition obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(JoinCondition obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Filter obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Filter obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AttributeSort obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AttributeSort obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// CalculatedAttribute, GroupByAttribute, AggregateAttribute and DetailsAttribute share no
        /// common attribute overload here. Code that should treat all four alike must override each
        /// one, or AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(CalculatedAttribute obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(CalculatedAttribute obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(GroupByAttribute obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(GroupByAttribute obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AggregateAttribute obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AggregateAttribute obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(DetailsAttribute obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(DetailsAttribute obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Images, resources, scripts and script dependencies all follow one pattern: a concrete
        /// type and a Reference variant both forward to an Abstract base, which forwards to
        /// AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractImage obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractImage obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Image and ReferenceImage reach the same AbstractImage overload. To tell them apart, an
        /// override must sit on one of these two overloads rather than on the shared one.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Image obj) { return OnEnter((AbstractImage)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Image obj) { OnExit((AbstractImage)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ReferenceImage obj) { return OnEnter((AbstractImage)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ReferenceImage obj) { OnExit((AbstractImage)obj); }
        /// <summary>
        /// Locale is a one-step chain to AbstractObject and is not linked to the localized image
        /// chain below.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Locale obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Locale obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractLocalizedImage obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractLocalizedImage obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// LocalizedImage goes through AbstractLocalizedImage, not AbstractImage, so an override of
        /// OnEnter(AbstractImage) does not see localized images.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(LocalizedImage obj) { return OnEnter((AbstractLocalizedImage)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(LocalizedImage obj) { OnExit((AbstractLocalizedImage)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ReferenceLocalizedImage obj) { return OnEnter((AbstractLocalizedImage)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ReferenceLocalizedImage obj) { OnExit((AbstractLocalizedImage)obj); }
        /// <summary>
        /// Resource and ReferenceResource both take the AbstractResource step, which makes two hops
        /// in total before AbstractObject.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractResource obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractResource obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Resource obj) { return OnEnter((AbstractResource)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Resource obj) { OnExit((AbstractResource)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ReferenceResource obj) { return OnEnter((AbstractResource)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ReferenceResource obj) { OnExit((AbstractResource)obj); }
        /// <summary>
        /// Script dependencies and scripts are separate chains, so overriding
        /// OnEnter(AbstractScript) does not cover ScriptDependency or ReferenceScriptDependency.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractScriptDependency obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractScriptDependency obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ScriptDependency obj) { return OnEnter((AbstractScriptDependency)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ScriptDependency obj) { OnExit((AbstractScriptDependency)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ReferenceScriptDependency obj) { return OnEnter((AbstractScriptDependency)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ReferenceScriptDependency obj) { OnExit((AbstractScriptDependency)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractScript obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractScript obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Script obj) { return OnEnter((AbstractScript)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Script obj) { OnExit((AbstractScript)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(ReferenceScript obj) { return OnEnter((AbstractScript)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(ReferenceScript obj) { OnExit((AbstractScript)obj); }
        /// <summary>
        /// SMSPattern and SMSPatternToken each go straight to AbstractObject; a token is not routed
        /// through the pattern overload.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(SMSPattern obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(SMSPattern obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(SMSPatternToken obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(SMSPatternToken obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Flow chains are the deepest here, and all of them end in AbstractFlow and then
        /// AbstractObject. AbstractFlowWithScope sits between AbstractFlow and both the action
        /// flows and Process, while AbstractScreenFlow goes directly to AbstractFlow.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(AbstractFlow obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(AbstractFlow obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractFlowWithScope obj) { return OnEnter((AbstractFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractFlowWithScope obj) { OnExit((AbstractFlow)obj); }
        /// <summary>
        /// Overriding OnEnter(AbstractFlowWithScope) reaches every action flow and Process. It does
        /// not reach WebFlow or SMSFlow, whose chain passes through AbstractScreenFlow instead.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractActionFlow obj) { return OnEnter((Flows.AbstractFlowWithScope)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractActionFlow obj) { OnExit((Flows.AbstractFlowWithScope)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractScreenFlow obj) { return OnEnter((AbstractFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractScreenFlow obj) { OnExit((AbstractFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractServerScreenFlow obj) { return OnEnter((Flows.AbstractScreenFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractServerScreenFlow obj) { OnExit((Flows.AbstractScreenFlow)obj); }
        /// <summary>
        /// Action flows split at AbstractActionFlow into two groups. Content-node flows are the
        /// preparations, OnSubmitAction and screen actions. Standalone flows are the exception
        /// handlers, user actions, web service and service API methods, custom flows and process
        /// callbacks.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractContentNodeActionFlow obj) { return OnEnter((Flows.AbstractActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractContentNodeActionFlow obj) { OnExit((Flows.AbstractActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractStandaloneActionFlow obj) { return OnEnter((Flows.AbstractActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractStandaloneActionFlow obj) { OnExit((Flows.AbstractActionFlow)obj); }
        /// <summary>
        /// Worked example of a deep chain: OnEnter(WebPreparation) goes to
        /// AbstractScreenPreparationFlow, AbstractPreparationFlow, AbstractContentNodeActionFlow,
        /// AbstractActionFlow, AbstractFlowWithScope, AbstractFlow and finally AbstractObject,
        /// seven calls after the first.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractPreparationFlow obj) { return OnEnter((Flows.AbstractContentNodeActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractPreparationFlow obj) { OnExit((Flows.AbstractContentNodeActionFlow)obj); }
        /// <summary>
        /// OnSubmitAction joins the content-node chain directly, skipping AbstractPreparationFlow
        /// and AbstractScreenActionFlow.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnSubmitAction obj) { return OnEnter((Flows.AbstractContentNodeActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnSubmitAction obj) { OnExit((Flows.AbstractContentNodeActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractScreenActionFlow obj) { return OnEnter((Flows.AbstractContentNodeActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractScreenActionFlow obj) { OnExit((Flows.AbstractContentNodeActionFlow)obj); }
        /// <summary>
        /// Exception handling flows are standalone action flows, not content-node ones.
        /// ServerFlowExceptionHandlingFlow climbs through AbstractServerExceptionHandlingFlow,
        /// AbstractExceptionHandlingFlow and AbstractStandaloneActionFlow before the shared
        /// action-flow steps.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractExceptionHandlingFlow obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractExceptionHandlingFlow obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        /// <summary>
        /// SMS preparations and screen preparations split below AbstractPreparationFlow.
        /// OnEnter(AbstractSMSPreparationFlow) covers NonQueueSMSPreparation and
        /// QueueSMSPreparation but not EmailPreparation or WebPreparation.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractSMSPreparationFlow obj) { return OnEnter((Flows.AbstractPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractSMSPreparationFlow obj) { OnExit((Flows.AbstractPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractServerExceptionHandlingFlow obj) { return OnEnter((Flows.AbstractExceptionHandlingFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractServerExceptionHandlingFlow obj) { OnExit((Flows.AbstractExceptionHandlingFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.ServerFlowExceptionHandlingFlow obj) { return OnEnter((Flows.AbstractServerExceptionHandlingFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.ServerFlowExceptionHandlingFlow obj) { OnExit((Flows.AbstractServerExceptionHandlingFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.NonQueueSMSPreparation obj) { return OnEnter((Flows.AbstractSMSPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.NonQueueSMSPreparation obj) { OnExit((Flows.AbstractSMSPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.QueueSMSPreparation obj) { return OnEnter((Flows.AbstractSMSPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.QueueSMSPreparation obj) { OnExit((Flows.AbstractSMSPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractScreenPreparationFlow obj) { return OnEnter((Flows.AbstractPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractScreenPreparationFlow obj) { OnExit((Flows.AbstractPreparationFlow)obj); }
        /// <summary>
        /// EmailPreparation and WebPreparation share AbstractScreenPreparationFlow, so screen
        /// preparation can be handled apart from SMS preparation with one override.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.EmailPreparation obj) { return OnEnter((Flows.AbstractScreenPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.EmailPreparation obj) { OnExit((Flows.AbstractScreenPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.WebPreparation obj) { return OnEnter((Flows.AbstractScreenPreparationFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.WebPreparation obj) { OnExit((Flows.AbstractScreenPreparationFlow)obj); }
        /// <summary>
        /// WebScreenAction and SMSScreenAction both pass AbstractScreenActionFlow and then
        /// AbstractContentNodeActionFlow. That is the same content-node step that preparations and
        /// OnSubmitAction reach.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.WebScreenAction obj) { return OnEnter((Flows.AbstractScreenActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.WebScreenAction obj) { OnExit((Flows.AbstractScreenActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.SMSScreenAction obj) { return OnEnter((Flows.AbstractScreenActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.SMSScreenAction obj) { OnExit((Flows.AbstractScreenActionFlow)obj); }
        /// <summary>
        /// UserAction adds one layer, AbstractUserAction, before the standalone step.
        /// WebServiceMethod has no layer of its own and forwards straight to
        /// AbstractStandaloneActionFlow.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractUserAction obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractUserAction obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.UserAction obj) { return OnEnter((Flows.AbstractUserAction)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.UserAction obj) { OnExit((Flows.AbstractUserAction)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.WebServiceMethod obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.WebServiceMethod obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        /// <summary>
        /// ServiceAPIMethod goes through AbstractServiceAPIMethod, and CustomActionFlow and
        /// CustomCallbackFlow both go through AbstractCustomActionFlow. Each then joins the
        /// standalone chain.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractServiceAPIMethod obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractServiceAPIMethod obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.ServiceAPIMethod obj) { return OnEnter((Flows.AbstractServiceAPIMethod)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.ServiceAPIMethod obj) { OnExit((Flows.AbstractServiceAPIMethod)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractCustomActionFlow obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractCustomActionFlow obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.CustomActionFlow obj) { return OnEnter((Flows.AbstractCustomActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.CustomActionFlow obj) { OnExit((Flows.AbstractCustomActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.CustomCallbackFlow obj) { return OnEnter((Flows.AbstractCustomActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.CustomCallbackFlow obj) { OnExit((Flows.AbstractCustomActionFlow)obj); }
        /// <summary>
        /// WebFlow and SMSFlow go to AbstractServerScreenFlow, then AbstractScreenFlow, then
        /// AbstractFlow, so they never pass the scope or action-flow overloads.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.WebFlow obj) { return OnEnter((Flows.AbstractServerScreenFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.WebFlow obj) { OnExit((Flows.AbstractServerScreenFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.SMSFlow obj) { return OnEnter((Flows.AbstractServerScreenFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.SMSFlow obj) { OnExit((Flows.AbstractServerScreenFlow)obj); }
        /// <summary>
        /// Process forwards to AbstractFlowWithScope directly. It shares the scope step with action
        /// flows but not the AbstractActionFlow step, and its callbacks below form a separate
        /// chain.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.Process obj) { return OnEnter((Flows.AbstractFlowWithScope)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.Process obj) { OnExit((Flows.AbstractFlowWithScope)obj); }
        /// <summary>
        /// Process callbacks are standalone action flows. Each callback hook goes to
        /// AbstractProcessCallback, then AbstractStandaloneActionFlow, AbstractActionFlow,
        /// AbstractFlowWithScope, AbstractFlow and AbstractObject, and never through
        /// OnEnter(Process).
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.AbstractProcessCallback obj) { return OnEnter((Flows.AbstractStandaloneActionFlow)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.AbstractProcessCallback obj) { OnExit((Flows.AbstractStandaloneActionFlow)obj); }
        /// <summary>
        /// Overriding OnEnter(AbstractProcessCallback) once intercepts OnProcessStart and every
        /// activity callback below, as long as their own overloads are not overridden without
        /// calling base.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnProcessStart obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnProcessStart obj) { OnExit((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnActivityOpen obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnActivityOpen obj) { OnExit((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnActivityReady obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnActivityReady obj) { OnExit((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnActivityStart obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnActivityStart obj) { OnExit((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnActivityClose obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
        [DebuggerNonUserCode()]
        public virtual void OnExit(Flows.OnActivityClose obj) { OnExit((Flows.AbstractProcessCallback)obj); }
        /// <summary>
        /// OnActivitySkip follows the same route as the other callbacks, so the VisitorResult it
        /// returns is whatever the chain above it produces.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(Flows.OnActivitySkip obj) { return OnEnter((Flows.AbstractProcessCallback)obj); }
    }
}
