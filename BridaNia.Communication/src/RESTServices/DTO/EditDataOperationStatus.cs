namespace BridaNia.Communication.RESTServices.DTO;

/// <summary>
/// Implicit values 0 to 3 follow declaration order; inserting a member renumbers the rest.
/// </summary>
public enum EditDataOperationStatus
{
    Success,
    Error,
    // chosen: the tree holds no value for this
    COMMITED,
    Failed
}
