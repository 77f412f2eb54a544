/*
 * Describes one lock entry: its id, its permission and whether it came from a try-style
 * acquisition. FullLockId puts the permission and a colon before the id unless the permission is
 * None, then adds "Try" in front for tentative entries, so a tentative one reads
 * Try<permission>:<id>.
 */
namespace ServiceStudio.Common.Concurrency.Tracking {
    public class LockInfo {
        public readonly string LockId;
        public readonly LockPermission Permission;
        public readonly bool WasTentativeAcquisition;

        public LockInfo(string lockId, LockPermission permission,bool wasTentativeAcquisition) {
            LockId = lockId;
            Permission = permission;
            WasTentativeAcquisition = wasTentativeAcquisition;
        }
        
        public string FullLockId {
            get {
                var lockId = LockId;
                if (Permission != LockPermission.None)
                    lockId = $"{Permission}:{lockId}";

                if (WasTentativeAcquisition)
                    lockId = "Try" + lockId;
                return lockId;
            }
        }

        public override string ToString() {
            return FullLockId;
        }
    }
}
