/*
 * Declares two contracts. IOmlSessionState tracks OML session entries per module instance id,
 * including snapshots, generations, content hashes, open and close, and eviction of closed
 * modules. IOmlSnapshotSink allocates and manages snapshot files. CommonUtils.SnapshotOpenModule
 * calls AllocatePaths and then WriteInput with the serialized module bytes.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Mcp.Oml
{
    public interface IOmlSessionState
    {
        OmlSessionEntry GetOrCreate(Guid moduleInstanceId);
        bool SetLiveSnapshot(Guid moduleInstanceId, string inputPath, long generation);
        void Advance(Guid moduleInstanceId, string newPath, string contentHash);
        byte[] TryReadTrackedFile(Guid moduleInstanceId, string expectedPath, Func<string, byte[]> read);
        void EvictClosedModules(IReadOnlySet<Guid> openModuleInstanceIds);
        bool Reset(Guid moduleInstanceId);
        bool Open(Guid moduleInstanceId, string inputPath, long generation);
        (bool Found, bool HasUnmergedChanges) Close(Guid moduleInstanceId);
    }

    public interface IOmlSnapshotSink
    {
        OmlSnapshotPaths AllocatePaths(bool needsOutPath);
        string AllocateFolderPath();
        void WriteInput(string inputPath, byte[] bytes);
        bool Exists(string path);
        bool IsWithinSnapshotDirectory(string path);
        byte[] ReadBytes(string path);
        void DeleteInput(string inputPath);
        void CleanupAll();
    }
}
