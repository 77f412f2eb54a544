using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ServiceStudio.ServerCommunications.ServiceCenter.Debugger {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class SuspendAllThreadsResponse
    {
        
        [MessageBodyMember(Name="SuspendAllThreadsResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SuspendAllThreadsResponseBody Body;
        
        public SuspendAllThreadsResponse() {
        }
        
        public SuspendAllThreadsResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SuspendAllThreadsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SuspendAllThreadsResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string SuspendAllThreadsResult;
        
        public SuspendAllThreadsResponseBody() {
        }
        
        public SuspendAllThreadsResponseBody(string SuspendAllThreadsResult) {
            this.SuspendAllThreadsResult = SuspendAllThreadsResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ContinueThreadRequest
    {
        
        [MessageBodyMember(Name="ContinueThread", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ContinueThreadRequestBody Body;
        
        public ContinueThreadRequest() {
        }
        
        public ContinueThreadRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ContinueThreadRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ContinueThreadRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        public ContinueThreadRequestBody() {
        }
        
        public ContinueThreadRequestBody(string debugSessionToken, string threadId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ContinueThreadResponse
    {
        
        [MessageBodyMember(Name="ContinueThreadResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ContinueThreadResponseBody Body;
        
        public ContinueThreadResponse() {
        }
        
        public ContinueThreadResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ContinueThreadResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ContinueThreadResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string ContinueThreadResult;
        
        public ContinueThreadResponseBody() {
        }
        
        public ContinueThreadResponseBody(string ContinueThreadResult) {
            this.ContinueThreadResult = ContinueThreadResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StopRequest
    {
        
        [MessageBodyMember(Name="Stop", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopRequestBody Body;
        
        public StopRequest() {
        }
        
        public StopRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StopRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        public StopRequestBody() {
        }
        
        public StopRequestBody(string debugSessionToken, string threadId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StopResponse
    {
        
        [MessageBodyMember(Name="StopResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopResponseBody Body;
        
        public StopResponse() {
        }
        
        public StopResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StopResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string StopResult;
        
        public StopResponseBody() {
        }
        
        public StopResponseBody(string StopResult) {
            this.StopResult = StopResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class RunToRequest
    {
        
        [MessageBodyMember(Name="RunTo", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RunToRequestBody Body;
        
        public RunToRequest() {
        }
        
        public RunToRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RunToRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RunToRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        [DataMember(EmitDefaultValue=false, Order=2)]
        public string breakpointId;
        
        public RunToRequestBody() {
        }
        
        public RunToRequestBody(string debugSessionToken, string threadId, string breakpointId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
            this.breakpointId = breakpointId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class RunToResponse
    {
        
        [MessageBodyMember(Name="RunToResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RunToResponseBody Body;
        
        public RunToResponse() {
        }
        
        public RunToResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RunToResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RunToResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string RunToResult;
        
        public RunToResponseBody() {
        }
        
        public RunToResponseBody(string RunToResult) {
            this.RunToResult = RunToResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepIntoRequest
    {
        
        [MessageBodyMember(Name="StepInto", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepIntoRequestBody Body;
        
        public StepIntoRequest() {
        }
        
        public StepIntoRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepIntoRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepIntoRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        public StepIntoRequestBody() {
        }
        
        public StepIntoRequestBody(string debugSessionToken, string threadId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepIntoResponse
    {
        
        [MessageBodyMember(Name="StepIntoResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepIntoResponseBody Body;
        
        public StepIntoResponse() {
        }
        
        public StepIntoResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepIntoResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepIntoResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string StepIntoResult;
        
        public StepIntoResponseBody() {
        }
        
        public StepIntoResponseBody(string StepIntoResult) {
            this.StepIntoResult = StepIntoResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepOverRequest
    {
        
        [MessageBodyMember(Name="StepOver", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOverRequestBody Body;
        
        public StepOverRequest() {
        }
        
        public StepOverRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOverRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepOverRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        public StepOverRequestBody() {
        }
        
        public StepOverRequestBody(string debugSessionToken, string threadId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepOverResponse
    {
        
        [MessageBodyMember(Name="StepOverResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOverResponseBody Body;
        
        public StepOverResponse() {
        }
        
        public StepOverResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOverResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepOverResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string StepOverResult;
        
        public StepOverResponseBody() {
        }
        
        public StepOverResponseBody(string StepOverResult) {
            this.StepOverResult = StepOverResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepOutRequest
    {
        
        [MessageBodyMember(Name="StepOut", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOutRequestBody Body;
        
        public StepOutRequest() {
        }
        
        public StepOutRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOutRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepOutRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        public StepOutRequestBody() {
        }
        
        public StepOutRequestBody(string debugSessionToken, string threadId) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StepOutResponse
    {
        
        [MessageBodyMember(Name="StepOutResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOutResponseBody Body;
        
        public StepOutResponse() {
        }
        
        public StepOutResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StepOutResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StepOutResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string StepOutResult;
        
        public StepOutResponseBody() {
        }
        
        public StepOutResponseBody(string StepOutResult) {
            this.StepOutResult = StepOutResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class EvaluateRequest
    {
        
        [MessageBodyMember(Name="Evaluate", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.EvaluateRequestBody Body;
        
        public EvaluateRequest() {
        }
        
        public EvaluateRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.EvaluateRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class EvaluateRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string threadId;
        
        [DataMember(EmitDefaultValue=false, Order=2)]
        public string vars;
        
        public EvaluateRequestBody() {
        }
        
        public EvaluateRequestBody(string debugSessionToken, string threadId, string vars) {
            this.debugSessionToken = debugSessionToken;
            this.threadId = threadId;
            this.vars = vars;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class EvaluateResponse
    {
        
        [MessageBodyMember(Name="EvaluateResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.EvaluateResponseBody Body;
        
        public EvaluateResponse() {
        }
        
        public EvaluateResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.EvaluateResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class EvaluateResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string EvaluateResult;
        
        public EvaluateResponseBody() {
        }
        
        public EvaluateResponseBody(string EvaluateResult) {
            this.EvaluateResult = EvaluateResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StartDebugSessionRequest
    {
        
        [MessageBodyMember(Name="StartDebugSession", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StartDebugSessionRequestBody Body;
        
        public StartDebugSessionRequest() {
        }
        
        public StartDebugSessionRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StartDebugSessionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StartDebugSessionRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string eSpaceUID;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string userName;
        
        [DataMember(EmitDefaultValue=false, Order=2)]
        public string password;
        
        [DataMember(Order=3)]
        public bool breakOnAllErrors;
        
        [DataMember(EmitDefaultValue=false, Order=4)]
        public string breakpointsIds;
        
        public StartDebugSessionRequestBody() {
        }
        
        public StartDebugSessionRequestBody(string eSpaceUID, string userName, string password, bool breakOnAllErrors, string breakpointsIds) {
            this.eSpaceUID = eSpaceUID;
            this.userName = userName;
            this.password = password;
            this.breakOnAllErrors = breakOnAllErrors;
            this.breakpointsIds = breakpointsIds;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StartDebugSessionResponse
    {
        
        [MessageBodyMember(Name="StartDebugSessionResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StartDebugSessionResponseBody Body;
        
        public StartDebugSessionResponse() {
        }
        
        public StartDebugSessionResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StartDebugSessionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StartDebugSessionResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string StartDebugSessionResult;
        
        public StartDebugSessionResponseBody() {
        }
        
        public StartDebugSessionResponseBody(string StartDebugSessionResult) {
            this.StartDebugSessionResult = StartDebugSessionResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class KillDebugSessionRequest
    {
        
        [MessageBodyMember(Name="KillDebugSession", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.KillDebugSessionRequestBody Body;
        
        public KillDebugSessionRequest() {
        }
        
        public KillDebugSessionRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.KillDebugSessionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class KillDebugSessionRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        public KillDebugSessionRequestBody() {
        }
        
        public KillDebugSessionRequestBody(string debugSessionToken) {
            this.debugSessionToken = debugSessionToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class KillDebugSessionResponse
    {
        
        [MessageBodyMember(Name="KillDebugSessionResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.KillDebugSessionResponseBody Body;
        
        public KillDebugSessionResponse() {
        }
        
        public KillDebugSessionResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.KillDebugSessionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class KillDebugSessionResponseBody
    {
        
        public KillDebugSessionResponseBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StopDebugSessionRequest
    {
        
        [MessageBodyMember(Name="StopDebugSession", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopDebugSessionRequestBody Body;
        
        public StopDebugSessionRequest() {
        }
        
        public StopDebugSessionRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopDebugSessionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StopDebugSessionRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(Order=1)]
        public bool willReconnect;
        
        public StopDebugSessionRequestBody() {
        }
        
        public StopDebugSessionRequestBody(string debugSessionToken, bool willReconnect) {
            this.debugSessionToken = debugSessionToken;
            this.willReconnect = willReconnect;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class StopDebugSessionResponse
    {
        
        [MessageBodyMember(Name="StopDebugSessionResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopDebugSessionResponseBody Body;
        
        public StopDebugSessionResponse() {
        }
        
        public StopDebugSessionResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.StopDebugSessionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class StopDebugSessionResponseBody
    {
        
        public StopDebugSessionResponseBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class OnBeforeDeployRequest
    {
        
        [MessageBodyMember(Name="OnBeforeDeploy", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.OnBeforeDeployRequestBody Body;
        
        public OnBeforeDeployRequest() {
        }
        
        public OnBeforeDeployRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.OnBeforeDeployRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class OnBeforeDeployRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        public OnBeforeDeployRequestBody() {
        }
        
        public OnBeforeDeployRequestBody(string debugSessionToken) {
            this.debugSessionToken = debugSessionToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class OnBeforeDeployResponse
    {
        
        [MessageBodyMember(Name="OnBeforeDeployResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.OnBeforeDeployResponseBody Body;
        
        public OnBeforeDeployResponse() {
        }
        
        public OnBeforeDeployResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.OnBeforeDeployResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class OnBeforeDeployResponseBody
    {
        
        public OnBeforeDeployResponseBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class SetHandleExceptionModeRequest
    {
        
        [MessageBodyMember(Name="SetHandleExceptionMode", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SetHandleExceptionModeRequestBody Body;
        
        public SetHandleExceptionModeRequest() {
        }
        
        public SetHandleExceptionModeRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SetHandleExceptionModeRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SetHandleExceptionModeRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(Order=1)]
        public bool breakOnAllErrors;
        
        public SetHandleExceptionModeRequestBody() {
        }
        
        public SetHandleExceptionModeRequestBody(string debugSessionToken, bool breakOnAllErrors) {
            this.debugSessionToken = debugSessionToken;
            this.breakOnAllErrors = breakOnAllErrors;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class SetHandleExceptionModeResponse
    {
        
        [MessageBodyMember(Name="SetHandleExceptionModeResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SetHandleExceptionModeResponseBody Body;
        
        public SetHandleExceptionModeResponse() {
        }
        
        public SetHandleExceptionModeResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SetHandleExceptionModeResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SetHandleExceptionModeResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string SetHandleExceptionModeResult;
        
        public SetHandleExceptionModeResponseBody() {
        }
        
        public SetHandleExceptionModeResponseBody(string SetHandleExceptionModeResult) {
            this.SetHandleExceptionModeResult = SetHandleExceptionModeResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class AddBreakpointsRequest
    {
        
        [MessageBodyMember(Name="AddBreakpoints", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.AddBreakpointsRequestBody Body;
        
        public AddBreakpointsRequest() {
        }
        
        public AddBreakpointsRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.AddBreakpointsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class AddBreakpointsRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string breakpointsIds;
        
        public AddBreakpointsRequestBody() {
        }
        
        public AddBreakpointsRequestBody(string debugSessionToken, string breakpointsIds) {
            this.debugSessionToken = debugSessionToken;
            this.breakpointsIds = breakpointsIds;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class AddBreakpointsResponse
    {
        
        [MessageBodyMember(Name="AddBreakpointsResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.AddBreakpointsResponseBody Body;
        
        public AddBreakpointsResponse() {
        }
        
        public AddBreakpointsResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.AddBreakpointsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class AddBreakpointsResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string AddBreakpointsResult;
        
        public AddBreakpointsResponseBody() {
        }
        
        public AddBreakpointsResponseBody(string AddBreakpointsResult) {
            this.AddBreakpointsResult = AddBreakpointsResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveBreakpointRequest
    {
        
        [MessageBodyMember(Name="RemoveBreakpoint", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RemoveBreakpointRequestBody Body;
        
        public RemoveBreakpointRequest() {
        }
        
        public RemoveBreakpointRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RemoveBreakpointRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RemoveBreakpointRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string breakpointId;
        
        public RemoveBreakpointRequestBody() {
        }
        
        public RemoveBreakpointRequestBody(string debugSessionToken, string breakpointId) {
            this.debugSessionToken = debugSessionToken;
            this.breakpointId = breakpointId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveBreakpointResponse
    {
        
        [MessageBodyMember(Name="RemoveBreakpointResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RemoveBreakpointResponseBody Body;
        
        public RemoveBreakpointResponse() {
        }
        
        public RemoveBreakpointResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.RemoveBreakpointResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RemoveBreakpointResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string RemoveBreakpointResult;
        
        public RemoveBreakpointResponseBody() {
        }
        
        public RemoveBreakpointResponseBody(string RemoveBreakpointResult) {
            this.RemoveBreakpointResult = RemoveBreakpointResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ClearBreakpointsRequest
    {
        
        [MessageBodyMember(Name="ClearBreakpoints", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ClearBreakpointsRequestBody Body;
        
        public ClearBreakpointsRequest() {
        }
        
        public ClearBreakpointsRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ClearBreakpointsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ClearBreakpointsRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        public ClearBreakpointsRequestBody() {
        }
        
        public ClearBreakpointsRequestBody(string debugSessionToken) {
            this.debugSessionToken = debugSessionToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ClearBreakpointsResponse
    {
        
        [MessageBodyMember(Name="ClearBreakpointsResponse", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ClearBreakpointsResponseBody Body;
        
        public ClearBreakpointsResponse() {
        }
        
        public ClearBreakpointsResponse(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.ClearBreakpointsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ClearBreakpointsResponseBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string ClearBreakpointsResult;
        
        public ClearBreakpointsResponseBody() {
        }
        
        public ClearBreakpointsResponseBody(string ClearBreakpointsResult) {
            this.ClearBreakpointsResult = ClearBreakpointsResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class SuspendAllThreadsRequest
    {
        
        [MessageBodyMember(Name="SuspendAllThreads", Namespace="http://tempuri.org/", Order=0)]
        public ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SuspendAllThreadsRequestBody Body;
        
        public SuspendAllThreadsRequest() {
        }
        
        public SuspendAllThreadsRequest(ServiceStudio.ServerCommunications.ServiceCenter.Debugger.SuspendAllThreadsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828"), 
    DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SuspendAllThreadsRequestBody
    {
        
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string debugSessionToken;
        
        public SuspendAllThreadsRequestBody() {
        }
        
        public SuspendAllThreadsRequestBody(string debugSessionToken) {
            this.debugSessionToken = debugSessionToken;
        }
    }
}
