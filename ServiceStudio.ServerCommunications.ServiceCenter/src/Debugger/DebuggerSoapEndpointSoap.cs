namespace ServiceStudio.ServerCommunications.ServiceCenter.Debugger;

using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.1-preview-30514-0828")]
[ServiceContractAttribute(ConfigurationName="ServiceStudio.ServerCommunications.ServiceCenter.Debugger.DebuggerSoapEndpointSoap")]
public interface DebuggerSoapEndpointSoap {
    
    [OperationContractAttribute(Action="http://tempuri.org/GetIsRunning", ReplyAction="*")]
    System.Threading.Tasks.Task<bool> GetIsRunningAsync();
    
    // CODEGEN: Generating message contract since the wrapper name (StartDebugSessionRequest) of message StartDebugSessionRequest does not match the default value (StartDebugSession)
    [OperationContractAttribute(Action="http://tempuri.org/StartDebugSession", ReplyAction="*")]
    System.Threading.Tasks.Task<StartDebugSessionResponse> StartDebugSessionAsync(StartDebugSessionRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (KillDebugSessionRequest) of message KillDebugSessionRequest does not match the default value (KillDebugSession)
    [OperationContractAttribute(Action="http://tempuri.org/KillDebugSession", ReplyAction="*")]
    System.Threading.Tasks.Task<KillDebugSessionResponse> KillDebugSessionAsync(KillDebugSessionRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (StopDebugSessionRequest) of message StopDebugSessionRequest does not match the default value (StopDebugSession)
    [OperationContractAttribute(Action="http://tempuri.org/StopDebugSession", ReplyAction="*")]
    System.Threading.Tasks.Task<StopDebugSessionResponse> StopDebugSessionAsync(StopDebugSessionRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (OnBeforeDeployRequest) of message OnBeforeDeployRequest does not match the default value (OnBeforeDeploy)
    [OperationContractAttribute(Action="http://tempuri.org/OnBeforeDeploy", ReplyAction="*")]
    System.Threading.Tasks.Task<OnBeforeDeployResponse> OnBeforeDeployAsync(OnBeforeDeployRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (SetHandleExceptionModeRequest) of message SetHandleExceptionModeRequest does not match the default value (SetHandleExceptionMode)
    [OperationContractAttribute(Action="http://tempuri.org/SetHandleExceptionMode", ReplyAction="*")]
    System.Threading.Tasks.Task<SetHandleExceptionModeResponse> SetHandleExceptionModeAsync(SetHandleExceptionModeRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (AddBreakpointsRequest) of message AddBreakpointsRequest does not match the default value (AddBreakpoints)
    [OperationContractAttribute(Action="http://tempuri.org/AddBreakpoints", ReplyAction="*")]
    System.Threading.Tasks.Task<AddBreakpointsResponse> AddBreakpointsAsync(AddBreakpointsRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (RemoveBreakpointRequest) of message RemoveBreakpointRequest does not match the default value (RemoveBreakpoint)
    [OperationContractAttribute(Action="http://tempuri.org/RemoveBreakpoint", ReplyAction="*")]
    System.Threading.Tasks.Task<RemoveBreakpointResponse> RemoveBreakpointAsync(RemoveBreakpointRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (ClearBreakpointsRequest) of message ClearBreakpointsRequest does not match the default value (ClearBreakpoints)
    [OperationContractAttribute(Action="http://tempuri.org/ClearBreakpoints", ReplyAction="*")]
    System.Threading.Tasks.Task<ClearBreakpointsResponse> ClearBreakpointsAsync(ClearBreakpointsRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (SuspendAllThreadsRequest) of message SuspendAllThreadsRequest does not match the default value (SuspendAllThreads)
    [OperationContractAttribute(Action="http://tempuri.org/SuspendAllThreads", ReplyAction="*")]
    System.Threading.Tasks.Task<SuspendAllThreadsResponse> SuspendAllThreadsAsync(SuspendAllThreadsRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (ContinueThreadRequest) of message ContinueThreadRequest does not match the default value (ContinueThread)
    [OperationContractAttribute(Action="http://tempuri.org/ContinueThread", ReplyAction="*")]
    System.Threading.Tasks.Task<ContinueThreadResponse> ContinueThreadAsync(ContinueThreadRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (StopRequest) of message StopRequest does not match the default value (Stop)
    [OperationContractAttribute(Action="http://tempuri.org/Stop", ReplyAction="*")]
    System.Threading.Tasks.Task<StopResponse> StopAsync(StopRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (RunToRequest) of message RunToRequest does not match the default value (RunTo)
    [OperationContractAttribute(Action="http://tempuri.org/RunTo", ReplyAction="*")]
    System.Threading.Tasks.Task<RunToResponse> RunToAsync(RunToRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (StepIntoRequest) of message StepIntoRequest does not match the default value (StepInto)
    [OperationContractAttribute(Action="http://tempuri.org/StepInto", ReplyAction="*")]
    System.Threading.Tasks.Task<StepIntoResponse> StepIntoAsync(StepIntoRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (StepOverRequest) of message StepOverRequest does not match the default value (StepOver)
    [OperationContractAttribute(Action="http://tempuri.org/StepOver", ReplyAction="*")]
    System.Threading.Tasks.Task<StepOverResponse> StepOverAsync(StepOverRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (StepOutRequest) of message StepOutRequest does not match the default value (StepOut)
    [OperationContractAttribute(Action="http://tempuri.org/StepOut", ReplyAction="*")]
    System.Threading.Tasks.Task<StepOutResponse> StepOutAsync(StepOutRequest request);
    
    // CODEGEN: Generating message contract since the wrapper name (EvaluateRequest) of message EvaluateRequest does not match the default value (Evaluate)
    [OperationContractAttribute(Action="http://tempuri.org/Evaluate", ReplyAction="*")]
    System.Threading.Tasks.Task<EvaluateResponse> EvaluateAsync(EvaluateRequest request);
}
