using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace BridaNia.RuntimeCommon {
    public static class MutexHelper {
        [ST(Translate = false)]
        private static MutexSecurity GetMutexSecurityDefaults() {
            var everyoneIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            var mutexSecurity = new MutexSecurity();

            // Everyone gets full access so processes under other accounts can open the same named
            // mutex. The Deny rules below still block changing its permissions or deleting it.
            mutexSecurity.AddAccessRule(
                new MutexAccessRule(everyoneIdentifier,
                    MutexRights.FullControl,
                    AccessControlType.Allow));

            mutexSecurity.AddAccessRule(
                new MutexAccessRule(everyoneIdentifier,
                    MutexRights.ChangePermissions,
                    AccessControlType.Deny));

            mutexSecurity.AddAccessRule(
                new MutexAccessRule(everyoneIdentifier,
                    MutexRights.Delete,
                    AccessControlType.Deny));

            return mutexSecurity;
        }

        public static Mutex CreateMutex(string mutexName, bool globalMutex) {
            // With globalMutex, the Global\ prefix makes the name visible across all sessions
            // rather than only the caller's session.
            return CreateMutex((globalMutex ? "Global\\" : "") + mutexName);
        }

        [ST(TransformWith = STTransformWith.ReplaceBodyTransform, Args = new[] { "return new Mutex(mutexName);" })]
        private static Mutex CreateMutex(string mutexName) {
            bool createdNew;
            // If the name already exists, the existing mutex is opened and createdNew is ignored.
            // The caller does not own the mutex on return.
            // Access control lists exist only on Windows; elsewhere the named mutex is created
            // without them.
            if (!System.OperatingSystem.IsWindows())
                return new Mutex(false, mutexName, out createdNew);
            return MutexAcl.Create(false, mutexName, out createdNew, GetMutexSecurityDefaults());
        }
    }
}
