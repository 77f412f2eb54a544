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
        All = General | Compilation | CompilationInterface | Debugger
    }
}
