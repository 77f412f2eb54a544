/*
 * Turns an open module into bytes, which CommonUtils.SnapshotOpenModule calls under the module's
 * read lock.
 */
using BridaNia.Model;

namespace ServiceStudio.Mcp.Oml
{
    public interface IOpenModuleSerializer
    {
        byte[] GetBytes(IESpace openModule);
    }
}
