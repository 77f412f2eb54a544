/*
 * Publication states with fixed values; the default value is InProgress, which is 0.
 */
namespace BridaNia.Communication.RESTServices.DTO;

public enum RestSolutionPublicationState
{
    InProgress = 0,
    Done = 1,
    Error = 2,
    Unknown = 3,
    Interrupted = 4,
}
