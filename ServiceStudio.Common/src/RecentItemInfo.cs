/*
 * Describes one recently opened item: either a local file given by Path, or a published module
 * given by ESpace on a host. ToString prefers the local path, then "module@host", and otherwise
 * returns empty text.
 */
using System;
using BridaNia.Communication.Identity;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common {
    public struct RecentItemInfo {

        #region Statics

        /// <summary>
        /// The default value has all strings null and a HostInfo that is only created on first
        /// read.
        /// </summary>
        public static readonly RecentItemInfo Empty;

        /// <summary>
        /// The host name under which the modules opened from the local disk are kept.
        /// </summary>
        public const string LOCAL_NODE_NAME = "DiskHostName";


        private HostInfo hostInfo;

        #endregion

        #region Properties

        public HostInfo HostInfo {
            get {
                // As this is a struct, the HostInfo created here is kept only in the copy the
                // getter runs on. Reading through a readonly field such as Empty creates a new
                // HostInfo on each read.
                if (hostInfo == null) {
                    hostInfo = new HostInfo();
                }

                return hostInfo;
            }
            set {
                hostInfo = value;
            }
        }

        public string ApplicationName {
            get;
            set;
        }

        public string ApplicationKey {
            get;
            set;
        }

        public bool ApplicationIsIsolated {
            get;
            set;
        }

        public string ESpace {
            get;
            set;
        }

        public string ESpaceKey {
            get;
            set;
        }

        public string Path {
            get;
            set;
        }

        public DateTime LastOpenedDate {
            get;
            set;
        }

        public bool IsLocalFile {
            // When both Path and ESpace are set, ToString treats the item as a local file.
            get { return StringUtils.IsEmpty(Path) == false; }
        }

        public bool IsPublishedItem {
            get { return StringUtils.IsEmpty(ESpace) == false; }
        }
        #endregion

        

        #region overrides

        public override string ToString() {
            // local file
            if (IsLocalFile) {
                return Path;
            }

            // web file
            if (IsPublishedItem) {
                // For ESpace "Orders", this gives "Orders@" followed by whatever
                // GetCompleteHostName returns.
                return String.Format("{0}@{1}", ESpace, HostInfo.GetCompleteHostName());
            }

            return String.Empty;
        }

        #endregion
    }
}
