using System;
using System.IO;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// Allocates snapshot file paths in a per-user temporary sandbox folder, and checks that
    /// neither the folder nor anything above it is a link before writing into it or accepting a
    /// path as inside it.
    /// </summary>
    public class OmlSnapshotSink : IOmlSnapshotSink
    {
        private const string SnapshotCleanupFailedLabel = "Mcp.SnapshotCleanupFailed";
        private const string SandboxIntegrityViolationLabel = "Mcp.SandboxIntegrityViolation";
        private const string SandboxAclRestrictionFailedLabel = "Mcp.SandboxAclRestrictionFailed";

        // Current and previous sandbox subdirectories, so CleanupAll also removes the leftovers of an
        // older version.
        internal const string OldTempSubDir = "ServiceStudio.MCP";
        internal const string TempSubDir = "ServiceStudio.MCPServer";
        /// <summary>
        /// Lists the sandbox subfolders that CleanupAll deletes; the current one comes first.
        /// </summary>
        private static readonly string[] SnapshotSubDirs = [TempSubDir, OldTempSubDir];

        private readonly string sandboxDir;

        public OmlSnapshotSink()
            : this(Path.Combine(Path.GetTempPath(), TempSubDir))
        {
        }

        internal OmlSnapshotSink(string sandboxDir)
        {
            this.sandboxDir = sandboxDir;
        }

        public OmlSnapshotPaths AllocatePaths(bool needsOutPath)
        {
            // A new GUID in "N" form (32 hex digits) for each call, so the input and output names
            // of one round share a prefix and never collide with another round's.
            var runId = Guid.NewGuid().ToString("N");
            // The chain is checked before the directory is created, so a link planted in place of
            // the sandbox is refused rather than followed.
            RequireCleanSandboxChain();
            EnsureDirectoryExists(sandboxDir);
            var inputPath = Path.Combine(sandboxDir, $"{runId}-in.oml");
            var outputPath = needsOutPath
                ? Path.Combine(sandboxDir, $"{runId}-out.oml")
                : null;
            return new OmlSnapshotPaths(runId, inputPath, outputPath);
        }

        public string AllocateFolderPath()
        {
            var runId = Guid.NewGuid().ToString("N");
            RequireCleanSandboxChain();
            // The folder is created and restricted here; AllocatePaths only creates the sandbox
            // directory itself.
            var folderPath = Path.Combine(sandboxDir, $"{runId}-artifacts");
            EnsureDirectoryExists(folderPath);
            return folderPath;
        }

        /// <summary>
        /// Refuses a sandbox directory that is a reparse point (junction or symlink) or has one anywhere
        /// in its ancestor chain up to the temp root.
        /// </summary>
        /// <remarks>
        /// This is the write-side half of the defence; the other half is the
        /// <see cref="HasReparsePointAtOrAboveLeaf"/> check in <see cref="IsWithinSnapshotDirectory"/>.
        /// </remarks>
        private void RequireCleanSandboxChain()
        {
            if (!HasReparsePointInChain(sandboxDir))
            {
                return;
            }

            var integrityFailure = new Tools.ToolException(
                "SANDBOX_INTEGRITY_VIOLATION",
                "MCP snapshot sandbox directory is a reparse point (junction/symlink) or has one in its ancestor chain - refusing to use it.");
            McpTelemetry.LogFailure(SandboxIntegrityViolationLabel, nameof(OmlSnapshotSink), integrityFailure);
            throw integrityFailure;
        }

        public void WriteInput(string inputPath, byte[] bytes)
        {
            if (inputPath == null)
            {
                throw new ArgumentNullException(nameof(inputPath));
            }
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            // Write to a sibling .tmp first so a crash mid-write can't leave a half-OML behind: the
            // final path only carries a complete file when the move succeeds.
            var tmp = inputPath + ".tmp";
            File.WriteAllBytes(tmp, bytes);
            // Overwrite lets the same input path be written more than once; the .tmp file stays
            // behind if the move throws.
            File.Move(tmp, inputPath, overwrite: true);
        }

        public bool Exists(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public byte[] ReadBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public bool IsWithinSnapshotDirectory(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            // Resolve relative segments before the prefix check, so a path that only looks like it
            // lives under the sandbox via ".." won't pass. Paths that fail to resolve are rejected.
            string root = Path.GetFullPath(sandboxDir + Path.DirectorySeparatorChar);
            string full;
            try
            {
                full = Path.GetFullPath(path);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is PathTooLongException || ex is NotSupportedException)
            {
                return false;
            }
            // Compared without regard to case, to match the case-insensitive path comparisons used
            // in the chain walk.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Containment alone is not enough: a link at or above the leaf could redirect the path
            // outside the sandbox.
            return !HasReparsePointAtOrAboveLeaf(full);
        }

        /// <summary>
        /// True when the directory, or any existing directory between it and the temp root, is a
        /// reparse point, or when the chain cannot be inspected; false otherwise.
        /// </summary>
        /// <remarks>
        /// Directories that do not exist are skipped, so a sandbox not created yet reports clean.
        /// </remarks>
        internal static bool HasReparsePointInChain(string sandboxDir)
        {
            try
            {
                var boundary = Path.GetFullPath(Path.GetTempPath());
                // The walk stops at the temp root, so links at or above the temp folder itself are
                // not inspected; it also stops when the filesystem root is reached.
                for (var dir = new DirectoryInfo(sandboxDir);
                     dir != null && !string.Equals(NormalizedDirectoryPath(dir), boundary, StringComparison.OrdinalIgnoreCase);
                     dir = dir.Parent)
                {
                    if (dir.Exists && dir.Attributes.HasFlag(FileAttributes.ReparsePoint))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception permission) when (permission is IOException || permission is UnauthorizedAccessException)
            {
                // Cannot show the walk to be clean, so refuse rather than wave it through.
                return true;
            }
        }

        // Full path with a trailing separator, for comparison against the temp root.
        private static string NormalizedDirectoryPath(DirectoryInfo dir)
            => Path.GetFullPath(dir.FullName + char.ToString(Path.DirectorySeparatorChar));

        /// <summary>
        /// True when a reparse point exists at <paramref name="fullPath"/> or at any of its
        /// ancestors up to the temp root, or when the ancestor chain cannot be inspected.
        /// </summary>
        internal static bool HasReparsePointAtOrAboveLeaf(string fullPath)
        {
            try
            {
                if (File.GetAttributes(fullPath).HasFlag(FileAttributes.ReparsePoint))
                {
                    return true;
                }
            }
            catch (Exception permission) when (permission is IOException || permission is UnauthorizedAccessException)
            {
                // The leaf may not exist or be readable; the ancestor walk below still decides.
            }

            // Walk the ancestors too, since a directory link above an ordinary file redirects it as well.
            var parent = Path.GetDirectoryName(fullPath);
            // A path with no parent directory is treated as unsafe.
            return parent == null || HasReparsePointInChain(parent);
        }

        public void DeleteInput(string inputPath)
        {
            if (string.IsNullOrEmpty(inputPath))
            {
                return;
            }
            try
            {
                if (File.Exists(inputPath))
                {
                    File.Delete(inputPath);
                }
            }
            catch (IOException fault)
            {
                McpTelemetry.LogFailure(SnapshotCleanupFailedLabel, nameof(OmlSnapshotSink), fault);
            }
            catch (UnauthorizedAccessException fault)
            {
                McpTelemetry.LogFailure(SnapshotCleanupFailedLabel, nameof(OmlSnapshotSink), fault);
            }
        }

        public void CleanupAll()
        {
            foreach (var subDir in SnapshotSubDirs)
            {
                CleanupDir(subDir);
            }
        }

        private static void CleanupDir(string subDir)
        {
            var dir = Path.Combine(Path.GetTempPath(), subDir);
            if (!Directory.Exists(dir))
            {
                return;
            }
            try
            {
                // Deletes the whole folder, including the snapshots of other sessions that are
                // still open; a failure is logged and the remaining folders are still processed.
                Directory.Delete(dir, recursive: true);
            }
            catch (IOException fault)
            {
                McpTelemetry.LogFailure(SnapshotCleanupFailedLabel, nameof(OmlSnapshotSink), fault);
            }
            catch (UnauthorizedAccessException fault)
            {
                McpTelemetry.LogFailure(SnapshotCleanupFailedLabel, nameof(OmlSnapshotSink), fault);
            }
        }

        private static void EnsureDirectoryExists(string dir)
        {
            try
            {
                // Any failure in creating or restricting the folder is swallowed here, so a later
                // write is where it comes to light.
                Directory.CreateDirectory(dir);
                RestrictToCurrentUser(dir);
            }
            catch (IOException)
            {
                // The parent may be inaccessible — the write that follows surfaces the real error.
            }
            catch (UnauthorizedAccessException)
            {
                // Same fallthrough as IOException; the caller-level write failure is the actionable signal.
            }
        }

        /// <summary>
        /// Sets an owner-only DACL on <paramref name="dir"/> so other users on the machine cannot
        /// read snapshot OMLs (which are full module dumps). The parent <c>%TEMP%</c> already grants
        /// broad read access; tightening the per-plugin subdirectory closes that gap without touching
        /// the system temp folder.
        /// </summary>
        private static void RestrictToCurrentUser(string dir)
        {
            try
            {
                // On other platforms the folder keeps the permissions it was created with.
                if (OperatingSystem.IsWindows())
                {
                    RestrictToCurrentUserWindows(dir);
                }
                else if (OperatingSystem.IsMacOS() || OperatingSystem.IsLinux())
                {
                    // Mode 700: only the owner may list, create or enter the folder.
                    File.SetUnixFileMode(dir,
                        UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                }
            }
            catch (IOException ex)
            {
                McpTelemetry.LogFailure(SandboxAclRestrictionFailedLabel, nameof(OmlSnapshotSink), ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                McpTelemetry.LogFailure(SandboxAclRestrictionFailedLabel, nameof(OmlSnapshotSink), ex);
            }
            catch (System.PlatformNotSupportedException ex)
            {
                McpTelemetry.LogFailure(SandboxAclRestrictionFailedLabel, nameof(OmlSnapshotSink), ex);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private static void RestrictToCurrentUserWindows(string dir)
        {
            using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            var user = identity.User;
            if (user == null)
            {
                // Without a user SID, no rule is set and the folder keeps its inherited
                // permissions.
                return;
            }
            var info = new DirectoryInfo(dir);
            var security = new System.Security.AccessControl.DirectorySecurity();
            // Break inheritance from %TEMP% so the inherited grants are dropped rather than kept
            // alongside the owner-only rule below.
            security.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
            // The inherit flags pass this owner-only rule to the files and subfolders created
            // inside later.
            security.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                user,
                System.Security.AccessControl.FileSystemRights.FullControl,
                System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                System.Security.AccessControl.PropagationFlags.None,
                System.Security.AccessControl.AccessControlType.Allow));
            info.SetAccessControl(security);
        }
    }
}
