/*
 * Lists the three ping targets: PTA, public area, or both.
 */
namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public enum PingESpaceMode
    {
        OnlyPTA = 0,
        OnlyPublicArea = 1,
        Both = 2
    }
}
