namespace ServiceStudio.ServerCommunications.ServiceCenter.Debugger;

using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
[DebuggerStepThroughAttribute()]
public class DebuggerSoapEndpointSoapClient : System.ServiceModel.ClientBase<DebuggerSoapEndpointSoap>, DebuggerSoapEndpointSoap {
    
    public DebuggerSoapEndpointSoapClient(EndpointConfiguration endpointConfiguration) : 
            base(DebuggerSoapEndpointSoapClient.GetBindingForEndpoint(endpointConfiguration), DebuggerSoapEndpointSoapClient.GetEndpointAddress(endpointConfiguration)) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public DebuggerSoapEndpointSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
            base(DebuggerSoapEndpointSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public DebuggerSoapEndpointSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(DebuggerSoapEndpointSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public DebuggerSoapEndpointSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public System.Threading.Tasks.Task<bool> GetIsRunningAsync() {
        return base.Channel.GetIsRunningAsync();
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StartDebugSessionResponse> DebuggerSoapEndpointSoap.StartDebugSessionAsync(StartDebugSessionRequest request) {
        return base.Channel.StartDebugSessionAsync(request);
    }
    
    public System.Threading.Tasks.Task<StartDebugSessionResponse> StartDebugSessionAsync(string eSpaceUID, string userName, string password, bool breakOnAllErrors, string breakpointsIds) {
        StartDebugSessionRequest inValue = new StartDebugSessionRequest();
        inValue.Body = new StartDebugSessionRequestBody();
        inValue.Body.eSpaceUID = eSpaceUID;
        inValue.Body.userName = userName;
        inValue.Body.password = password;
        inValue.Body.breakOnAllErrors = breakOnAllErrors;
        inValue.Body.breakpointsIds = breakpointsIds;
        return ((DebuggerSoapEndpointSoap)(this)).StartDebugSessionAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<KillDebugSessionResponse> DebuggerSoapEndpointSoap.KillDebugSessionAsync(KillDebugSessionRequest request) {
        return base.Channel.KillDebugSessionAsync(request);
    }
    
    public System.Threading.Tasks.Task<KillDebugSessionResponse> KillDebugSessionAsync(string debugSessionToken) {
        KillDebugSessionRequest inValue = new KillDebugSessionRequest();
        inValue.Body = new KillDebugSessionRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        return ((DebuggerSoapEndpointSoap)(this)).KillDebugSessionAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StopDebugSessionResponse> DebuggerSoapEndpointSoap.StopDebugSessionAsync(StopDebugSessionRequest request) {
        return base.Channel.StopDebugSessionAsync(request);
    }
    
    public System.Threading.Tasks.Task<StopDebugSessionResponse> StopDebugSessionAsync(string debugSessionToken, bool willReconnect) {
        StopDebugSessionRequest inValue = new StopDebugSessionRequest();
        inValue.Body = new StopDebugSessionRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.willReconnect = willReconnect;
        return ((DebuggerSoapEndpointSoap)(this)).StopDebugSessionAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<OnBeforeDeployResponse> DebuggerSoapEndpointSoap.OnBeforeDeployAsync(OnBeforeDeployRequest request) {
        return base.Channel.OnBeforeDeployAsync(request);
    }
    
    public System.Threading.Tasks.Task<OnBeforeDeployResponse> OnBeforeDeployAsync(string debugSessionToken) {
        OnBeforeDeployRequest inValue = new OnBeforeDeployRequest();
        inValue.Body = new OnBeforeDeployRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        return ((DebuggerSoapEndpointSoap)(this)).OnBeforeDeployAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<SetHandleExceptionModeResponse> DebuggerSoapEndpointSoap.SetHandleExceptionModeAsync(SetHandleExceptionModeRequest request) {
        return base.Channel.SetHandleExceptionModeAsync(request);
    }
    
    public System.Threading.Tasks.Task<SetHandleExceptionModeResponse> SetHandleExceptionModeAsync(string debugSessionToken, bool breakOnAllErrors) {
        SetHandleExceptionModeRequest inValue = new SetHandleExceptionModeRequest();
        inValue.Body = new SetHandleExceptionModeRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.breakOnAllErrors = breakOnAllErrors;
        return ((DebuggerSoapEndpointSoap)(this)).SetHandleExceptionModeAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<AddBreakpointsResponse> DebuggerSoapEndpointSoap.AddBreakpointsAsync(AddBreakpointsRequest request) {
        return base.Channel.AddBreakpointsAsync(request);
    }
    
    public System.Threading.Tasks.Task<AddBreakpointsResponse> AddBreakpointsAsync(string debugSessionToken, string breakpointsIds) {
        AddBreakpointsRequest inValue = new AddBreakpointsRequest();
        inValue.Body = new AddBreakpointsRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.breakpointsIds = breakpointsIds;
        return ((DebuggerSoapEndpointSoap)(this)).AddBreakpointsAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<RemoveBreakpointResponse> DebuggerSoapEndpointSoap.RemoveBreakpointAsync(RemoveBreakpointRequest request) {
        return base.Channel.RemoveBreakpointAsync(request);
    }
    
    public System.Threading.Tasks.Task<RemoveBreakpointResponse> RemoveBreakpointAsync(string debugSessionToken, string breakpointId) {
        RemoveBreakpointRequest inValue = new RemoveBreakpointRequest();
        inValue.Body = new RemoveBreakpointRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.breakpointId = breakpointId;
        return ((DebuggerSoapEndpointSoap)(this)).RemoveBreakpointAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<ClearBreakpointsResponse> DebuggerSoapEndpointSoap.ClearBreakpointsAsync(ClearBreakpointsRequest request) {
        return base.Channel.ClearBreakpointsAsync(request);
    }
    
    public System.Threading.Tasks.Task<ClearBreakpointsResponse> ClearBreakpointsAsync(string debugSessionToken) {
        ClearBreakpointsRequest inValue = new ClearBreakpointsRequest();
        inValue.Body = new ClearBreakpointsRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        return ((DebuggerSoapEndpointSoap)(this)).ClearBreakpointsAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<SuspendAllThreadsResponse> DebuggerSoapEndpointSoap.SuspendAllThreadsAsync(SuspendAllThreadsRequest request) {
        return base.Channel.SuspendAllThreadsAsync(request);
    }
    
    public System.Threading.Tasks.Task<SuspendAllThreadsResponse> SuspendAllThreadsAsync(string debugSessionToken) {
        SuspendAllThreadsRequest inValue = new SuspendAllThreadsRequest();
        inValue.Body = new SuspendAllThreadsRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        return ((DebuggerSoapEndpointSoap)(this)).SuspendAllThreadsAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<ContinueThreadResponse> DebuggerSoapEndpointSoap.ContinueThreadAsync(ContinueThreadRequest request) {
        return base.Channel.ContinueThreadAsync(request);
    }
    
    public System.Threading.Tasks.Task<ContinueThreadResponse> ContinueThreadAsync(string debugSessionToken, string threadId) {
        ContinueThreadRequest inValue = new ContinueThreadRequest();
        inValue.Body = new ContinueThreadRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        return ((DebuggerSoapEndpointSoap)(this)).ContinueThreadAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StopResponse> DebuggerSoapEndpointSoap.StopAsync(StopRequest request) {
        return base.Channel.StopAsync(request);
    }
    
    public System.Threading.Tasks.Task<StopResponse> StopAsync(string debugSessionToken, string threadId) {
        StopRequest inValue = new StopRequest();
        inValue.Body = new StopRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        return ((DebuggerSoapEndpointSoap)(this)).StopAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<RunToResponse> DebuggerSoapEndpointSoap.RunToAsync(RunToRequest request) {
        return base.Channel.RunToAsync(request);
    }
    
    public System.Threading.Tasks.Task<RunToResponse> RunToAsync(string debugSessionToken, string threadId, string breakpointId) {
        RunToRequest inValue = new RunToRequest();
        inValue.Body = new RunToRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        inValue.Body.breakpointId = breakpointId;
        return ((DebuggerSoapEndpointSoap)(this)).RunToAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StepIntoResponse> DebuggerSoapEndpointSoap.StepIntoAsync(StepIntoRequest request) {
        return base.Channel.StepIntoAsync(request);
    }
    
    public System.Threading.Tasks.Task<StepIntoResponse> StepIntoAsync(string debugSessionToken, string threadId) {
        StepIntoRequest inValue = new StepIntoRequest();
        inValue.Body = new StepIntoRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        return ((DebuggerSoapEndpointSoap)(this)).StepIntoAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StepOverResponse> DebuggerSoapEndpointSoap.StepOverAsync(StepOverRequest request) {
        return base.Channel.StepOverAsync(request);
    }
    
    public System.Threading.Tasks.Task<StepOverResponse> StepOverAsync(string debugSessionToken, string threadId) {
        StepOverRequest inValue = new StepOverRequest();
        inValue.Body = new StepOverRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        return ((DebuggerSoapEndpointSoap)(this)).StepOverAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<StepOutResponse> DebuggerSoapEndpointSoap.StepOutAsync(StepOutRequest request) {
        return base.Channel.StepOutAsync(request);
    }
    
    public System.Threading.Tasks.Task<StepOutResponse> StepOutAsync(string debugSessionToken, string threadId) {
        StepOutRequest inValue = new StepOutRequest();
        inValue.Body = new StepOutRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        return ((DebuggerSoapEndpointSoap)(this)).StepOutAsync(inValue);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<EvaluateResponse> DebuggerSoapEndpointSoap.EvaluateAsync(EvaluateRequest request) {
        return base.Channel.EvaluateAsync(request);
    }
    
    public System.Threading.Tasks.Task<EvaluateResponse> EvaluateAsync(string debugSessionToken, string threadId, string vars) {
        EvaluateRequest inValue = new EvaluateRequest();
        inValue.Body = new EvaluateRequestBody();
        inValue.Body.debugSessionToken = debugSessionToken;
        inValue.Body.threadId = threadId;
        inValue.Body.vars = vars;
        return ((DebuggerSoapEndpointSoap)(this)).EvaluateAsync(inValue);
    }
    
    public virtual System.Threading.Tasks.Task OpenAsync() {
        return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
    }
    
    public virtual System.Threading.Tasks.Task CloseAsync() {
        return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
    }
    
    private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
        if ((endpointConfiguration == EndpointConfiguration.DebuggerSoapEndpointSoap)) {
            System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
            result.MaxBufferSize = int.MaxValue;
            result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            result.MaxReceivedMessageSize = int.MaxValue;
            result.AllowCookies = true;
            return result;
        }
        if ((endpointConfiguration == EndpointConfiguration.DebuggerSoapEndpointSoap12)) {
            System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
            System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
            textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
            result.Elements.Add(textBindingElement);
            System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
            httpBindingElement.AllowCookies = true;
            httpBindingElement.MaxBufferSize = int.MaxValue;
            httpBindingElement.MaxReceivedMessageSize = int.MaxValue;
            result.Elements.Add(httpBindingElement);
            return result;
        }
        throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }

    private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
    {
        if ((endpointConfiguration == EndpointConfiguration.DebuggerSoapEndpointSoap)) {
            return new System.ServiceModel.EndpointAddress("http://localhost/ServiceCenter/_debugger.asmx");
        }
        if ((endpointConfiguration == EndpointConfiguration.DebuggerSoapEndpointSoap12)) {
            return new System.ServiceModel.EndpointAddress("http://localhost/ServiceCenter/_debugger.asmx");
        }
        throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }

    public enum EndpointConfiguration {
        
        DebuggerSoapEndpointSoap,
        
        DebuggerSoapEndpointSoap12
    }
}
