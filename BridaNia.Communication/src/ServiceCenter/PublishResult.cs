using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Identity;
using BridaNia.RuntimeCommon;
using WSPublishResult = BridaNia.Communication.WebServices.ServiceCenter.Client.PublishResult;
using WSVersionComparison = BridaNia.Communication.WebServices.ServiceCenter.Client.VersionComparison;

namespace BridaNia.Communication.ServiceCenter {

    /// <summary>
    /// Read-only snapshot of a web service publish result, with its messages mapped through the
    /// host info of the server that answered.
    /// </summary>
    public class PublishResult : IPublishRequestResult {
        readonly bool hasErrors;
        readonly IEnumerable<IMessage> messages;
        readonly int eSpaceId;
        readonly int versionId;
        readonly string key;
        readonly IPublishVersionComparison versionComparison;
        readonly bool needsCatalog;
        readonly bool needsReplace;

        /// <summary>
        /// eSpaceId is copied from the web service result, so ESpaceId reads the published entity's
        /// identifier on instances built by this constructor.
        /// </summary>
        internal PublishResult(WSPublishResult wsResult, HostInfo hostInfo) {
            this.hasErrors = wsResult.HasErrors;
            this.messages = wsResult.Messages.ToMessages(hostInfo);
            this.eSpaceId = wsResult.ESpaceId;
            this.versionId = wsResult.VersionId;
            this.key = wsResult.PublishId;
            this.versionComparison = new PublishVersionComparison(wsResult.VersionComparison);
            this.needsCatalog = wsResult.NeedsCatalog;
            this.needsReplace = wsResult.NeedsReplace;
        }

        /// <summary>
        /// Indicates whether publish has succeeded or not.
        /// </summary>
        public bool HasErrors { 
            get { 
                return hasErrors; 
            } 
        }

        /// <summary>
        /// The corresponding messages received from the server. 
        /// When <see cref="HasErrors"/> is <c>false</c>, this collection may still contain messages (e.g. with information).
        /// </summary>
        public IEnumerable<IMessage> Messages {
            get {
                return messages;
            }
        }

        /// <summary>
        /// The identifier of the published entity.
        /// </summary>
        public int ESpaceId {
            get {
                return eSpaceId;
            }
        }

        /// <summary>
        /// The version identifier of the published entity.
        /// </summary>
        public int VersionId {
            get {
                return versionId;
            }
        }

        /// <summary>
        /// In publish intention phase, this is the key to be used throughout the process when publishing.
        /// The server duplicates this information in the <see cref="PublishIntention.Key"/> property.
        /// In Deployment API, if a publish operation is already in progress, this key refers to that operation.
        /// </summary>
        public string Key {
            get {
                return key;
            }
        }

        /// <summary>
        /// Backend version comparison information.
        /// </summary>
        public IPublishVersionComparison VersionComparison {
            get {
                return versionComparison;
            }
        }

        /// <summary>
        /// For votes, indicates whether or not the resource needs a catalog assigned to be published.
        /// When true, vote should be rejected and update request contain one new catalog.
        /// </summary>
        public bool NeedsCatalog {
            get {
                return needsCatalog;
            }
        }

        /// <summary>
        /// For votes, indicates whether or not the resource needs to be replaced with a resource in another catalog to be published.
        /// When true, vote should be rejected and update request should indicate that publish should replace existing.
        /// </summary>
        public bool NeedsReplace {
            get {
                return needsReplace;
            }
        }

        /// <summary>
        /// Always true for this result type, whatever the server sent.
        /// </summary>
        public bool NeedsVersionId => true;
    }

    /// <summary>
    /// Typed copy of the server's version comparison. Every setter is private, so values are fixed
    /// once constructed.
    /// </summary>
    public class PublishVersionComparison : IPublishVersionComparison {
        VersionComparisonResult result;
        int lastServerVersion;
        string lastUploadUser;
        DateTime lastUploadDateTime;

        internal PublishVersionComparison(WSVersionComparison wsVersionComparison) {
            // The wire value is an integer and is cast to the enum. Undefined values are rejected
            // here, so Result only ever holds a defined member.
            if (!Enum.IsDefined(typeof(VersionComparisonResult), wsVersionComparison.Result)) {
                throw new ArgumentException(nameof(wsVersionComparison.Result) + " " + wsVersionComparison.Result.ToString());
            }
            this.Result = (VersionComparisonResult)wsVersionComparison.Result;
            this.LastServerVersion = wsVersionComparison.LastServerVersion;
            this.LastUploadUser = wsVersionComparison.UploadUser;
            this.LastUploadDateTime = wsVersionComparison.UploadDate;
        }

        /// <summary>
        /// Comparison described as an element of the <see cref="VersionComparisonResult"/> enum.
        /// </summary>
        public VersionComparisonResult Result {
            get {
                return result;
            }

            private set {
                result = value;
            }
        }

        /// <summary>
        /// Last version the server has. This is the version a repository should consider as last checked so that the client may publish.
        /// </summary>
        public int LastServerVersion {
            get {
                return lastServerVersion;
            }

            private set {
                lastServerVersion = value;
            }
        }

        /// <summary>
        /// Specifies the user whos published the version that was upload last to the repository.
        /// </summary>
        public string LastUploadUser {
            get {
                return lastUploadUser;
            }

            private set {
                lastUploadUser = value;
            }
        }

        /// <summary>
        /// Specifies the DateTime when the last version was published. 
        /// </summary>
        public DateTime LastUploadDateTime {
            get {
                return lastUploadDateTime;
            }

            private set {
                lastUploadDateTime = value;
            }
        }


    }
}
