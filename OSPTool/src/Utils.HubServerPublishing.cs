/*
 * Connects the publishing tool to a hub server's solution web service and turns the server's
 * replies into results the tool can show. CreateWS keeps one web-service client per host, and
 * every server call goes through it. Handshake fills the host info, checks the connection's
 * security constraints, logs in, and then refreshes the static server-property fields; if login
 * fails, it compares the tool's last upgrade version with the server's version. Publish,
 * PublishRunning, PublishWithoutConfiguration and GetPublishMessages each catch their exceptions
 * and return a PublishMessages holding a single error. Successful replies are parsed from the
 * server's XML by XmlToMessages, and exception text is shortened by ClearMessage. The
 * MessageBoxShow overloads map message types to dialog icons.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Net;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using BridaNia.IntegrationStudio.Interface.Utils.MessageBoxExLib;
using BridaNia.HubEdition.OSPTool.WebServices.Abstraction;
using BridaNia.FrameworkExtensions;
using BridaNia;

namespace BridaNia.HubEdition.OSPTool
{
    internal static class Utils
    {
        /// <summary>
        /// Value the server-property fields hold until a refresh fills them. TryUpdateProperties
        /// first overwrites them with "[ERROR]", so "[ERROR]" means a refresh was attempted but the
        /// value was never received.
        /// </summary>
        private const string PropertyDefaultValue = "[NOT CONNECTED]";
        /// <summary>
        /// Built once for the class; CreateWS uses it to turn a HostInfo into the web-services URL
        /// of the new client.
        /// </summary>
        private static readonly IAddressUtils AddressUtils = new AddressUtils(new IPUtils(new DnsProvider()));

        /// <summary>
        /// Filled by TryUpdateProperties. HubServerVersion and HubServerInstallerId are also passed
        /// to the telemetry that SubmitFeedback creates. HubServerLicenseEdition is not reset to
        /// "[ERROR]" before a refresh, so after a failed refresh it keeps its previous value.
        /// </summary>
        public static string HubServerVersion = PropertyDefaultValue;
        public static string HubServerInstallerId = PropertyDefaultValue;
        public static string HubServerLicenseEdition = PropertyDefaultValue;
        public static string HubServerWindowsVersion = PropertyDefaultValue;
        /// <summary>
        /// Set from the "TwoStepPublishMode" server property; any text other than a valid boolean
        /// leaves it false.
        /// </summary>
        public static bool TwoStepPublishMode = false;

        /// <summary>
        /// Holds one Solutions client per HostInfo, created lazily by CreateWS. This class never
        /// removes entries, so a host keeps its first client and URL for the life of the process.
        /// </summary>
        public static readonly ConcurrentDictionary<HostInfo, global::BridaNia.HubEdition.OSPTool.WebServices.Abstraction.Solutions> solutionCache = new ConcurrentDictionary<HostInfo, global::BridaNia.HubEdition.OSPTool.WebServices.Abstraction.Solutions>();

        // Separators used to format the message
        private static readonly String[] BeginSeparators = new String[] { "--> " };
        /// <summary>
        /// ClearMessage drops everything up to the first "--&gt; " and everything from the last "
        /// at " onward.
        /// </summary>
        private static readonly String[] EndSeparators = new String[] { "  at " };

        /// <summary>
        /// Mutable struct holding the result of one publish step. Copies are independent for the
        /// count and state fields, so callers must assign the returned value back. Messages is a
        /// reference, however, and every copy shares the same list.
        /// </summary>
        public struct PublishMessages
        {
            public String State;
            public Int32 ErrorCount;
            public Int32 BrokenReferenceCount;
            public Int32 LicenseErrorCount;
            public Int32 LastMessageId;
            public Boolean IsSubmitable;
            public HEMessageArrayList Messages;

            /// <summary>
            /// The string parameter is ignored. It exists only to give the struct a constructor
            /// that creates an empty Messages list, which the default value would leave null.
            /// </summary>
            public PublishMessages(String dummy)
            {
                this.State = String.Empty;
                this.ErrorCount = 0;
                this.BrokenReferenceCount = 0;
                this.IsSubmitable = false;
                this.LicenseErrorCount = 0;
                this.Messages = new HEMessageArrayList();
                this.LastMessageId = 0;
            }

            /// <summary>
            /// Builds a failed, non-submittable result with one message; the collection initializer
            /// adds to the list the constructor created.
            /// </summary>
            public static PublishMessages FromErrorMessage(HEMessage message)
            {
                return new PublishMessages(null)
                {
                    State = "error",
                    ErrorCount = 1,
                    IsSubmitable = false,
                    Messages = { message }
                };
            }

            /// <summary>
            /// State is replaced by the incoming state, counts are summed, and IsSubmitable becomes
            /// true if either side is. Messages are appended in their original order; for example,
            /// ErrorCount 1 merged with 2 gives 3. LastMessageId is not merged.
            /// </summary>
            internal void AddAll(PublishMessages messages)
            {
                this.State = messages.State;
                this.ErrorCount += messages.ErrorCount;
                this.BrokenReferenceCount += messages.BrokenReferenceCount;
                this.LicenseErrorCount += messages.LicenseErrorCount;
                this.IsSubmitable |= messages.IsSubmitable;
                foreach (HEMessage message in messages.Messages)
                {
                    this.Messages.Add(message);
                }
            }
        }
        #region Internal Methods

        /// <summary>
        /// Every telemetry call in SubmitFeedback targets the production environment.
        /// </summary>
        private static APIEnvironment GetEnvironment()
        {
            return APIEnvironment.Prod;
        }

        /// <summary>
        /// Handshake calls this before ValidateSecurityConstraints, so the host info is filled from
        /// the server before the security check runs.
        /// </summary>
        private static void FillHostInfoFromServer(Solutions ws, LoginInfo login)
        {
            var hostProperties = TryGetPropertiesForHandshake(ws);
            login.HostInfo.FillInfoFromProperties(hostProperties);
        }

        private static IDictionary<string, string> TryGetPropertiesForHandshake(Solutions ws)
        {
            // ToDictionary throws on duplicate property names; the exception reaches Handshake's
            // catch and becomes a login error.
            var hostProperties = ws.GetPropertiesForHandshake().ToDictionary(p => p.Name, p => p.Value);
            return hostProperties;
        }

        /// <summary>
        /// GetOrAdd may run the factory more than once when two threads ask for the same new host
        /// at the same time, but only one client is stored and returned.
        /// </summary>
        public static Solutions CreateWS(HostInfo host)
        {
            return solutionCache.GetOrAdd(host, (key) =>
            {
                string url = AddressUtils.GetWebServicesUrl(key);
                OSTrace.Info("creating_ws, {{ \"url\": \"{0}\" }}", url);
                var ws = new global::BridaNia.HubEdition.OSPTool.WebServices.Abstraction.Solutions(url);
                return ws;
            });
        }

        /// <summary>
        /// Sends the feedback event first, and its returned id links both uploads. The OSP bytes
        /// and then the log text are each uploaded under that id and announced with a file-upload
        /// event. The error out values are overwritten by each call and never read, so a reported
        /// failure does not stop the later steps.
        /// </summary>
        public static void SubmitFeedback(string eMail, string description, string logFile, byte[] ospFile)
        {
            ITelemetry telemetry = new Telemetry.Telemetry(Component.OSPTool, Utils.HubServerVersion, Utils.HubServerInstallerId, string.Empty, string.Empty, string.Empty, null, null);
            var eventDataFeedback = new TelemetryUserFeedback { Email = eMail, Message = description };
            Exception error;
            Guid generatedId = telemetry.NotifyNow(eventDataFeedback, GetEnvironment(), out error);

            // upload solution and errorlog to telemetry
            var fileName = "solution.osp";
            var response = telemetry.UploadFileSync(generatedId, ospFile, fileName, GetEnvironment());
            var eventDataSolutionUpload = TelemetryFileUpload.CreateFromFileName(response, fileName, string.Empty);
            telemetry.NotifyNow(eventDataSolutionUpload, GetEnvironment(), out error, Component.OSPTool, generatedId);

            fileName = "errordump.txt";
            // The log arrives as a string, but the upload takes bytes, so it is encoded as UTF-8.
            response = telemetry.UploadFileSync(generatedId, Encoding.UTF8.GetBytes(logFile), fileName, GetEnvironment());
            var eventDataLogUpload = TelemetryFileUpload.CreateFromFileName(response, fileName, string.Empty);
            telemetry.NotifyNow(eventDataLogUpload, GetEnvironment(), out error, Component.OSPTool, generatedId);
        }

        /// <summary>
        /// Returns an OK message on success, or an error message explaining the failure; exceptions
        /// never escape. The steps run in this order: get the client, fill the host info, check
        /// security, log in with the tool's current and last upgrade versions, then refresh
        /// properties.
        /// </summary>
        public static HEMessage Handshake(LoginInfo login)
        {
            try
            {
                OSTrace.Info("handshaking");
                var ws = CreateWS(login.HostInfo);
                FillHostInfoFromServer(ws, login);
                var currentPlatformVersion = VersionUtils.CurrentVersion.ToString();
                var password = login.EncryptedPasswordForWebServiceRequest();
                // Stops before the login call sends credentials when the host's constraints reject
                // the client's protocol; the protocol is compared case-insensitively with "https".
                if (!login.HostInfo.ValidateSecurityConstraints(ws.Protocol.EqualsIgnoreCase("https")))
                {
                    OSTrace.Info("handshaking_security_validation_failure"); 
                    return MR.GetMessage(MessageId.UnsecureConnection, login.HostInfo.HostName);
                }
                string errorMessage;
                var lastUpgradeVersion = Tool.LastUpgradeVersion.ToString();
                if (ws.Handshake(login.UserName, password, currentPlatformVersion, lastUpgradeVersion, out errorMessage))
                {
                    // Refreshes the static server properties only after a successful login. The
                    // server's errorMessage text is still carried inside the OK message.
                    TryUpdateProperties(login);
                    return new HEMessage(string.Empty, string.Empty, errorMessage, 0, string.Empty, HEMessageType.OK, false);
                }
                OSTrace.Info("handshaking_error");
                // An invalid-login exception name in the server text marks bad credentials. A
                // version-incompatibility message from CheckLastUpgradeVersion takes priority over
                // the plain login-failed message.
                if (errorMessage.Contains("BridaNia.HubEdition.RuntimePlatform.InvalidLoginException"))
                {
                    return CheckLastUpgradeVersion(login) ?? MR.GetMessage(MessageId.LoginFailed, errorMessage);
                }
                // Other server-side failures pass the server text through ClearMessage to drop
                // wrapper prefixes and trailing detail.
                return MR.GetMessage(MessageId.LoginError, login.HostInfo.HostName, ClearMessage(errorMessage));
            }
            catch (Exception exception)
            {
                OSTrace.Error("handshaking_error", exception);
                // Exceptions get the same priority: an incompatibility message if the server
                // version can be read and is older, otherwise a login error with the cleaned
                // exception text.
                return CheckLastUpgradeVersion(login) ?? MR.GetMessage(MessageId.LoginError, login.HostInfo.HostName, Utils.ClearMessage(exception));
            }
        }

        /// <summary>
        /// Returns an IncompatibleVersion message when the tool's last upgrade version is newer
        /// than the server's, otherwise null. It refreshes properties first, so HubServerVersion is
        /// either the server's value or "[ERROR]". "[ERROR]" is skipped, and a value that
        /// System.Version cannot parse throws inside the try and also gives null.
        /// </summary>
        private static HEMessage CheckLastUpgradeVersion(LoginInfo login)
        {
            // try to update properties to get version from server
            TryUpdateProperties(login);

            // do check
            try
            {
                // Only the text before the first space is parsed as the version. CompareTo greater
                // than zero means strictly newer, so equal versions pass.
                if (HubServerVersion != "[ERROR]" && Tool.LastUpgradeVersion.CompareTo(new System.Version(HubServerVersion.Split(' ')[0])) > 0)
                {
                    return MR.GetMessage(MessageId.IncompatibleVersion, Tool.LastUpgradeVersion.ToString(), HubServerVersion);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Marks version, installer id and Windows version as "[ERROR]" before calling the server,
        /// so a failure anywhere leaves that marker for CheckLastUpgradeVersion to detect. Only the
        /// five recognized property names are copied; other names are ignored, and every exception
        /// is swallowed.
        /// </summary>
        private static void TryUpdateProperties(LoginInfo login)
        {
            try
            {
                // mark all properties in error
                HubServerVersion = "[ERROR]";
                HubServerInstallerId = "[ERROR]";
                HubServerWindowsVersion = "[ERROR]";
                var ws = CreateWS(login.HostInfo);
                // Unlike the handshake properties, this call sends the user name and encrypted
                // password; every returned name/value pair is written to the trace.
                var propValues = ws.GetProperties(login.UserName, login.EncryptedPasswordForWebServiceRequest());
                OSTrace.Info("updating_properties, [{0}]", String.Join(",", propValues.Select(p => String.Format("\"{0}\":\"{1}\"", p.Name, p.Value))));

                foreach (global::BridaNia.HubEdition.OSPTool.WebServices.Abstraction.Properties prop in propValues)
                {
                    switch (prop.Name)
                    {
                        case "HubServerVersion":
                            HubServerVersion = prop.Value;
                            break;
                        case "HubServerInstallerId":
                            HubServerInstallerId = prop.Value;
                            break;
                        case "License Edition":
                            HubServerLicenseEdition = prop.Value;
                            break;
                        case "HubServerWindowsVersion":
                            HubServerWindowsVersion = prop.Value;
                            break;
                        case "TwoStepPublishMode":
                            // Boolean.TryParse writes false when the text is not a valid boolean.
                            Boolean.TryParse(prop.Value, out TwoStepPublishMode);
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The out values are set to 0, "" or false first, so they are defined even when the call
        /// throws. The whole file is read into memory and sent with its path. XmlToMessages runs
        /// inside the try, so an unparsable reply is also returned as a submittable error.
        /// </summary>
        public static PublishMessages Publish(
                        LoginInfo login,
                        string filePath,
                        Boolean justUpload,
                        Boolean cleanPublish,
                        Boolean IsInteractive,
                        DBCatalogMapping[] CatalogMappings,
                        string reuseTablesOnMove,
                        out Int32 solutionPubId,
                        out string packUID,
                        out Int32 packSchemaVersion,
                        out Boolean needsConfiguration)
        {
            OSTrace.Info("publish");
            solutionPubId = 0;
            packUID = "";
            packSchemaVersion = 0;
            needsConfiguration = false;
            try
            {
                var ws = CreateWS(login.HostInfo);
                var pubMessages = ws.Publish(login.UserName, login.EncryptedPasswordForWebServiceRequest(), File.ReadAllBytes(filePath), filePath, justUpload, cleanPublish, IsInteractive, CatalogMappings, reuseTablesOnMove, out solutionPubId, out packUID, out packSchemaVersion, out needsConfiguration);
                OSTrace.Info("publish_result, {{\"solution_publish_id\":{0}, \"pack_uid\":\"{1}\", \"pack_schema_version\":{2}, \"needs_configuration\":{3}}}", solutionPubId, packUID, packSchemaVersion, needsConfiguration);

                // Used only for the trace, built from the host name and the ids the server
                // returned.
                var reportUrl = $"{login.HostInfo.HostName}/ServiceCenter/Solution_Publish_Proxy.aspx?SolutionPubId={solutionPubId}&PackUID={packUID}&PackSchemaVersion={packSchemaVersion}&PackPublish=true&SolutionPublishAssetId=Solution";
                OSTrace.Info("Solution publish report available at: {0}", reportUrl);

                return Utils.XmlToMessages(pubMessages);
            }
            catch (Exception exception)
            {
                PublishMessages publish = new PublishMessages(null);
                publish.State = "error";
                publish.ErrorCount = 1;
                publish.IsSubmitable = true;
                // Chooses upload or publish wording from justUpload; both messages added below use
                // it.
                var messageId = justUpload ? MessageId.UploadError : MessageId.PublishError;
                publish.Messages.Add(MR.GetMessage(messageId, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                try
                {
                    // A 404 combined with a file of at least 30,000,000 bytes adds a second
                    // message about the IIS request limit. For example, a 31 MB file gets both
                    // messages, while a 29 MB file gets only the first. The inner try swallows
                    // FileInfo failures so the original error is still returned.
                    if (exception is WebException && ((WebException)exception).Response is HttpWebResponse
                        && ((HttpWebResponse)((WebException)exception).Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        var fileInfo = new FileInfo(filePath);
                        // Maximum size limit for the request, in bytes. The default value is 30000000
                        if (fileInfo.Length >= 30000000)
                        {
                            publish.Messages.Add(MR.GetMessage(messageId, login.HostInfo.HostName, "The upload of large files is limited by IIS. Please check the limits defined for IIS at " + login.HostInfo.HostName + "."));
                        }
                    }
                }
                catch { }

                return publish;
            }
        }
        
        /// <summary>
        /// Asks the server to publish with a label made of "Running at " plus the current UTC time;
        /// the call's return value is ignored.
        /// </summary>
        public static PublishMessages PublishRunning(
                        LoginInfo login,
                        Boolean cleanPublish,
                        out Int32 solutionPublishId)
        {
            OSTrace.Info("publish_running");
            solutionPublishId = 0;
            try
            {
                var ws = CreateWS(login.HostInfo);
                ws.PublishRunning(login.UserName, login.EncryptedPasswordForWebServiceRequest(), "Running at " + DateTime.UtcNow, cleanPublish, out solutionPublishId);
                OSTrace.Info("publish_running_result, {{\"solution_publish_id\":{0}}}", solutionPublishId);

                // Success gives an empty result: empty State, zero counts and no messages.
                return new PublishMessages(null);
            }
            catch (Exception exception)
            {
                PublishMessages publish = new PublishMessages(null);
                publish.State = "error";
                publish.ErrorCount = 1;
                publish.IsSubmitable = true;
                publish.Messages.Add(MR.GetMessage(MessageId.PublishError, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                return publish;
            }
        }

        /// <summary>
        /// Takes the same id, pack UID and schema version that Publish hands out through its out
        /// parameters. Nothing is parsed on success, and failures use upload or publish wording
        /// according to justUpload.
        /// </summary>
        public static PublishMessages PublishWithoutConfiguration(
                        LoginInfo login,
                        Boolean justUpload,
                        Boolean cleanPublish,
                        Boolean IsInteractive,
                        Int32 solutionPubId,
                        string packUID,
                        Int32 packSchemaVersion,
                        string reuseTablesOnMove)
        {
            OSTrace.Info("publish_without_configuration");
            try
            {
                var ws = CreateWS(login.HostInfo);
                ws.PublishWithoutConfiguration(login.UserName, login.EncryptedPasswordForWebServiceRequest(), justUpload, cleanPublish, IsInteractive, solutionPubId, packUID, packSchemaVersion, reuseTablesOnMove);
                return new PublishMessages(null);
            }
            catch (Exception exception)
            {
                PublishMessages publish = new PublishMessages(null);
                publish.State = "error";
                publish.ErrorCount = 1;
                publish.IsSubmitable = true;
                if (justUpload)
                {
                    publish.Messages.Add(MR.GetMessage(MessageId.UploadError, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                }
                else
                {
                    publish.Messages.Add(MR.GetMessage(MessageId.PublishError, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                }
                return publish;
            }
        }

        /// <summary>
        /// Passes lastSeenId to the server unchanged. The reply's lastmessageid, parsed into
        /// LastMessageId, is the value a poller can pass back on its next call.
        /// </summary>
        public static PublishMessages GetPublishMessages(LoginInfo login, bool justUpload, Int32 solutionPubId, Int32 lastSeenId)
        {
            OSTrace.Debug("Getting publish messages...");
            try
            {
                var ws = CreateWS(login.HostInfo);
                var pubMessages = ws.GetMessages(login.UserName, login.EncryptedPasswordForWebServiceRequest(), solutionPubId, lastSeenId);

                return Utils.XmlToMessages(pubMessages);
            }
            catch (Exception exception)
            {
                var publish = new PublishMessages(null);
                publish.State = "error";
                publish.ErrorCount = 1;
                publish.IsSubmitable = true;
                if (justUpload)
                {
                    publish.Messages.Add(MR.GetMessage(MessageId.UploadError, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                }
                else
                {
                    publish.Messages.Add(MR.GetMessage(MessageId.PublishError, login.HostInfo.HostName, Utils.ClearMessage(exception)));
                }
                return publish;
            }
        }

        /// <summary>
        /// Drops everything up to and including the first occurrence of trim. For example, "A
        /// --&gt; B --&gt; C" with "--&gt; " becomes "B --&gt; C"; the string is unchanged if trim
        /// is not found.
        /// </summary>
        public static string RemoveBefore(string message, string trim)
        {
            int pos = message.IndexOf(trim);
            if (-1 != pos) message = message.Substring(pos + trim.Length);
            return message;
        }

        /// <summary>
        /// Drops the last occurrence of trim and everything after it. For example, "x: y: z" with
        /// ":" becomes "x: y".
        /// </summary>
        public static string RemoveAfter(string message, string trim)
        {
            int pos = message.LastIndexOf(trim);
            if (-1 != pos) message = message.Substring(0, pos);
            return message;
        }

        /// <summary>
        /// A null exception leads to "No error message available!". A WebException is also cut at
        /// its last colon, so "The remote server returned an error: (404) Not Found." becomes "The
        /// remote server returned an error".
        /// </summary>
        public static string ClearMessage(Exception exception)
        {
            string message = "";
            if (exception != null && message != null)
            {
                message = exception.Message;
            }
            message = ClearMessage(message);

            if (exception is WebException)
            {
                message = RemoveAfter(message, ":");
            }

            return message;
        }

        /// <summary>
        /// Applies the begin cut before the end cut. For example, "Outer --&gt; Inner failed  at
        /// Foo()" becomes "Inner failed". Text that ends up empty is replaced with a fixed notice,
        /// so the result is never empty.
        /// </summary>
        public static string ClearMessage(string message)
        {
            // Remove all information that comes BEFORE these separators
            foreach (String Separator in BeginSeparators)
                message = RemoveBefore(message, Separator);

            // Remove all information that comes AFTER these separators
            foreach (String Separator in EndSeparators)
                message = RemoveAfter(message, Separator);

            if (message.Length == 0)
                message = "No error message available!";

            return message;
        }

        /// <summary>
        /// state and submitable are required: a missing node throws a NullReferenceException, and
        /// text that is not "true" or "false" makes Boolean.Parse throw. lastmessageid is optional,
        /// and LastMessageId stays 0 when it is absent. Each message must have text, detail,
        /// extraInfo and type children.
        /// </summary>
        public static PublishMessages XmlToMessages(String xmlText)
        {
            PublishMessages publish = new PublishMessages(null);
            // Return the publish messages 
            // <servermessage>
            //   <state>INPROGRESS</state>
            //   <submitable>true</submitable>
            //   <messagelist>
            //      <message>
            //         <text>...</text>
            //         <detail>...</detail>
            //         <type>info</type>
            //      </message>
            //   </messagelist>
            // </servermessage>
            // <servermessage> <state>FINISH</state> </servermessage>
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlText);
            publish.State = doc.SelectSingleNode("/servermessage/state").InnerText;
            publish.IsSubmitable = Boolean.Parse(doc.SelectSingleNode("/servermessage/submitable").InnerText);
            
            Int32.TryParse(doc.SelectSingleNode("/servermessage/lastmessageid")?.InnerText, out publish.LastMessageId);

            foreach (XmlElement message in doc.SelectNodes("/servermessage/messagelist/message"))
            {
                HEMessage hubMessage = new HEMessage();
                hubMessage.Submitable = publish.IsSubmitable;
                hubMessage.Message = message.SelectSingleNode("./text").InnerText;
                hubMessage.Detail = message.SelectSingleNode("./detail").InnerText;
                hubMessage.ExtraInfo = message.SelectSingleNode("./extraInfo").InnerText.ToLower();

                // The type is matched by substring, in order. "error" wins over later matches, and
                // "step_sub" is tested before "step" because it contains "step". Messages whose
                // type matches none of these keep their lowercased text, skip the switch and are
                // still added.
                string type = message.SelectSingleNode("./type").InnerText.ToLower();
                if (-1 != type.IndexOf("error"))
                {
                    type = "error";
                }
                else if (-1 != type.IndexOf("warn"))
                {
                    type = "warn";
                }
                else if (-1 != type.IndexOf("info"))
                {
                    type = "info";
                }
                else if (-1 != type.IndexOf("step_sub"))
                {
                    type = "step_sub";
                }
                else if (-1 != type.IndexOf("step"))
                {
                    type = "step";
                }
                else if (-1 != type.IndexOf("publishstop"))
                {
                    // Messages of type "publishstop" are skipped entirely: they are neither
                    // counted nor added.
                    type = "config";
                    continue;
                }
                switch (type)
                {
                    case "error":
                        hubMessage.Type = HEMessageType.Error;
                        publish.ErrorCount++;
                        break;

                    case "warn":
                        hubMessage.Type = HEMessageType.Warning;
                        break;

                    case "info":
                        hubMessage.Type = HEMessageType.Info;
                        break;

                    case "step_sub": // same as step
                    case "step":
                        hubMessage.Type = HEMessageType.OK;
                        break;
                }

                // ExtraInfo was already lowercased, so any casing of "brokenreference" counts. The
                // licensing check below matches the text exactly and is case-sensitive.
                if (hubMessage.ExtraInfo.EqualsIgnoreCase("brokenreference"))
                {
                    publish.BrokenReferenceCount++;
                }

                if (hubMessage.Message == "Licensing Error")
                {
                    publish.LicenseErrorCount++;
                }

                publish.Messages.Add(hubMessage);
            }
            return publish;
        }

        /// <summary>
        /// Missing attributes give empty strings. If the file cannot be loaded or parsed, the
        /// exception is swallowed and an empty array is returned.
        /// </summary>
        public static DBCatalogMapping[] GetCatalogMappingsFromFile(String fileName)
        {
            List<DBCatalogMapping> res = new List<DBCatalogMapping>();
            try
            {
                //	<CatalogMappings>
                //	   <DBCatalogMapping CatalogName='aaa' EspaceName='production/eSpace1' />
                //    </CatalogMappings>
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                foreach (XmlElement item in doc.SelectNodes("/CatalogMappings/DBCatalogMapping"))
                {
                    DBCatalogMapping cat = new DBCatalogMapping();
                    cat.CatalogName = item.GetAttribute("CatalogName");
                    cat.EspaceName = item.GetAttribute("EspaceName");
                    res.Add(cat);
                }
            }
            catch (Exception) { }
            return res.ToArray();
        }

        /// <summary>
        /// Adds one button per label, using the label as the button's value, and returns the label
        /// the user picked. The message's Message becomes the caption and Detail the body. Types
        /// not listed in the switch leave the icon at its default.
        /// </summary>
        public static String MessageBoxShow(MessageId messageId, String[] buttons, params object[] messageParameters)
        {
            HEMessage message = MR.GetMessage(messageId, messageParameters);

            var msgBox = new MessageBoxEx();
            for (int i = 0; i < buttons.Length; ++i)
            {
                msgBox.AddButton(buttons[i], buttons[i]);
            }

            msgBox.Caption = message.Message;
            msgBox.Text = message.Detail;
            switch (message.Type)
            {
                case HEMessageType.Info:
                case HEMessageType.OK:
                    msgBox.Icon = MessageBoxExIcon.Information;
                    break;

                case HEMessageType.Warning:
                case HEMessageType.DevWarn:
                    msgBox.Icon = MessageBoxExIcon.Warning;
                    break;

                case HEMessageType.Error:
                    msgBox.Icon = MessageBoxExIcon.Error;
                    break;
            }

            return msgBox.Show();
        }

        public static DialogResult MessageBoxShow(MessageId messageId, params object[] messageParameters)
        {
            // Every DialogResult overload ends up in the HEMessage, buttons and question overload;
            // question is false unless the caller passes it.
            return Utils.MessageBoxShow(messageId, MessageBoxButtons.OK, false, messageParameters);
        }

        public static DialogResult MessageBoxShow(HEMessage message)
        {
            return Utils.MessageBoxShow(message, MessageBoxButtons.OK, false);
        }

        public static DialogResult MessageBoxShow(MessageId messageId, MessageBoxButtons buttons, params object[] messageParameters)
        {
            return Utils.MessageBoxShow(messageId, buttons, false, messageParameters);
        }

        public static DialogResult MessageBoxShow(HEMessage message, MessageBoxButtons buttons)
        {
            return Utils.MessageBoxShow(message, buttons, false);
        }

        public static DialogResult MessageBoxShow(MessageId messageId, MessageBoxButtons buttons, Boolean question, params object[] messageParameters)
        {
            return Utils.MessageBoxShow(MR.GetMessage(messageId, messageParameters), buttons, question);
        }

        /// <summary>
        /// question forces the question icon whatever the type. Otherwise the type picks the icon,
        /// and types not listed get none. Detail is shown as the body and Message as the title.
        /// </summary>
        public static DialogResult MessageBoxShow(HEMessage message, MessageBoxButtons buttons, Boolean question)
        {
            MessageBoxIcon hubMessageIcon = MessageBoxIcon.None;
            if (question)
            {
                hubMessageIcon = MessageBoxIcon.Question;
            }
            else
            {
                switch (message.Type)
                {
                    case HEMessageType.Info:
                    case HEMessageType.OK:
                        hubMessageIcon = MessageBoxIcon.Information;
                        break;

                    case HEMessageType.Warning:
                    case HEMessageType.DevWarn:
                        hubMessageIcon = MessageBoxIcon.Warning;
                        break;

                    case HEMessageType.Error:
                        hubMessageIcon = MessageBoxIcon.Error;
                        break;
                }
            }
            return System.Windows.Forms.MessageBox.Show(message.Detail, message.Message, buttons, hubMessageIcon);
        }
        #endregion
    }
}
