/*
 * Forwards each visitor OnEnter and OnExit call for a specific model type to the overload for a
 * more general type, so a RecursiveVisitor subclass can handle a whole family of model elements by
 * overriding one general overload. Every method is a one-line virtual forwarder: it casts its
 * argument so that overload resolution binds to the more general method, and OnEnter hands back
 * that method's VisitorResult unchanged. Chains run several levels deep, for example OnOpen to
 * AbstractActivityCallback to AbstractActivityAction to AbstractStandaloneActionFlow. Because each
 * hop is a virtual call, an override at any level catches every more specific type that forwards
 * through it. Each OnEnter here has an OnExit that forwards to the same type, and no state is read
 * or written.
 */
using static global::ServiceStudio.Model.Flows;
using static global::ServiceStudio.Model.NRFlows;
/* NOTE: THIS IS A GENERATED FILE. PLEASE DO NOT CHANGE HERE */

using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;

namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
        #region implicit visit // included by the generator
        /// <summary>
        /// Leaving an OnActivitySkip is treated as leaving an AbstractProcessCallback unless a
        /// subclass overrides this overload. DebuggerNonUserCode lets a debugger running with Just
        /// My Code step over this and every other forwarder here, so stepping lands in the overload
        /// that does real work.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnActivitySkip obj)
        {
            // The cast is what sends the call to the AbstractProcessCallback overload. Without it,
            // overload resolution would pick this same method again, and the call would recurse
            // until the stack overflows. The same holds for every forwarder below.
            OnExit((AbstractProcessCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Entering an AbstractActivityAction is handled as entering an
        /// AbstractStandaloneActionFlow. The VisitorResult comes straight from that overload, so
        /// whatever it decides also holds for every activity action that reaches it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractActivityAction obj)
        {
        // obj is never dereferenced here, so a null argument passes unchanged to the next overload
        // and any null handling happens there.
        return OnEnter((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Mirrors the OnEnter above: exit forwards to the AbstractStandaloneActionFlow overload.
        /// If only one of the pair is overridden for this type, the other still follows the default
        /// chain.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractActivityAction obj)
        {
            OnExit((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// This is the shared step for the five callbacks OnOpen, OnReady, OnStart, OnClose and
        /// OnSkip. Overriding this one pair intercepts all five before they reach
        /// AbstractActivityAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractActivityCallback obj)
        {
        // The result of the AbstractActivityAction overload is returned as is, so a callback's
        // result is whatever the activity-action level produces.
        return OnEnter((AbstractActivityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit for any activity callback continues to the AbstractActivityAction overload,
        /// matching the enter path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractActivityCallback obj)
        {
            OnExit((AbstractActivityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for an OnOpen: this calls OnEnter(AbstractActivityCallback), which calls
        /// OnEnter(AbstractActivityAction), which calls OnEnter(AbstractStandaloneActionFlow). That
        /// is three forwarding hops before the call leaves this group of overloads.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(OnOpen obj)
        {
        // Overriding this overload in a subclass stops the chain for OnOpen only. The override
        // must call base.OnEnter or forward itself if the general handling should still run.
        return OnEnter((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnExit for OnOpen takes the same three hops as its OnEnter, ending at the
        /// AbstractStandaloneActionFlow overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnOpen obj)
        {
            OnExit((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnReady follows exactly the OnOpen path. The two are told apart only if a subclass
        /// overrides one of these specific overloads.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(OnReady obj)
        {
        return OnEnter((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit for OnReady joins the shared activity-callback exit path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnReady obj)
        {
            OnExit((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnStart is entered through the activity-callback level like the other four callbacks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(OnStart obj)
        {
        return OnEnter((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnStart.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnStart obj)
        {
            OnExit((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnClose uses the same forwarding as the other callbacks. After the cast, more general
        /// overloads only see the static base type, though the object itself and its runtime type
        /// are unchanged.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(OnClose obj)
        {
        return OnEnter((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnClose.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnClose obj)
        {
            OnExit((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnSkip here is a different type from OnActivitySkip above. OnSkip goes to
        /// AbstractActivityCallback, while OnActivitySkip exits through AbstractProcessCallback.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(OnSkip obj)
        {
        return OnEnter((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnSkip.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(OnSkip obj)
        {
            OnExit((AbstractActivityCallback)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// AbstractActivityNodeAction is the sibling of AbstractActivityCallback. Both end at
        /// AbstractActivityAction, so an override there sees callbacks and node actions alike.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractActivityNodeAction obj)
        {
        // Returns the activity-action level's VisitorResult without change.
        return OnEnter((AbstractActivityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit for node actions forwards to the activity-action exit, matching entry.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractActivityNodeAction obj)
        {
            OnExit((AbstractActivityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for an Activity: this calls the AbstractActivityNodeAction overload, then
        /// AbstractActivityAction, then AbstractStandaloneActionFlow, which is three hops in all.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Activity obj)
        {
        return OnEnter((AbstractActivityNodeAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit for Activity takes the same three hops.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Activity obj)
        {
            OnExit((AbstractActivityNodeAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Decision shares Activity's path. A visitor that must treat decisions differently has to
        /// override this overload or the Decision exit, because from the node-action level on both
        /// arrive through the same method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Decision obj)
        {
        return OnEnter((AbstractActivityNodeAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for Decision.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Decision obj)
        {
            OnExit((AbstractActivityNodeAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// AbstractSystemAction is the join point for both server and client system actions, which
        /// forward to it through AbstractSystemServerAction and AbstractSystemClientAction. It then
        /// continues to the standalone-action-flow overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSystemAction obj)
        {
        return OnEnter((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit for system actions continues to the standalone-action-flow exit.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractSystemAction obj)
        {
            OnExit((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// All five server system action overloads further down come through here before reaching
        /// AbstractSystemAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSystemServerAction obj)
        {
        return OnEnter((AbstractSystemAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for server system actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractSystemServerAction obj)
        {
            OnExit((AbstractSystemAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Client action flows join the standalone-action-flow chain directly from this level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractClientActionFlow obj)
        {
        return OnEnter((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for AbstractClientActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractClientActionFlow obj)
        {
            OnExit((AbstractStandaloneActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ClientActionFlow takes two hops: first the AbstractClientActionFlow overload, then
        /// AbstractStandaloneActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ClientActionFlow obj)
        {
        return OnEnter((AbstractClientActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ClientActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ClientActionFlow obj)
        {
            OnExit((AbstractClientActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Screen action flows forward to AbstractScreenActionFlow, not
        /// AbstractStandaloneActionFlow. An override at the standalone level does not see these
        /// unless AbstractScreenActionFlow's own overload forwards there.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractClientScreenActionFlow obj)
        {
        return OnEnter((AbstractScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for client screen action flows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractClientScreenActionFlow obj)
        {
            OnExit((AbstractScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ClientScreenActionFlow goes first to the abstract client screen level, then to
        /// AbstractScreenActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ClientScreenActionFlow obj)
        {
        return OnEnter((AbstractClientScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ClientScreenActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ClientScreenActionFlow obj)
        {
            OnExit((AbstractClientScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Server screen action flows meet client ones at AbstractScreenActionFlow. An override
        /// there covers both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractServerScreenActionFlow obj)
        {
        return OnEnter((AbstractScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for server screen action flows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractServerScreenActionFlow obj)
        {
            OnExit((AbstractScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// DataScreenActionFlow reaches AbstractScreenActionFlow by way of the server screen level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(DataScreenActionFlow obj)
        {
        return OnEnter((AbstractServerScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for DataScreenActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(DataScreenActionFlow obj)
        {
            OnExit((AbstractServerScreenActionFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Client exception-handling flows forward to AbstractExceptionHandlingFlow, which is a
        /// separate chain from both the standalone and the screen action flows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractClientExceptionHandlingFlow obj)
        {
        return OnEnter((AbstractExceptionHandlingFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for client exception-handling flows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractClientExceptionHandlingFlow obj)
        {
            OnExit((AbstractExceptionHandlingFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// FlowExceptionHandlingFlow is two hops from AbstractExceptionHandlingFlow, passing
        /// through the client exception-handling overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(FlowExceptionHandlingFlow obj)
        {
        return OnEnter((AbstractClientExceptionHandlingFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for FlowExceptionHandlingFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(FlowExceptionHandlingFlow obj)
        {
            OnExit((AbstractClientExceptionHandlingFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// The fully qualified name fixes this overload to the NRFlows WebFlow, whatever the two
        /// using static directives bring into scope. Calls are then forwarded to the
        /// AbstractScreenFlow overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Model.NRFlows.WebFlow obj)
        {
        return OnEnter((AbstractScreenFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// The exit overload uses the same qualified type, so entry and exit both bind to the
        /// NRFlows WebFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Model.NRFlows.WebFlow obj)
        {
            OnExit((AbstractScreenFlow)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Client system actions reach AbstractSystemAction here, the same level that server system
        /// actions reach through AbstractSystemServerAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractSystemClientAction obj)
        {
        return OnEnter((AbstractSystemAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for client system actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractSystemClientAction obj)
        {
            OnExit((AbstractSystemAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ReferenceProcess goes straight to the AbstractObject overload with no intermediate
        /// level, so only an override of this pair or of AbstractObject sees it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceProcess obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceProcess.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceProcess obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ReferenceWebFlow also forwards directly to AbstractObject. It does not pass through the
        /// WebFlow or AbstractScreenFlow overloads.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceWebFlow obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceWebFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceWebFlow obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnDeliveryReport is one of the five server system actions below that all forward to
        /// AbstractSystemServerAction. The trace is then AbstractSystemAction, then
        /// AbstractStandaloneActionFlow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemActions.OnDeliveryReport obj)
        {
        return OnEnter((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnDeliveryReport.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemActions.OnDeliveryReport obj)
        {
            OnExit((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnSessionStart takes the same three-hop server system action path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemActions.OnSessionStart obj)
        {
        return OnEnter((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnSessionStart.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemActions.OnSessionStart obj)
        {
            OnExit((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnBeginWebRequest takes the same path as the other server system actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemActions.OnBeginWebRequest obj)
        {
        return OnEnter((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnBeginWebRequest.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemActions.OnBeginWebRequest obj)
        {
            OnExit((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnMobileOriginatedMessage is entered through the server system action level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemActions.OnMobileOriginatedMessage obj)
        {
        return OnEnter((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnMobileOriginatedMessage.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemActions.OnMobileOriginatedMessage obj)
        {
            OnExit((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnMobileTerminatedMessage takes the same path as the other four server system actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemActions.OnMobileTerminatedMessage obj)
        {
        return OnEnter((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnMobileTerminatedMessage.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemActions.OnMobileTerminatedMessage obj)
        {
            OnExit((AbstractSystemServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnApplicationReady and OnApplicationResume share the AbstractSystemClientAction step. An
        /// override there covers both without touching server system actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemClientActions.OnApplicationReady obj)
        {
        return OnEnter((AbstractSystemClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnApplicationReady.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemClientActions.OnApplicationReady obj)
        {
            OnExit((AbstractSystemClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// OnApplicationResume follows the OnApplicationReady path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SystemClientActions.OnApplicationResume obj)
        {
        return OnEnter((AbstractSystemClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for OnApplicationResume.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(SystemClientActions.OnApplicationResume obj)
        {
            OnExit((AbstractSystemClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// AbstractActionSignature is the meeting point for the element, reference, service API and
        /// web reference actions below. From here each goes on to AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractActionSignature obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for action signatures.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractActionSignature obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Role, timer, entity, process and activity-element actions all pass through this level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractElementActionSignature obj)
        {
        return OnEnter((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for element action signatures.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractElementActionSignature obj)
        {
            OnExit((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// The three role actions below share this step before it continues to
        /// AbstractElementActionSignature.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractRoleAction obj)
        {
        return OnEnter((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for role actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractRoleAction obj)
        {
            OnExit((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for RevokeRole: AbstractRoleAction, then AbstractElementActionSignature, then
        /// AbstractActionSignature, then AbstractObject. That is four hops.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(RoleActions.RevokeRole obj)
        {
        return OnEnter((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for RevokeRole.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(RoleActions.RevokeRole obj)
        {
            OnExit((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// GrantRole takes the same four hops as RevokeRole.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(RoleActions.GrantRole obj)
        {
        return OnEnter((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for GrantRole.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(RoleActions.GrantRole obj)
        {
            OnExit((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// CheckRole takes the same path as the other role actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(RoleActions.CheckRole obj)
        {
        return OnEnter((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for CheckRole.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(RoleActions.CheckRole obj)
        {
            OnExit((AbstractRoleAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Timer actions reach the element-action-signature level in one step from here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractTimerAction obj)
        {
        return OnEnter((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for timer actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractTimerAction obj)
        {
            OnExit((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// WakeTimer is the only timer action forwarded through this level in this file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TimerActions.WakeTimer obj)
        {
        return OnEnter((AbstractTimerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for WakeTimer.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TimerActions.WakeTimer obj)
        {
            OnExit((AbstractTimerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Every entity action below reaches this level, some by way of AbstractCreateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractEntityAction obj)
        {
        return OnEnter((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for entity actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractEntityAction obj)
        {
            OnExit((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Create, CreateOrUpdate and CreateOrUpdateAll share this level, so one override can
        /// observe all three.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.AbstractCreateEntity obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for AbstractCreateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.AbstractCreateEntity obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// CreateEntity is two hops from AbstractEntityAction, passing through
        /// AbstractCreateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.CreateEntity obj)
        {
        return OnEnter((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for CreateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.CreateEntity obj)
        {
            OnExit((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// CreateOrUpdateEntity is grouped with creations here, not with UpdateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.CreateOrUpdateEntity obj)
        {
        return OnEnter((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for CreateOrUpdateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.CreateOrUpdateEntity obj)
        {
            OnExit((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for CreateOrUpdateAllEntity: AbstractCreateEntity, then AbstractEntityAction, then
        /// AbstractElementActionSignature, then AbstractActionSignature, then AbstractObject. That
        /// is five hops, the longest chain in this file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.CreateOrUpdateAllEntity obj)
        {
        return OnEnter((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for CreateOrUpdateAllEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.CreateOrUpdateAllEntity obj)
        {
            OnExit((EntityActions.AbstractCreateEntity)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// UpdateEntity skips AbstractCreateEntity and goes straight to AbstractEntityAction, so an
        /// override of the create level never sees updates.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.UpdateEntity obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for UpdateEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.UpdateEntity obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// GetEntity forwards directly to the entity-action level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.GetEntity obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for GetEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.GetEntity obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// GetEntityForUpdate is not routed through UpdateEntity or GetEntity. It goes directly to
        /// AbstractEntityAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.GetEntityForUpdate obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for GetEntityForUpdate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.GetEntityForUpdate obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// DeleteEntity and DeleteAllEntity have no shared delete level and each forward straight
        /// to AbstractEntityAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.DeleteEntity obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for DeleteEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.DeleteEntity obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// DeleteAllEntity takes the same path as DeleteEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityActions.DeleteAllEntity obj)
        {
        return OnEnter((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for DeleteAllEntity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityActions.DeleteAllEntity obj)
        {
            OnExit((AbstractEntityAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Process actions join the element-action-signature chain here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractProcessAction obj)
        {
        return OnEnter((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for process actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractProcessAction obj)
        {
            OnExit((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// LaunchProcess takes four hops to reach AbstractObject, passing through the process,
        /// element and signature levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ProcessActions.LaunchProcess obj)
        {
        return OnEnter((AbstractProcessAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for LaunchProcess.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ProcessActions.LaunchProcess obj)
        {
            OnExit((AbstractProcessAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// StartActivity and CloseActivity share this level, which is separate from the activity
        /// flow overloads near the top of the file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractActivityElementAction obj)
        {
        return OnEnter((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for activity-element actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractActivityElementAction obj)
        {
            OnExit((AbstractElementActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// StartActivity forwards to the activity-element level, then on through the element and
        /// signature levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ActivityElementActions.StartActivity obj)
        {
        return OnEnter((AbstractActivityElementAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for StartActivity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ActivityElementActions.StartActivity obj)
        {
            OnExit((AbstractActivityElementAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// CloseActivity takes the same path as StartActivity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ActivityElementActions.CloseActivity obj)
        {
        return OnEnter((AbstractActivityElementAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for CloseActivity.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ActivityElementActions.CloseActivity obj)
        {
            OnExit((AbstractActivityElementAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Server and client reference actions meet at this level before going on to
        /// AbstractActionSignature.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractReferenceAction obj)
        {
        return OnEnter((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for reference actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractReferenceAction obj)
        {
            OnExit((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ReferenceServiceAPIMethod bypasses AbstractReferenceAction and goes straight to
        /// AbstractActionSignature, so an override of the reference-action level does not see it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceServiceAPIMethod obj)
        {
        return OnEnter((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceServiceAPIMethod.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceServiceAPIMethod obj)
        {
            OnExit((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Server-side reference actions pass through here on the way to AbstractReferenceAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractReferenceServerAction obj)
        {
        return OnEnter((AbstractReferenceAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for server reference actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractReferenceServerAction obj)
        {
            OnExit((AbstractReferenceAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ReferenceAction takes two hops before it reaches the shared reference-action level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceAction obj)
        {
        return OnEnter((AbstractReferenceServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceAction obj)
        {
            OnExit((AbstractReferenceServerAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Client-side reference actions take the route parallel to the server one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractReferenceClientAction obj)
        {
        return OnEnter((AbstractReferenceAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for client reference actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractReferenceClientAction obj)
        {
            OnExit((AbstractReferenceAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for ReferenceClientAction: AbstractReferenceClientAction, then
        /// AbstractReferenceAction, then AbstractActionSignature, then AbstractObject. That is four
        /// hops.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceClientAction obj)
        {
        return OnEnter((AbstractReferenceClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceClientAction.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceClientAction obj)
        {
            OnExit((AbstractReferenceClientAction)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Like ReferenceServiceAPIMethod, WebReferenceMethod goes directly to
        /// AbstractActionSignature and skips the reference-action levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebReferenceMethod obj)
        {
        return OnEnter((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for WebReferenceMethod.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(WebReferenceMethod obj)
        {
            OnExit((AbstractActionSignature)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// The global qualifier makes name lookup start at the root namespace, so the Expressions
        /// type is chosen whatever names the enclosing ServiceStudio.Model namespace adds. All
        /// expression kinds below end at AbstractObject through this overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.AbstractExpression obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for AbstractExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.AbstractExpression obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Parsed and not-parsed expressions share the AbstractExpression overload. A visitor that
        /// needs the distinction must override one of these two pairs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.ParsedExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ParsedExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.ParsedExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// NotParsedExpression takes the same single hop as ParsedExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.NotParsedExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for NotParsedExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.NotParsedExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Record and list literal expressions share this object-expression level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.AbstractObjectExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for object expressions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.AbstractObjectExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Trace for RecordLiteralExpression: AbstractObjectExpression, then AbstractExpression,
        /// then AbstractObject. That is three hops.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.RecordLiteralExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractObjectExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for RecordLiteralExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.RecordLiteralExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractObjectExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// RecordLiteralField forwards directly to AbstractObject, not through any expression
        /// overload, so expression-level overrides do not see fields.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(RecordLiteralField obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for RecordLiteralField.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(RecordLiteralField obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ListLiteralExpression takes the same three hops as RecordLiteralExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.ListLiteralExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractObjectExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ListLiteralExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.ListLiteralExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractObjectExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ListLiteralItem, like RecordLiteralField, goes straight to AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ListLiteralItem obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ListLiteralItem.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ListLiteralItem obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ReferenceExpression reaches AbstractExpression in one hop, without the object-expression
        /// level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.Expressions.ReferenceExpression obj)
        {
        return OnEnter((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ReferenceExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.Expressions.ReferenceExpression obj)
        {
            OnExit((global::ServiceStudio.Expressions.AbstractExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// SQL expressions have their own base overload, which goes to AbstractObject without
        /// passing through AbstractExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.SQLExpressions.AbstractSQLExpression obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for SQL expressions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.SQLExpressions.AbstractSQLExpression obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// ParsedSQLExpression takes two hops to reach AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.SQLExpressions.ParsedSQLExpression obj)
        {
        return OnEnter((global::ServiceStudio.SQLExpressions.AbstractSQLExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for ParsedSQLExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.SQLExpressions.ParsedSQLExpression obj)
        {
            OnExit((global::ServiceStudio.SQLExpressions.AbstractSQLExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// NotFullyParsedSQLExpression shares the SQL base with ParsedSQLExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(global::ServiceStudio.SQLExpressions.NotFullyParsedSQLExpression obj)
        {
        return OnEnter((global::ServiceStudio.SQLExpressions.AbstractSQLExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for NotFullyParsedSQLExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(global::ServiceStudio.SQLExpressions.NotFullyParsedSQLExpression obj)
        {
            OnExit((global::ServiceStudio.SQLExpressions.AbstractSQLExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// JavascriptExpression forwards directly to AbstractObject, bypassing both the expression
        /// and the SQL expression overloads.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(JavascriptExpression obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for JavascriptExpression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(JavascriptExpression obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Lightweight expressions get their own base that goes straight to AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractLightweightExpression obj)
        {
        return OnEnter((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for lightweight expressions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractLightweightExpression obj)
        {
            OnExit((AbstractObject)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// LightweightExpression takes two hops: the AbstractLightweightExpression overload, then
        /// AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(LightweightExpression obj)
        {
        return OnEnter((AbstractLightweightExpression)obj);
        }
        #endregion
        #region implicit visit // included by the generator
        /// <summary>
        /// Exit mirrors entry for LightweightExpression, closing the last forwarding pair.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(LightweightExpression obj)
        {
            OnExit((AbstractLightweightExpression)obj);
        }
        #endregion
    }
}
