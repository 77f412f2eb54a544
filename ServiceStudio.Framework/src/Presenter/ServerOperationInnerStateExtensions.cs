/*
 * Converts ServerOperationInnerState values to and from their enum-name strings; Enum.Parse throws
 * for a null, empty or unknown id.
 */
namespace ServiceStudio.Presenter
{
    public static class ServerOperationInnerStateExtensions
    {
        public static string GetServerOperationInnerStateMetaEntityStaticRecordId(this ServerOperationInnerState serverOperationInnerState)
        {
            return serverOperationInnerState.ToString();
        }

        public static ServerOperationInnerState WithServerOperationInnerStateMetaEntityStaticRecordId(string id)
        {
            return (ServerOperationInnerState)System.Enum.Parse(typeof(ServerOperationInnerState), id);
        }
    }
}
