/*
 * Reads the memory and thread registers of the current process through a corpse task that
 * task_generate_corpse makes of it, so ClrMD can inspect the process's own stacks. The static
 * CreateDataTarget builds the reader. Its constructor reads dyld's image list and pairs corpse
 * thread ports with the OS thread ids of the matching live threads. A corpse taken while dyld's
 * image array pointer was 0 is dropped and another is taken. ClrMD then calls EnumerateModules,
 * GetThreadContext and the Read methods. The reader owns the corpse task and corpse thread ports
 * until Dispose or the finalizer releases them, once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Diagnostics.Runtime;

namespace ProcessDump
{
    /// <summary>
    /// Provides an <see cref="IDataReader"/> implementation based on a corpse task port.
    /// </summary>
    /// <remarks>
    /// Memory is read from the corpse task port task_generate_corpse returns. The corpse threads are matched
    /// to the live threads of the own task by their thread handle, which yields the native thread id the
    /// runtime uses; the register state is read from the matching corpse thread.
    ///
    /// Reads of two pages and more are issued directly, smaller reads go through a page cache.
    /// </remarks>
    internal sealed class MacOSCorpseDataReader : IDataReader
    {
        /// <summary>
        /// kern_return_t values compared against Mach call results; any other code is reported as
        /// its raw number.
        /// </summary>
        private const int KernSuccess = 0;
        private const int KernResourceShortage = 6;

        private const int TaskDyldInfoFlavor = 17;
        /// <summary>
        /// Counts are in 32-bit words: task_dyld_info holds two 8-byte fields and one 4-byte field,
        /// so the count is (16 + 4) / 4 = 5.
        /// </summary>
        private const int TaskDyldInfoCount = (int)((2 * sizeof(ulong) + sizeof(int)) / sizeof(int));
        private const int ThreadIdentifierInfoFlavor = 4;
        /// <summary>
        /// thread_identifier_info holds three 64-bit fields, so the count is 24 / 4 = 6 words.
        /// </summary>
        private const int ThreadIdentifierInfoCount = (int)(3 * sizeof(ulong) / sizeof(int));
        private const int Arm64ThreadStateFlavor = 6;
        // The state is { ulong x[29]; ulong fp, lr, sp, pc; uint32_t cpsr, pad; }
        private const int Arm64ThreadStateCount = (int)((33 * sizeof(ulong) + 2 * sizeof(uint)) / sizeof(int));
        /// <summary>
        /// Together with the 8-byte cpsr-and-pad tail the count is (33 * 8 + 8) / 4 = 68 words. The
        /// 33 registers are copied as one block, and the ulong right after them carries cpsr.
        /// </summary>
        private const int Arm64GeneralRegisterCount = 33;
        private const int X64ThreadStateFlavor = 4;
        /// <summary>
        /// 21 64-bit registers, so the count is 21 * 8 / 4 = 42 words.
        /// </summary>
        private const int X64ThreadStateCount = (int)(21 * sizeof(ulong) / sizeof(int));

        /// <summary>
        /// Upper bound for reading an image path; a longer path is cut to its first 1024 bytes.
        /// </summary>
        private const int MaxPathLength = 1024;

        // struct mach_header_64 { uint32_t magic; cpu_type_t; cpu_subtype_t; uint32_t filetype; uint32_t ncmds; ... flags }
        private const ulong MachHeaderFileTypeOffset = 12;
        /// <summary>
        /// Offset 24 lands on flags, after six 4-byte fields: magic, cputype, cpusubtype, filetype,
        /// ncmds and sizeofcmds.
        /// </summary>
        private const ulong MachHeaderFlagsOffset = 24;
        private const uint MachHeaderExecute = 0x2;
        private const uint MachHeaderDylibInCache = 0x80000000;

        private const string RuntimeFileName = "libcoreclr.dylib";

        /// <summary>
        /// Shared empty sentinel cached for pages that could not be read. Read stops when it meets
        /// it, and RecycleCachedPages never puts it on the free list.
        /// </summary>
        private static readonly byte[] UnreadablePage = Array.Empty<byte>();
        /// <summary>
        /// Byte offset of X0 in Arm64Context, where the 33 copied registers start.
        /// </summary>
        private static readonly int Arm64GeneralRegistersOffset = (int)Marshal.OffsetOf<Arm64Context>("X0");

        // Reads of 8 KiB and above are issued directly, the rest go through the page cache.
        private const int CachePageSize = 4096;
        /// <summary>
        /// At 1024 pages of 4 KiB, the cache holds up to 4 MiB before it is cleared in one step.
        /// </summary>
        private const int MaxCachedPages = 1024;
        private const int MaxCorpseAttempts = 3;

        /// <summary>
        /// The 2000 ms budget is shared with GenerateCorpse's retries because both read the same
        /// stopwatch.
        /// </summary>
        private const int CorpseRetryBudgetInMs = 2000;
        private const int ResourceShortageRetryDelayInMs = 100;
        private const int ImageListRetryDelayInMs = 5;

        /// <summary>
        /// Port name of the own task; every deallocation passes it because the port names live in
        /// this task's port space.
        /// </summary>
        private readonly int taskSelf;
        private readonly int corpseTask;
        /// <summary>
        /// Owned corpse thread ports, keyed by the OS thread id that ClrMD passes to
        /// GetThreadContext; ReleasePorts releases them.
        /// </summary>
        private readonly Dictionary<uint, int> corpseThreadsByOSThreadId = new();
        /// <summary>
        /// Page cache keyed by 4 KiB-aligned address; a value may be the empty UnreadablePage.
        /// </summary>
        private readonly Dictionary<ulong, byte[]> pages = new();
        /// <summary>
        /// Buffers that GetPage reuses after a cache clear or a failed page read, so pages are not
        /// reallocated each time.
        /// </summary>
        private readonly Stack<byte[]> freePages = new();
        /// <summary>
        /// Leading fields of dyld's all-image-infos, read once at construction; an InfoArray of 0
        /// makes CreateReader take a new corpse.
        /// </summary>
        private readonly DyldAllImageInfos allImageInfos;
        /// <summary>
        /// Set by the first ReleasePorts call, so Dispose and the finalizer release the ports only
        /// once.
        /// </summary>
        private bool disposed;

        private MacOSCorpseDataReader(int processId, int taskSelf, int corpseTask)
        {
            ProcessId = processId;
            this.taskSelf = taskSelf;
            this.corpseTask = corpseTask;

            // If reading the image list or mapping threads throws, the ports taken so far are
            // released before the exception leaves, because the caller never receives the object
            // to dispose.
            try
            {
                allImageInfos = ReadAllImageInfos();
                MapCorpseThreads();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        ~MacOSCorpseDataReader()
        {
            // Releases the ports when Dispose was never called.
            ReleasePorts();
        }

        public string DisplayName => $"corpse of pid {ProcessId}";

        /// <summary>
        /// The page cache and the free list are unsynchronized collections.
        /// </summary>
        public bool IsThreadSafe => false;

        public OSPlatform TargetPlatform => OSPlatform.OSX;

        /// <summary>
        /// The corpse is made of this process, so its architecture and pointer size are those of
        /// the current process.
        /// </summary>
        public Architecture Architecture => RuntimeInformation.ProcessArchitecture;

        public int ProcessId { get; }

        public int PointerSize => IntPtr.Size;

        public static DataTarget CreateDataTarget(int processId)
        {
            // A managed x64 process under Rosetta is translated, therefore its runtime is the translated one.
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64 && RuntimeInformation.OSArchitecture == Architecture.Arm64)
            {
                throw new PlatformNotSupportedException("Stack capture is not supported for x64 processes under Rosetta 2.");
            }

            var reader = CreateReader(processId, Native.TaskSelf());

            // The reader is disposed if DataTarget construction throws, so no corpse port is left
            // behind.
            try
            {
                return new DataTarget(reader, new DataTargetOptions());
            }
            catch
            {
                reader.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            ReleasePorts();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is dropped here; pages leave the cache only when GetPage reaches MaxCachedPages.
        /// </summary>
        public void FlushCachedData()
        {
        }

        /// <summary>
        /// Walks dyld's image array of InfoArrayCount entries of 24 bytes each and yields a module
        /// only for libcoreclr.dylib or the main executable. Entries whose record or header cannot
        /// be read are skipped, so they do not end the enumeration.
        /// </summary>
        public IEnumerable<ModuleInfo> EnumerateModules()
        {
            ulong imageInfoSize = (ulong)Unsafe.SizeOf<DyldImageInfo>();

            for (ulong i = 0; i < allImageInfos.InfoArrayCount; i++)
            {
                if (!Read(allImageInfos.InfoArray + i * imageInfoSize, out DyldImageInfo info))
                {
                    continue;
                }

                // Images from the shared cache are skipped, the runtime image is never part of the cache.
                if (!Read(info.ImageLoadAddress + MachHeaderFlagsOffset, out uint flags) || (flags & MachHeaderDylibInCache) != 0)
                {
                    continue;
                }

                // Empty when the path cannot be read, which fails the name test and leaves only
                // the file-type test.
                string path = ReadNullTerminatedString(info.ImageFilePath);
                if (!IsRuntimeImage(info.ImageLoadAddress, path))
                {
                    continue;
                }

                ModuleInfo? module = ModuleInfo.TryCreate(this, info.ImageLoadAddress, path);
                if (module != null)
                {
                    yield return module;
                }
            }
        }

        public bool GetThreadContext(uint threadID, uint contextFlags, Span<byte> context)
        {
            // Threads with no live match were never mapped and yield false. So do other
            // architectures, and a buffer smaller than the architecture's context.
            if (!corpseThreadsByOSThreadId.TryGetValue(threadID, out int thread))
            {
                return false;
            }

            switch (Architecture)
            {
                case Architecture.X64:
                    return context.Length >= AMD64Context.Size && CopyX64Context(thread, context);
                case Architecture.Arm64:
                    return context.Length >= Arm64Context.Size && CopyArm64Context(thread, context);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Example: a 12 KiB read that succeeds directly returns 12288. If the direct read fails or
        /// comes back short, the same range is read again page by page.
        /// </summary>
        public int Read(ulong address, Span<byte> buffer)
        {
            // Reads of two pages and more are issued directly, the rest go through the page cache.
            if (buffer.Length >= 2 * CachePageSize && TryReadDirect(address, buffer))
            {
                return buffer.Length;
            }

            // IDataReader allows partial reads, ClrMD relies on a short read to terminate module enumeration.
            int bytesRead = 0;
            while (bytesRead < buffer.Length)
            {
                // Example: address 0x1234 gives page 0x1000, offset 0x234 (564) and at most 4096 -
                // 564 = 3532 bytes from that page; every later iteration starts page-aligned at
                // offset 0.
                ulong pageAddress = (address + (ulong)bytesRead) & ~((ulong)CachePageSize - 1);
                byte[] page = GetPage(pageAddress);
                // An unreadable page ends the read, and the bytes copied so far are returned,
                // which may be 0.
                if (page.Length == 0)
                {
                    break;
                }

                int offset = (int)(address + (ulong)bytesRead - pageAddress);
                int toCopy = Math.Min(buffer.Length - bytesRead, CachePageSize - offset);
                page.AsSpan(offset, toCopy).CopyTo(buffer.Slice(bytesRead));
                bytesRead += toCopy;
            }

            return bytesRead;
        }

        /// <summary>
        /// Succeeds only when all Unsafe.SizeOf&lt;T&gt;() bytes are read; a partial read gives
        /// default(T) and false.
        /// </summary>
        public bool Read<T>(ulong address, out T value) where T : unmanaged
        {
            Span<byte> buffer = stackalloc byte[Unsafe.SizeOf<T>()];
            if (Read(address, buffer) == buffer.Length)
            {
                value = MemoryMarshal.Read<T>(buffer);
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Returns default(T) on a failed or partial read, which looks the same as a real zero
        /// value.
        /// </summary>
        public T Read<T>(ulong address) where T : unmanaged
        {
            Read<T>(address, out T value);
            return value;
        }

        /// <summary>
        /// Pointers are always read as 8-byte values.
        /// </summary>
        public bool ReadPointer(ulong address, out ulong value)
        {
            return Read(address, out value);
        }

        public ulong ReadPointer(ulong address)
        {
            return Read<ulong>(address);
        }

        /// <summary>
        /// Each attempt takes a fresh corpse and builds a reader on it. A reader whose image array
        /// pointer is 0 is disposed, and the attempt is retried after 5 ms, up to 3 attempts or
        /// until 2000 ms have passed on the stopwatch that GenerateCorpse also reads.
        /// </summary>
        private static MacOSCorpseDataReader CreateReader(int processId, int taskSelf)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            int attempt = 1;
            while (true)
            {
                // The corpse is generated before the attempt runs, a corpse handed over is always consumed.
                var reader = new MacOSCorpseDataReader(processId, taskSelf, GenerateCorpse(taskSelf, watch));
                if (reader.allImageInfos.InfoArray != 0)
                {
                    return reader;
                }

                // dyld was updating its image list when the corpse was taken, another corpse is taken.
                reader.Dispose();
                // Example: if all 3 corpses show InfoArray 0, the third check throws and reports
                // attempt 3; a slow corpse can end the loop sooner through the time budget.
                if (attempt == MaxCorpseAttempts || watch.ElapsedMilliseconds >= CorpseRetryBudgetInMs)
                {
                    throw new InvalidOperationException($"dyld was changing its image list in each of the {attempt} corpses taken.");
                }

                System.Threading.Thread.Sleep(ImageListRetryDelayInMs);
                attempt++;
            }
        }

        /// <summary>
        /// Retries only on a resource shortage, sleeping 100 ms between tries until the shared
        /// budget runs out; any other code throws at once. The caller owns the returned corpse
        /// port.
        /// </summary>
        private static int GenerateCorpse(int taskSelf, System.Diagnostics.Stopwatch elapsed)
        {
            int attempt = 1;
            while (true)
            {
                int result = Native.task_generate_corpse(taskSelf, out int corpseTask);
                if (result == KernSuccess)
                {
                    return corpseTask;
                }

                if (result != KernResourceShortage || elapsed.ElapsedMilliseconds >= CorpseRetryBudgetInMs)
                {
                    // The attempt count is added only for the shortage case; other codes show only
                    // the raw kern_return_t.
                    string detail = result == KernResourceShortage ? $" (too many corpses alive, {attempt} attempts)" : string.Empty;
                    throw new InvalidOperationException($"task_generate_corpse failed with kern_return_t {result}{detail}.");
                }

                System.Threading.Thread.Sleep(ResourceShortageRetryDelayInMs);
                attempt++;
            }
        }

        /// <summary>
        /// Asks the corpse task where dyld keeps its image list, then reads that structure's
        /// leading fields from corpse memory through Read. Either failure throws, and the
        /// constructor then releases the corpse port.
        /// </summary>
        private DyldAllImageInfos ReadAllImageInfos()
        {
            int count = TaskDyldInfoCount;
            int result = Native.task_info(corpseTask, TaskDyldInfoFlavor, out TaskDyldInfo taskInfo, ref count);
            if (result != KernSuccess)
            {
                throw new InvalidOperationException($"task_info(TASK_DYLD_INFO) failed with kern_return_t {result}.");
            }

            if (!Read(taskInfo.AllImageInfoAddress, out DyldAllImageInfos allImageInfos))
            {
                throw new InvalidOperationException("The dyld image list of the corpse could not be read.");
            }

            return allImageInfos;
        }

        /// <summary>
        /// Accepts an image whose file name is libcoreclr.dylib, ignoring case, or one whose Mach-O
        /// file type reads as MachHeaderExecute.
        /// </summary>
        private bool IsRuntimeImage(ulong imageAddress, string path)
        {
            if (string.Equals(Path.GetFileName(path), RuntimeFileName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The main executable is accepted as well.
            return Read(imageAddress + MachHeaderFileTypeOffset, out uint fileType) && fileType == MachHeaderExecute;
        }

        /// <summary>
        /// Deallocates every mapped corpse thread port and then the corpse task port, in the own
        /// task's port space; the disposed flag makes any later call do nothing.
        /// </summary>
        private void ReleasePorts()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            foreach (int thread in corpseThreadsByOSThreadId.Values)
            {
                Native.mach_port_deallocate(taskSelf, thread);
            }

            corpseThreadsByOSThreadId.Clear();
            Native.mach_port_deallocate(taskSelf, corpseTask);
        }

        /// <summary>
        /// Pairs corpse threads with live threads by thread handle. Corpse ports that fail the
        /// identifier query or repeat a handle are released at once. Each live thread port is
        /// released after use. Matched corpse ports move into corpseThreadsByOSThreadId, and the
        /// finally block releases the unmatched rest even when an exception escapes.
        /// </summary>
        private void MapCorpseThreads()
        {
            var threadsByHandle = new Dictionary<ulong, int>();
            foreach (int thread in GetThreads(corpseTask))
            {
                if (TryGetThreadIdentifier(thread, out ThreadIdentifierInfo info)
                    && !threadsByHandle.ContainsKey(info.ThreadHandle))
                {
                    threadsByHandle.Add(info.ThreadHandle, thread);
                }
                else
                {
                    Native.mach_port_deallocate(taskSelf, thread);
                }
            }

            try
            {
                foreach (int thread in GetThreads(taskSelf))
                {
                    if (TryGetThreadIdentifier(thread, out ThreadIdentifierInfo info)
                        && threadsByHandle.TryGetValue(info.ThreadHandle, out int corpseThread))
                    {
                        // The 64-bit thread id is cast to uint to match the id type that
                        // GetThreadContext receives.
                        corpseThreadsByOSThreadId[(uint)info.ThreadId] = corpseThread;
                        // A handle is unique among the task's live threads, therefore no tie-breaking is needed.
                        threadsByHandle.Remove(info.ThreadHandle);
                    }

                    Native.mach_port_deallocate(taskSelf, thread);
                }
            }
            finally
            {
                foreach (int thread in threadsByHandle.Values)
                {
                    Native.mach_port_deallocate(taskSelf, thread);
                }
            }
        }

        /// <summary>
        /// Copies the thread port names out of the kernel-allocated list and frees that list
        /// (threadCount * 4 bytes) in the own task, even if the copy throws. The thread ports
        /// themselves stay owned by the caller.
        /// </summary>
        private int[] GetThreads(int task)
        {
            int result = Native.task_threads(task, out IntPtr threadList, out int threadCount);
            if (result != KernSuccess)
            {
                throw new InvalidOperationException($"task_threads failed with kern_return_t {result}.");
            }

            try
            {
                var threads = new int[threadCount];
                Marshal.Copy(threadList, threads, 0, threads.Length);
                return threads;
            }
            finally
            {
                Native.mach_vm_deallocate(taskSelf, (ulong)threadList.ToInt64(), (ulong)threadCount * sizeof(uint));
            }
        }

        /// <summary>
        /// count goes in as the buffer size in words (6) and comes back as the number of words the
        /// kernel wrote.
        /// </summary>
        private static bool TryGetThreadIdentifier(int thread, out ThreadIdentifierInfo info)
        {
            int count = ThreadIdentifierInfoCount;
            return Native.thread_info(thread, ThreadIdentifierInfoFlavor, out info, ref count) == KernSuccess;
        }

        // ARM_THREAD_STATE64 consists of x0 - x28, fp, lr, sp and pc, in the same order as the context from X0 on.
        private static bool CopyArm64Context(int thread, Span<byte> context)
        {
            // 68 words hold 34 ulongs: indexes 0 to 32 are the registers, and index 33 carries
            // cpsr in its low half.
            var state = new ulong[Arm64ThreadStateCount / 2];
            int count = Arm64ThreadStateCount;
            if (Native.thread_get_state(thread, Arm64ThreadStateFlavor, ref state[0], ref count) != KernSuccess)
            {
                return false;
            }

            // Clearing first leaves every field not set below at zero.
            context.Slice(0, Arm64Context.Size).Clear();
            ref Arm64Context arm64Context = ref MemoryMarshal.Cast<byte, Arm64Context>(context)[0];

            // CONTEXT_ARM64 | CONTEXT_CONTROL | CONTEXT_INTEGER
            arm64Context.ContextFlags = 0x400003u;
            // The cast keeps the low 32 bits, which hold cpsr ahead of the pad.
            arm64Context.Cpsr = (uint)state[Arm64GeneralRegisterCount];

            var generalRegisters = context.Slice(Arm64GeneralRegistersOffset, Arm64GeneralRegisterCount * sizeof(ulong));
            state.AsSpan(0, Arm64GeneralRegisterCount).CopyTo(MemoryMarshal.Cast<byte, ulong>(generalRegisters));
            return true;
        }

        // The state is { rax - rdx, rdi, rsi, rbp, rsp, r8 - r15, rip, rflags, cs, fs, gs } of uint64_t.
        private static bool CopyX64Context(int thread, Span<byte> context)
        {
            // 42 words hold the 21 ulongs listed above, indexed 0 to 20 in that order.
            var state = new ulong[X64ThreadStateCount / 2];
            int count = X64ThreadStateCount;
            if (Native.thread_get_state(thread, X64ThreadStateFlavor, ref state[0], ref count) != KernSuccess)
            {
                return false;
            }

            context.Slice(0, AMD64Context.Size).Clear();
            ref AMD64Context amd64Context = ref MemoryMarshal.Cast<byte, AMD64Context>(context)[0];

            // CONTEXT_AMD64 | CONTEXT_CONTROL | CONTEXT_INTEGER | CONTEXT_SEGMENTS
            amd64Context.ContextFlags = 0x100007u;
            amd64Context.Rax = state[0];
            amd64Context.Rbx = state[1];
            amd64Context.Rcx = state[2];
            amd64Context.Rdx = state[3];
            amd64Context.Rdi = state[4];
            amd64Context.Rsi = state[5];
            amd64Context.Rbp = state[6];
            amd64Context.Rsp = state[7];
            amd64Context.R8 = state[8];
            amd64Context.R9 = state[9];
            amd64Context.R10 = state[10];
            amd64Context.R11 = state[11];
            amd64Context.R12 = state[12];
            amd64Context.R13 = state[13];
            amd64Context.R14 = state[14];
            amd64Context.R15 = state[15];
            amd64Context.Rip = state[16];
            // rflags and the segment selectors are narrowed to the widths of the context fields.
            amd64Context.EFlags = (int)state[17];
            amd64Context.Cs = (ushort)state[18];
            amd64Context.Fs = (ushort)state[19];
            amd64Context.Gs = (ushort)state[20];
            return true;
        }

        /// <summary>
        /// True only when the whole buffer was read; a partial result sends Read to the
        /// page-by-page path.
        /// </summary>
        private bool TryReadDirect(ulong address, Span<byte> buffer)
        {
            return Native.mach_vm_read_overwrite(corpseTask, address, (ulong)buffer.Length, ref MemoryMarshal.GetReference(buffer), out ulong outSize) == KernSuccess
                && (long)outSize == buffer.Length;
        }

        /// <summary>
        /// Returns the cached page, or reads the page into a recycled or new 4 KiB buffer. Once
        /// 1024 pages are cached, the whole cache is cleared before the new page is added.
        /// </summary>
        private byte[] GetPage(ulong pageAddress)
        {
            if (pages.TryGetValue(pageAddress, out byte[]? page))
            {
                return page;
            }

            if (pages.Count >= MaxCachedPages)
            {
                RecycleCachedPages();
            }

            page = freePages.Count > 0 ? freePages.Pop() : new byte[CachePageSize];
            if (Native.mach_vm_read_overwrite(corpseTask, pageAddress, CachePageSize, ref page[0], out ulong outSize) != KernSuccess
                || outSize != CachePageSize)
            {
                // An unreadable page (for example a guard page) is cached as empty so it is not retried.
                freePages.Push(page);
                page = UnreadablePage;
            }

            pages.Add(pageAddress, page);
            return page;
        }

        /// <summary>
        /// Moves every real buffer back to the free list and empties the cache; the empty sentinel
        /// is skipped, so it is never handed out as a 4 KiB buffer.
        /// </summary>
        private void RecycleCachedPages()
        {
            foreach (byte[] page in pages.Values)
            {
                if (page.Length != 0)
                {
                    freePages.Push(page);
                }
            }

            pages.Clear();
        }

        /// <summary>
        /// Reads up to 1024 bytes and decodes them as UTF-8 up to the first zero byte. If there is
        /// no zero byte, all bytes read are used; an unreadable address gives an empty string.
        /// </summary>
        private string ReadNullTerminatedString(ulong address)
        {
            Span<byte> buffer = stackalloc byte[MaxPathLength];
            int read = Read(address, buffer);
            int length = buffer.Slice(0, read).IndexOf((byte)0);
            return Encoding.UTF8.GetString(buffer.Slice(0, length >= 0 ? length : read).ToArray());
        }

        private static class Native
        {
            private const string LibSystem = "libSystem.dylib";

            [DllImport(LibSystem)]
            private static extern int mach_task_self();

            [DllImport(LibSystem)]
            private static extern IntPtr dlsym(IntPtr handle, string symbol);

            private static readonly IntPtr RtldDefault = new(-2);

            /// <summary>
            /// Reads the mach_task_self_ global through dlsym with the RtldDefault handle, and
            /// calls mach_task_self when the symbol is not found.
            /// </summary>
            public static int TaskSelf()
            {
                IntPtr taskSelf = dlsym(RtldDefault, "mach_task_self_");
                return taskSelf != IntPtr.Zero ? Marshal.ReadInt32(taskSelf) : mach_task_self();
            }

            [DllImport(LibSystem)]
            public static extern int task_generate_corpse(int task, out int corpseTaskPort);

            // The thread list is allocated in the own task and is released with mach_vm_deallocate.
            [DllImport(LibSystem)]
            public static extern int task_threads(int task, out IntPtr threadList, out int threadCount);

            [DllImport(LibSystem)]
            public static extern int task_info(int task, int flavor, out TaskDyldInfo taskInfo, ref int taskInfoCount);

            [DllImport(LibSystem)]
            public static extern int thread_info(int thread, int flavor, out ThreadIdentifierInfo threadInfo, ref int threadInfoCount);

            [DllImport(LibSystem)]
            public static extern int thread_get_state(int thread, int flavor, ref ulong state, ref int stateCount);

            [DllImport(LibSystem)]
            public static extern int mach_vm_read_overwrite(int task, ulong address, ulong size, ref byte data, out ulong outSize);

            [DllImport(LibSystem)]
            public static extern int mach_vm_deallocate(int task, ulong address, ulong size);

            [DllImport(LibSystem)]
            public static extern int mach_port_deallocate(int task, int name);
        }

        // Only the leading fields of dyld_all_image_infos are read.
        private struct DyldAllImageInfos
        {
            /// <summary>
            /// Sequential layout gives 4 + 4 + 8 = 16 bytes with no padding, so the ulong lands at
            /// offset 8.
            /// </summary>
            public uint Version;
            public uint InfoArrayCount;
            public ulong InfoArray;
        }

        private struct DyldImageInfo
        {
            /// <summary>
            /// Each entry is 24 bytes, the stride that EnumerateModules multiplies the index by.
            /// </summary>
            public ulong ImageLoadAddress;
            public ulong ImageFilePath;
            public ulong ImageFileModDate;
        }

        // task_dyld_info is packed to 4 bytes.
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TaskDyldInfo
        {
            /// <summary>
            /// With Pack = 4 the struct is 8 + 8 + 4 = 20 bytes, the 5 words that TaskDyldInfoCount
            /// passes; default packing would pad it to 24.
            /// </summary>
            public ulong AllImageInfoAddress;
            public ulong AllImageInfoSize;
            public int AllImageInfoFormat;
        }

        private struct ThreadIdentifierInfo
        {
            /// <summary>
            /// The struct is 24 bytes, the 6 words that ThreadIdentifierInfoCount passes;
            /// ThreadHandle is the key that pairs corpse threads with live threads.
            /// </summary>
            public ulong ThreadId;
            public ulong ThreadHandle;
            public ulong DispatchQueueAddress;
        }
    }
}
