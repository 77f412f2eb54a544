namespace ServiceStudio.CrashAPI;

/// <summary>
/// The context an execution runs in, handed through the execution providers to the runtime's
/// exception handling (the presenter context implements it).
/// </summary>
public interface IExecutionContext
{
}
