/*
 * Message kinds with fixed values 0 to 10; the default value is None.
 */
namespace BridaNia.Communication.RESTServices.DTO;

public enum RestMessageType
{
    None = 0,
    Info = 1,
    Warning = 2,
    Error = 3,
    DevWarn = 4,
    Ok = 5,
    Question = 6,
    State = 7,
    TestRunning = 8,
    StepX = 9,
    StepSub = 10,
}
