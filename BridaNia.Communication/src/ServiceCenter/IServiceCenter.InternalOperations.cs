using System;
using System.Collections.Generic;
using System.Threading;

using BridaNia.Communication.Identity;
using OMTSDK = BridaNia.MetaModel.Framework;

using BridaNia.Communication.ServiceCenter.Model;
using BridaNia.Communication.WebServices.ServiceCenter.Client;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using BridaNia.clToInt;

namespace BridaNia.Communication.ServiceCenter
{
    using BridaNia.RuntimeCommon;

    /// <summary>
    /// Service Center operations used by the IDE; it is IDisposable because the implementation owns
    /// the connection.
    /// </summary>
    internal interface IServiceCenter : IDisposable
    {

        #region Metrics
        BridaNia.clToInt.Vector<Integer> MetricsSynchronized(int[] months, int[] weeks);
        string Metrics_Fetch(out Integer[] months, out Integer[] weeks);
        #endregion // Metrics

        #region Reference
        /// <summary>
        /// Cancellation only discards the result once the call returns; in that case the method
        /// returns null and status is null.
        /// </summary>
        ReferenceType? GetReferenceDetails(string appName, string loginKeyToken, string name, string espaceName, CancellationToken cancellationToken, out string status);

        /// <summary>
        /// When cancelled, the method returns an empty array and status is null; the remote call is
        /// still made.
        /// </summary>
        ReferenceType[] ListReferenceable(string app, string loginKeyToken, CancellationToken cancellationToken, out string status);
        #endregion

        /// <summary>
        /// Returns the Login Providers associated to an user/password 
        /// </summary>
        List<AuthProvider> GetUserProviders(string version, string keyHash, string providerID);

        /// <summary>
        /// Handshake performs a handshaking operation with the Service Center that verifies if the IDE can work with the Service Center version and checks if the user exists and has the correct password;
        /// </summary>
        /// <param name="clientVersion">IDE version with which the handhsake occurs</param>
        /// <param name="ideName">Name of the IDE</param>
        /// <param name="user">User name</param>
        /// <param name="loginKeyToken">Should have Login Key and Token</param>
        /// <param name="error">Web service returned error</param>
        /// <returns>Was the handshake operation succesful?</returns>
        bool Handshake(string clientVersion, string ideName, string user, string loginKeyToken, out string error);

        #region Axis

        /// <param name="tableData">Records to be sent to server and inserted in EventHistory table (rows)</param>
        /// <param name="existingRecords">List of existing record (rows) on server associated with record data (Foreign Key)</param>
        /// <param name="rec">List of pairs <error, atribute or tableName>. e.g.: <Error.RECOK, "" |  Error.RECUnknowColumn (column name> | Error.RECInvalidForeignKey (table name)></param>
        ImportTableErrorCode SynchronizeTable(string appName, string tableName, string loginKeyToken, string tableData, Entity_Record[] existingRecords, out List<Pair<int, string>> rec, out string errorText);
        /// <summary>
        /// The implementation makes no server call; it always returns true, an empty error and an
        /// empty list.
        /// </summary>
        bool Synchronized(string appName, string loginKeyToken, string hub, DateTime begin, DateTime end, int cycles, DateTime nextTime, out List<Pair<int, string>> exisHashes, out string error);
        #endregion

        #region Fragment HashSet

        /// <summary>
        /// selectedEspaces is optional and is not used by this call.
        /// </summary>
        int GetHashset_Fragments(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, string selectedEspaces = null);

        // Similar to the above, but will fetch the "static" variant of the hashstrings
        int GetHashset_FragmentsPTA(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, bool fetchStaticData, string selectedEspaces = null);

        #endregion

        #region Publishing
        /// <summary>
        /// The descriptor is sent as its XmlDef; messages come back with errorMessage and
        /// errorCode.
        /// </summary>
        HEMessage[] PublishPTA(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, out string errorMessage, out string errorCode);

        /// <summary>
        /// Same as PublishPTA, with hubEndpointVersion added for the TEMP endpoint.
        /// </summary>
        HEMessage[] PublishPTA_TEMP(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, string hubEndpointVersion, out string errorMessage, out string errorCode);

        #endregion

        #region Upload Fragments
        /// <summary>
        /// Returns the eSpaceId; keyMismatch shows the module already exists with a different key
        /// than newAppKey.
        /// </summary>
        int Upload(string eSpaceName, string applicationNameRequester, byte[] espacePackage, int uploadedVersionID, string loginKeyToken, ObjectKey newAppKey, bool deprecateVersions, out int versionId, out HEMessage[] messages, out bool keyMismatch);
        #endregion
    }
}
