/*
 * Wraps the generated SOAP client behind a small API of its own. It copies this namespace's
 * mapping type into the client's type, puts a per-call timeout on the long operations and retries
 * message fetches. Out values are first received into locals and then copied to the caller.
 */
namespace BridaNia.HubEdition.OSPTool.WebServices.Abstraction
{
    using System;
    using System.Linq;

    using Concrete = BridaNia.HubEdition.OSPTool.WebServices.Solutions;


    /// <summary>
    /// Mirrors the client's mapping type; ConvertToConcrete copies both fields over before a
    /// publish.
    /// </summary>
    public sealed class DBCatalogMapping {
        public string EspaceName { get; set; }

        public string CatalogName { get; set; }
    }

    public sealed class Properties {
        public string Name;
        public string Value;
    }

    public class Solutions
    {
        /// <summary>
        /// {0} takes the scheme and {1} the host, optionally with a port.
        /// </summary>
        public const string ADDRESS_TEMPLATE = "{0}://{1}/ServiceCenter/Solutions.asmx";

        readonly Concrete.Solutions solutions;

        /// <summary>
        /// Raises the client timeout to 300000 ms for one call and restores the old value in
        /// finally, even when the call throws. The value belongs to the instance, so any other call
        /// on it meanwhile also sees it.
        /// </summary>
        T ExecuteWithTimeout<T>(Func<T> act)
        {
            var old = solutions.Timeout;
            try
            {
                solutions.Timeout = 300000;
                return act();

            }
            finally
            {
                solutions.Timeout = old;
            }


        }

        public string Protocol
        {
            get
            {
                return Url.StartsWith(Uri.UriSchemeHttps) ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
            }
        }
        public string Url { get; }

        public Solutions(string url)
        {
            solutions = new Concrete.Solutions()
            {
                Url = url
            };
            Url = url;
        }

        Concrete.DBCatalogMapping[] ConvertToConcrete(DBCatalogMapping[] mappings) 
        {
            // A null array stays null instead of becoming an empty array.
            if (mappings == null)
                return null;

            return mappings.Select( m => new Concrete.DBCatalogMapping()
                {
                    EspaceName = m.EspaceName,
                    CatalogName = m.CatalogName
                }).ToArray();
        }

        public string TestLogin(string username, string password)
        {
            var old = solutions.Timeout;
            try
            {
                // Login checks get a shorter 60000 ms limit, restored the same way.
                solutions.Timeout = 60000;
                return solutions.TestLogin(username, password);

            }
            finally
            {
                solutions.Timeout = old;
            }
        }

        public bool Handshake(string username, string password, string version, string lastUpgradeVersion, out string error)
        {
            // Uses the client's current timeout and no retry.
            return solutions.Handshake(username, password, version, lastUpgradeVersion, out error);

        }

        public string GetMessages(string username, string password, int SolutionPubId, int LastSeenId)
        {
            // Each attempt gets the long timeout, and the retry helper is given 3 and 1000 with no
            // extra argument.
            return RuntimeCommon.Retry.DoWithRetries(() => ExecuteWithTimeout(()=>solutions.GetMessages(username, password, SolutionPubId, LastSeenId)), 3, 1000, null);
        }

        public void PublishRunning(string username, string password, string solutionName, bool cleanPublish, out int solutionPublicationId)
        {
            // Out parameters cannot be used inside a lambda, so a local receives the id and is
            // copied out afterwards; the client also gets false before cleanPublish and its return
            // value is dropped.
            var solutionPublicationIdTemp = 0;
            ExecuteWithTimeout(() => solutions.PublishRunning(username, password, solutionName, false, cleanPublish, out solutionPublicationIdTemp));
            solutionPublicationId = solutionPublicationIdTemp;
        }

        public string Publish(string username, string password, byte[] File, string Filename, bool JustUpload, bool CleanPublish, bool IsInteractive,
                                                  DBCatalogMapping[] CatalogMappings, string ReuseTablesOnMove,
                                                  out int SolutionPubId, out string PackUID, out int PackSchemaVersion, out bool NeedsConfiguration)
        {
            var solutionPubIdTemp = 0;
            string packUIDTemp = null;
            var packSchemaVersionTemp = 0;
            var needsConfigurationTemp = false;

            // The client receives the negation of IsInteractive, placed after CleanPublish, e.g.
            // an interactive call sends false.
            var ret = ExecuteWithTimeout(()=>solutions.Publish(username, password, File, Filename, JustUpload, CleanPublish, !IsInteractive,ConvertToConcrete(CatalogMappings),
                ReuseTablesOnMove, out solutionPubIdTemp, out packUIDTemp, out packSchemaVersionTemp, out needsConfigurationTemp));
            SolutionPubId = solutionPubIdTemp;
            PackUID = packUIDTemp;
            PackSchemaVersion = packSchemaVersionTemp;
            NeedsConfiguration = needsConfigurationTemp;

            return ret;
        }

        public void PublishWithoutConfiguration(string username, string password, bool JustUpload, bool CleanPublish, bool IsInteractive, 
            int SolutionPubId, string PackUID, int PackSchemaVersion, string ReuseTablesOnMove)
        {
            // This call keeps the client's default timeout; IsInteractive is again negated and
            // sent after PackSchemaVersion.
            solutions.PublishWithoutConfiguration(username, password, JustUpload, CleanPublish, SolutionPubId,  PackUID, PackSchemaVersion, !IsInteractive, ReuseTablesOnMove);
        }

        public Properties[] GetPropertiesForHandshake() {
            // Copies only Name and Value of each client item into this namespace's Properties.
            return solutions.GetPropertiesForHandshake().Select(p => new Properties() {Name = p.Name, Value = p.Value}).ToArray();
        }

        public Properties[] GetProperties(string username, string password) {
            return solutions.GetProperties(username, password).Select(p => new Properties() {Name = p.Name, Value = p.Value}).ToArray();
        }
    }
}
