/*
 * Wraps a ModuleInfo as a read-only row. Most of its properties pass straight through to the
 * wrapped info, and two of them format values for display. Equality and hashing both delegate to
 * the wrapped ModuleInfo, so two entries match exactly when their infos are equal by ModuleInfo's
 * own rules.
 */
using System;
using ServiceStudio.ServerCommunications.API;
using BridaNia.FrameworkExtensions;

namespace ServiceStudio.View
{
    public struct DownloadEntry
    {
        /// <summary>
        /// Set only in the constructor. Every property reads through this field, so an entry
        /// reflects whatever the ModuleInfo returns at read time.
        /// </summary>
        private readonly ModuleInfo eSpaceInfo;
        public ModuleInfo ESpaceInfo
        {
            get
            {
                return eSpaceInfo;
            }
        }
        
        public DownloadEntry(ModuleInfo eSpaceInfo)
        {
            this.eSpaceInfo = eSpaceInfo;
        }

        public string ApplicationName
        {
            get
            {
                return eSpaceInfo.ApplicationName;
            }
        }
        public string Name
        {
            get
            {
                return eSpaceInfo.Name;
            }
        }
        public string Description
        {
            get
            {
                return eSpaceInfo.Description;
            }
        }
        public DateTime UploadDate
        {
            get
            {
                return eSpaceInfo.UploadDate;
            }
        }
        /// <summary>
        /// Formatted through GetDateTimeString on each read rather than cached.
        /// </summary>
        public string UploadDateAsString
        {
            get
            {
                return UploadDate.GetDateTimeString();
            }
        }
        public string UploaderUsername
        {
            get
            {
                return eSpaceInfo.UploaderUsername;
            }
        }
        public string UploaderName
        {
            get
            {
                return eSpaceInfo.UploaderName;
            }
        }
        public int Version 
        {
            get
            {
                return eSpaceInfo.Version;    
            }
        }
        /// <summary>
        /// Yields "Yes" for an active module and an empty string otherwise, never "No".
        /// </summary>
        public string Published
        {
            get
            {
                return eSpaceInfo.IsActive ? "Yes" : String.Empty;
            }
        }
        public string CommitMessage
        {
            get
            {
                return eSpaceInfo.CommitMessage;
            }
        }
        /// <summary>
        /// The is check rejects null and any other type before the unboxing cast. Object.Equals
        /// then counts two null infos as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DownloadEntry))
            {
                return false;
            }

            var other = (DownloadEntry) obj;
            return Object.Equals(ESpaceInfo, other.ESpaceInfo);
        }

        /// <summary>
        /// Hashes the same wrapped info that Equals compares, keeping equal entries in the same
        /// hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return ESpaceInfo.GetHashCode();
        }
    }
}
