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
}
