/*
 * Merges OML bytes with a foreign OML file path for one module instance id.
 */
using System;

namespace ServiceStudio.Mcp.Merge
{
    public interface IOmlMergeProvider
    {
        OmlMergeOutcome Merge(byte[] omlBytes, string foreignOmlPath, Guid moduleInstanceId, bool unattended);
    }
}
