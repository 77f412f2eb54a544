namespace BridaNia.Communication.RESTServices.DTO;

public enum EditDataOperationStatus
{
    Success,
    Error
}
