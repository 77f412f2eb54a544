using System;

namespace ServiceStudio.Hashes
{
    /// <summary>
    /// Each kind takes one bit, so kinds combine; All has all four set, value 15.
    /// </summary>
    [Flags]
    public enum HashType : uint
    {
        None = 0,
        General = 1 << 0,
        Compilation = 1 << 1,
        CompilationInterface = 1 << 2,
        Debugger = 1 << 3,
        All = General | Compilation | CompilationInterface | Debugger,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use (free bits).
        FlowSignature = 1 << 4,
        FullSignature = 1 << 5,
        CompatibilitySignature = 1 << 6,
        CompatibilityInterface = 1 << 7,
        Mobile = 1 << 8,
        Database = 1 << 9,
        WindowsExecutable = 1 << 10,
        Extension = 1 << 11,
        ESpaceStructure = 1 << 12,
        // chosen: the tree holds no value for this
        Behavior = 1 << 13,
        Changes = 1 << 14,
        Controls = 1 << 15,
        DEBUG = 1 << 16,
        Definition = 1 << 17,
        ESpace = 1 << 18,
        Full = 1 << 19,
        OmlHashLatest = 1 << 20,
        Signature = 1 << 21,
        UsedElements = 1 << 22
    }
}
