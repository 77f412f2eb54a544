/*
 * Grants full access on a file or directory to every user and reports current permissions for
 * diagnosis, choosing between Windows ACLs and Unix mode bits at run time. On Windows, an allow
 * rule with full control for the world SID is added to the existing access list. On Unix, the mode
 * is replaced with read, write and execute for owner, group and others. On Windows, the report
 * walks up from a missing path to the nearest existing folder before reading its rules and owner.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using Mono.Unix;

namespace ServiceStudio.Common
{
    public class FileSystemAccessControl
    {
        private static void SetPermissionsToEveryone(string path, bool directory)
        {
            // Based on https://stackoverflow.com/questions/3282418/set-permissions-on-a-directory-using-c-sharp
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Returning here keeps the Unix branch from also running on Windows.
                SetPermissionsToEveryoneWindows(path, directory);
                return;
            }

            SetPermissionsToEveryoneUnix(path, directory);
        }

        /// <summary>
        /// NoInlining keeps each platform body in its own method, so the platform-specific types it
        /// uses are needed only when that method actually runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetPermissionsToEveryoneWindows(string path, bool directory)
        {
            // Translating the SID gives the account name as this system reports it, which the rule
            // constructor takes as a string.
            var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var everyone = worldSid.Translate(typeof(NTAccount)) as NTAccount;
            var directoryAccessRule = new FileSystemAccessRule(everyone.ToString(), FileSystemRights.FullControl, AccessControlType.Allow);
        
            if(directory)
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // The new rule is added alongside the existing ones and nothing is removed.
                // SetAccessControl then writes the changed list back to the directory.
                dSecurity.AddAccessRule(directoryAccessRule);
                dInfo.SetAccessControl(dSecurity);
            }
            else
            {
                FileInfo dInfo = new FileInfo(path);
                FileSecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(directoryAccessRule);
                dInfo.SetAccessControl(dSecurity);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetPermissionsToEveryoneUnix(string path, bool directory)
        {
            var fileInfo = new UnixFileInfo(path);
            // The mode becomes read, write and execute for all three classes whatever it was
            // before. Files and directories are handled the same way, so the directory flag is not
            // used here.
            fileInfo.FileAccessPermissions = FileAccessPermissions.UserReadWriteExecute | FileAccessPermissions.GroupReadWriteExecute | FileAccessPermissions.OtherReadWriteExecute;
        }

        public static void SetFilePermissionsToEveryone(string path) {
            SetPermissionsToEveryone(path, false);
        }

        public static void SetDirectoryPermissionsToEveryone(string path) {
            SetPermissionsToEveryone(path, true);
        }

        /// <summary>
        /// Debug method. Returns user permissions info of path folder or file
        /// </summary>
        /// <param name="path">path of file or folder</param>
        /// <param name="directory">true is dir</param>
        /// <returns></returns>
        public static string GetPermissionsInfo(string path, bool directory) {
            // Based on https://stackoverflow.com/questions/3282418/set-permissions-on-a-directory-using-c-sharp
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return GetPermissionsInfoWindows(path, directory);
            }
            // The Unix report ignores the directory flag and inspects the path as given, without
            // walking to a parent.
            return GetPermissionsInfoUnix(path);
        }

        private static string GetPermissionsInfoWindows(string path, bool directory) {
            string effectivePath = path;
            string outOwner;
            //Get info from folder in which the file resides. If directory get info from it.
            AuthorizationRuleCollection collection = GetAuthorizationRules(path, directory, out effectivePath, out outOwner);

            System.Collections.Generic.List<string> listPermissions = new System.Collections.Generic.List<string>();
            foreach (FileSystemAccessRule item in collection) {
                listPermissions.Add($"{item.IdentityReference.Value} - {item.FileSystemRights}");
            }

            // The report names the path actually inspected, which may be a parent folder, then
            // lists one "identity - rights" line per rule and the owner text.
            return $"File {effectivePath} {System.Environment.NewLine} Authorization Rules: {System.Environment.NewLine} {string.Join(System.Environment.NewLine + " \t", listPermissions)} {System.Environment.NewLine} \tOwner: {outOwner}";
        }

        private static AuthorizationRuleCollection GetAuthorizationRules(string path, bool directory, out string effectivePath, out string owner) {
            //if directory exists
            if(directory) {
                var dirInfo = new DirectoryInfo(path);
                if (dirInfo.Exists) {
                    effectivePath = path;
                    owner = GetDirectoryOwnerInformation(dirInfo);
                    // Both explicit and inherited rules are returned, with identities given as
                    // account names.
                    return dirInfo.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                }
                //directory doesnt exit, check its directory
                effectivePath = dirInfo.Parent.FullName;
                // Each recursive call climbs one level until an existing folder is found. For
                // example, if C:\a\b\c and C:\a\b are missing but C:\a exists, the rules of C:\a
                // are returned. The recursive call overwrites effectivePath with the folder
                // finally used.
                return GetAuthorizationRules(effectivePath, true, out effectivePath, out owner);
            } else {
                //fwhether file or directory get first path that exists
                var fileInfo = new FileInfo(path);

                if (fileInfo.Exists) {
                    effectivePath = path;
                    owner = GetFileOwnerInformation(fileInfo);
                    return fileInfo.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                } else {
                    //file doesnt exist, check its directory
                    effectivePath = fileInfo.Directory.FullName;
                    // A missing file switches to folder mode on its containing folder, so the same
                    // upward walk applies from there.
                    return GetAuthorizationRules(effectivePath, true, out effectivePath, out owner);
                }

            }
        }

        private static string GetDirectoryOwnerInformation(DirectoryInfo dirInfo) {
            var owner = dirInfo.GetAccessControl().GetOwner(typeof(System.Security.Principal.NTAccount));
            return $"Owner: {owner}";
        }

        private static string GetFileOwnerInformation(FileInfo fileInfo) {
            var owner = fileInfo.GetAccessControl().GetOwner(typeof(System.Security.Principal.NTAccount));
            return $"Owner: {owner}";
        }

        private static string GetPermissionsInfoUnix(string path) {
            var fileInfo = new UnixFileInfo(path);
            // Reads the mode bits and owning user of the path itself, so a missing path is not
            // walked upward.
            return $"File {path} {System.Environment.NewLine} \t Access Permissions: {fileInfo.FileAccessPermissions} {System.Environment.NewLine} \t Owner: {fileInfo.OwnerUser}";
        }
    }
}
