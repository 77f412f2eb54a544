/*
 * Message severity. Logger.LogStop counts Info as success and Error as failure.
 */
namespace SoldaVik.Logging
{
    internal enum MessageType
    {
        Error,
        Info
    }
}
