/*
 * Declares the disposable contract for calls to the Service Center web service: exchanging
 * metrics, looking up login providers, fetching fragment hashsets, publishing applications and
 * uploading modules. Each call returns its main result directly and passes any further data back
 * through out parameters, so a caller gets everything from one call.
 */
using System;
using System.Collections.Generic;
using BridaNia.Communication.Identity;
using OMTSDK = BridaNia.MetaModel.Framework;

using BridaNia.Communication.ServiceCenter.Model;
using BridaNia.Communication.ServiceCenter.Reference.ServiceStudio;
using BridaNia.Communication.WebServices.ServiceCenter.Client;

using BridaNia.clToInt;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.ServiceCenter
{
    using BridaNia.RuntimeCommon;


    internal interface IServiceCenter : IDisposable
    {

        #region Metrics
        /// <summary>
        /// The implementation sends the month and week ids to the server and returns the server's
        /// result list as a Vector.
        /// </summary>
        BridaNia.clToInt.Vector<Integer> MetricsSynchronized(int[] months, int[] weeks);
        string Metrics_Fetch(out Integer[] months, out Integer[] weeks);
        #endregion // Metrics

        /// <summary>
        /// Returns the Login Providers associated to an user/password 
        /// </summary>
        List<AuthProvider> GetUserProviders(string version, string keyHash, string providerID);

        #region Fragment HashSet


        /// <summary>
        /// The int result is the version id from the server; the out parameters hold the returned
        /// hashset, status code and fragment data.
        /// </summary>
        int GetHashset_Fragments(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, string selectedEspaces = null);

        // Similar to the above, but will fetch the "static" variant of the hashstrings
        int GetHashset_FragmentsPTA(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, bool fetchStaticData, string selectedEspaces = null);

        #endregion

        #region Publishing
        HEMessage[] PublishPTA(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, out string errorMessage, out string errorCode);

        HEMessage[] PublishPTA_TEMP(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, string hubEndpointVersion, out string errorMessage, out string errorCode);

        #endregion

        #region Upload Fragments
        /// <summary>
        /// Returns the server's module id; keyMismatch is true when the server reports that the
        /// module exists with a different key.
        /// </summary>
        int Upload(string eSpaceName, string applicationNameRequester, byte[] espacePackage, int uploadedVersionID, string loginKeyToken, ObjectKey newAppKey, bool deprecateVersions, out int versionId, out HEMessage[] messages, out bool keyMismatch);
        #endregion
    }
}
