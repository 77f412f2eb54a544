using System;
using System.IO;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// Where a temporary file is kept: the system temporary folder or the per-user host folder
    /// (FileLock picks the folder).
    /// </summary>
    internal enum TemporaryFileKind
    {
        Temp,
        SpecificHost
    }

    /// <summary>
    /// Storage of a fragment that is not kept in memory; same values as Oml.FileStorageStrategy,
    /// which Oml.Fragment casts to it.
    /// </summary>
    internal enum OmlFileStorageStrategy
    {
        InMemory,
        Temp,
        ApplicationData
    }

    /// <summary>
    /// The contents of one fragment kept in a temporary file (through FileLock) instead of memory.
    /// </summary>
    internal sealed class AbstractStorageFile : IDisposable
    {
        public const int defaultExpirationOffsetInMin = 60;

        private readonly FileLock file;

        public AbstractStorageFile(string name, OmlFileStorageStrategy strategy, int expirationOffsetInMin)
        {
            DebugExtensions.MustBeTrue(strategy != OmlFileStorageStrategy.InMemory);
            Name = name;
            ExpirationOffsetInMin = expirationOffsetInMin;
            file = new FileLock(".tmp", strategy == OmlFileStorageStrategy.ApplicationData ? TemporaryFileKind.SpecificHost : TemporaryFileKind.Temp);
        }

        public string Name { get; }

        public int ExpirationOffsetInMin { get; }

        public void Set(Action<Stream> writer) => file.Write(writer);

        public void Get(Action<Stream> reader) => file.Read(reader);

        public void Dispose() => file.Dispose();

    }
}
