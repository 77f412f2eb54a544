/*
 * Converts ServerOperationType values to and from their enum-name strings; Enum.Parse throws for a
 * null, empty or unknown id.
 */
using System;

namespace ServiceStudio.Presenter
{
    public static class ServerOperationTypeExtenstions
    {
        public static string GetServerOperationTypeMetaEntityStaticRecordId(this ServerOperationType serverOperationType)
        {
            return serverOperationType.ToString();
        }

        public static ServerOperationType WithServerOperationTypeMetaEntityStaticRecordId(string id)
        {
            return (ServerOperationType)Enum.Parse(typeof(ServerOperationType), id);
        }
    }
}
