using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Identity.Login;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ServerCommunications
{
    /// <summary>
    /// General information that can be extracted from the server Handshake.
    /// Currently it only shows the server kind and version.
    /// </summary>
    public class ApplicationServerInfo
    {
        public const string ServerKindPropertyName = "ServerKind";
        public const string ApplicationServerVersionPropertyName = "ApplicationServerVersion";
        
        private string applicationServerKind;
        private string applicationServerVersion;


        public string ApplicationServerKind
        {
            get {return applicationServerKind;}
            set {applicationServerKind = value;}
        }

        public string ApplicationServerVersion
        {
            get {return applicationServerVersion;}
            set {applicationServerVersion = value;}
        }

        public ApplicationServerInfo()
        {
            applicationServerKind = "";
            applicationServerVersion = "";
        }
        
        /// <summary>
        /// Missing handshake keys leave the matching field null, unlike the parameterless
        /// constructor, which uses "".
        /// </summary>
        public ApplicationServerInfo(IDictionary<string, string> handshakeData)
        {
            handshakeData.TryGetValue(ServerKindPropertyName, out var kind);
            handshakeData.TryGetValue(ApplicationServerVersionPropertyName, out var version);
            
            applicationServerKind = kind;
            applicationServerVersion = version;
        }
        
    }
    
    /// <summary>
    /// Service Studio can detect known installations (that is, known hosts it has seen before) and offer the user a list of applications it
    /// can connect to on those installations.  To support this, a cache of connections to installations is kept, with a list of the most recently
    /// known set of installed applications.  This class establishes a service for associating downloaded lists of applications with known installations.
    /// </summary>
    public sealed class KnownAppInstallations
    {
        /// <summary>
        /// Reads and writes are locked on the dictionary itself. An unknown login returns an empty
        /// sequence instead of throwing. The stored sequence is returned as given, so the caller
        /// shares it.
        /// </summary>
        public IEnumerable<ObjectKey> GetInfo(ILoginInfoBase loginInfo) {
            lock (cache) {
                if (!cache.ContainsKey(loginInfo)) return Enumerable.Empty<ObjectKey>();
                return cache[loginInfo];
            }
        }

        /// <summary>
        /// Replaces any earlier list for the same login. Change fires outside the lock, so handlers
        /// can call back into this cache without blocking.
        /// </summary>
        public void SetInfo(ILoginInfoBase loginInfo, IEnumerable<ObjectKey> appList) {
            lock (cache) {
                cache[loginInfo] = appList;
            }
            if (Change != null) Change();
        }

        public IEnumerable<ObjectKey> this[ILoginInfoBase loginInfo] {
            get { return GetInfo(loginInfo); }
            set { SetInfo(loginInfo, value); }
        }


        public event Action Change;

        Dictionary<ILoginInfoBase, IEnumerable<ObjectKey>> cache = new Dictionary<ILoginInfoBase, IEnumerable<ObjectKey>>();
    }

    /// <summary>
    /// Describes the publicly viewable contents of an bridania server.  This includes the list of applications, their descriptions, and icons, but
    /// it *doesn't* include functional entities like applications and actions (which have to be discovered through introspection).
    ///
    /// The same server/user pair may return a range of different server application lists, since different versions of the server require different
    /// sets of information.  We don't want to manage to break backwards-compatibility with these lists, so each server/user pair can have a set
    /// of <code>InfoHash</code> values, representing individual versions of the list that has been fetched and/or saved in the block.
    ///
    /// Not that this differs from ServerApplicationsBlock: this one deals with information about software running on a host (including protocol
    /// version, and application description), ServerApplicationsBlock deals with _how_ to find that software, namely a mapping from a host name to
    /// the location of the applications service running on that host.
    /// </summary>
    public sealed class ServerApplicationsInfo : IServerApplicationsInfo {

        public interface IAppInfo {
            string Name { get; }

            string Description { get; }

            byte[] Icon { get; }

            string FrontOfficeEspaceName { get; }

            string BackOfficeEspaceName { get; }
        }

        public class App : IAppInfo {
            public string Name { get; set; }

            public string Description { get; set; }

            public byte[] Icon { get; set; }

            public string FrontOfficeEspaceName { get; set; }

            public string BackOfficeEspaceName { get; set; }
        }

        static IDictionary<string, ServerApplicationsInfo> FIXME_appCache = new Dictionary<string, ServerApplicationsInfo>();

        private IList<App> appsList;

        public string Host { get; private set; }

        public string Version { get; private set; }

        public string InfoHash { get; private set; }

        public bool IsOutdated { get; private set; }

        private ServerApplicationsInfo() {
        }

        /// <summary>
        /// The application-list hash keys the static cache. When the handshake lacks one, every
        /// such server shares a single fixed placeholder key.
        /// </summary>
        private static string GetHashFromHandshake(IDictionary<string, string> handshakeData) {
            string hash;
            handshakeData.TryGetValue("ApplicationListHash", out hash);
            return hash ?? "- unknown hash -";
        }

        /// <summary>
        /// Missing host or version become "Unknown", so these properties are never null.
        /// </summary>
        public ServerApplicationsInfo(string hostName, IDictionary<string, string> handshakeData)
            : this() {
            Host = hostName ?? "Unknown";
            string hubServerVersion;
            handshakeData.TryGetValue("HubServerVersion", out hubServerVersion);
            Version = hubServerVersion ?? "Unknown";
            InfoHash = GetHashFromHandshake(handshakeData);
        }

        /// <summary>
        /// Only Name, Description, Icon and FrontOfficeEspaceName are copied into each App. The new
        /// instance then replaces any cached entry with the same hash, whatever the host or user.
        /// </summary>
        public ServerApplicationsInfo(string hostName, string userName, IDictionary<string, string> handshakeData, IEnumerable<IAppInfo> appInfo)
              : this(hostName, handshakeData) {
            IList<App> apps = new List<App>(appInfo.Select(aInfo => new App() {Name = aInfo.Name, Description = aInfo.Description, Icon = aInfo.Icon, FrontOfficeEspaceName = aInfo.FrontOfficeEspaceName}));
            string hash = GetHashFromHandshake(handshakeData);
            this.appsList = apps;
            lock (FIXME_appCache) FIXME_appCache[hash] = this;
        }

        /// <summary>
        /// Looks up the cache by handshake hash alone; host and user are not part of the key. On a
        /// miss it returns an entry with no app list, marked IsOutdated, and does not add it to the
        /// cache.
        /// </summary>
        public static ServerApplicationsInfo LoadFromCache(string hostName, string userName, IDictionary<string, string> handshakeData) {
            string hash = GetHashFromHandshake(handshakeData);
            lock (FIXME_appCache) {
                if (FIXME_appCache.ContainsKey(hash)) {
                    return FIXME_appCache[hash];
                }
                else {
                    return new ServerApplicationsInfo(hostName, handshakeData) {
                        IsOutdated = true,
                    };
                }
            }
        }
    }
}
