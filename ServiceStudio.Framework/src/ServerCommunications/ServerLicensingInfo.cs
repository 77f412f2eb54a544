/*
 * Holds the licensing details a server reports in its handshake and uses them to enforce
 * activation-code checks on eSpaces. The constructor reads each value from the handshake
 * dictionary by key, uses a fallback when a key is missing or empty, and maps known strings to
 * enum settings. The static helpers read the provider's current ServerLicensingInfo, which is
 * nullable. MarkESpaceIPP stamps the server's activation code onto an unmarked eSpace, and
 * CheckLocalForeignCodes compares codes when content moves between eSpaces, logging its decision
 * through the nested telemetry class.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Messages;

namespace ServiceStudio.ServerCommunications {

	/// <summary>
	/// Every field is readonly and is set only in the constructor.
	/// </summary>
	public struct ServerLicensingInfo {

		private const String DEFAULT_SERVER_NAME = "Platform Server";

		public readonly String Host;
		public readonly String Version;
		public readonly String Serial;
		public readonly String ActivationCode;
		public readonly LicenseType LicenseType;
		public readonly String LicenseEdition;
		public readonly Boolean UseApplicationObjects;
		public readonly String ServerName;
		public readonly IPPSetting Ipp;
		public readonly Boolean HasMultiplePersonalAreas;
		public readonly Boolean HasBusinessProcessAPI;
		public readonly SAPLicenseSetting SAPLicense;
		public readonly MobileAppLicenseSetting MobileAppLicense;
		public readonly Boolean HasSAPDirectConnect;
		public readonly Boolean SandboxMode;
		/// <summary>
		/// This is reachable only through IsFreeEdition. It is false when the FreeEdition value is
		/// missing or is not a valid boolean.
		/// </summary>
		private readonly Boolean FreeEditionFeature;

		[Obsolete("Use IsSandboxMode property in ServerCommunicationsProvider instead!")]
		public Boolean IsSandboxMode { get { return this.SandboxMode; } }
		/// <summary>
		/// The edition checks are exact, case-sensitive string matches. When the handshake sends no
		/// edition, LicenseEdition is "None" and all three checks are false.
		/// </summary>
		public Boolean IsPersonalEdition { get { return this.LicenseEdition == "Personal"; } }
		public Boolean IsPGEEdition { get { return this.LicenseEdition == "PGE Edition"; } }
		public Boolean IsBridaNiaEnterpriseCloud { get { return this.LicenseEdition == "BridaNia Enterprise Cloud"; } }
		/// <summary>
		/// The edition counts as free when the server flags it directly or the edition is Personal
		/// or PGE. For example, FreeEdition "false" with edition "Personal" still gives true.
		/// </summary>
		public Boolean IsFreeEdition { get { return (this.FreeEditionFeature || this.IsPersonalEdition) || this.IsPGEEdition; } }

		/// <summary>
		/// handshakeData must not be null. A missing key makes TryGetValue leave the local variable
		/// null, and each value then takes its fallback or default branch.
		/// </summary>
		public ServerLicensingInfo(String hostName, IDictionary<String, String> handshakeData) {
			if (StringUtils.IsEmpty(hostName))
				hostName = "Unknown";
			this.Host = hostName;

			String version;
			handshakeData.TryGetValue("HubServerVersion", out version);
			if (StringUtils.IsEmpty(version))
				version = "Unknown";
			this.Version = version;

			String activationCode;
			handshakeData.TryGetValue("HubServerActivationCode", out activationCode);
			if (StringUtils.IsEmpty(activationCode))
				activationCode = "Unknown";
			this.ActivationCode = activationCode;

			String licenseType;
			handshakeData.TryGetValue("LicenseType", out licenseType);
			if (StringUtils.IsEmpty(licenseType))
				licenseType = "None";
			// TryParseLicenseType receives "None" when the handshake gives no license type.
			this.LicenseType = LicenseTypeExtensions.TryParseLicenseType(licenseType);

			String sandboxMode;
			handshakeData.TryGetValue("SandboxMode", out sandboxMode);
			if (StringUtils.IsEmpty(sandboxMode))
				sandboxMode = bool.FalseString;
			// Boolean.Parse accepts "True" or "False" in any case and throws FormatException on
			// other text, so a malformed SandboxMode stops construction.
			this.SandboxMode = Boolean.Parse(sandboxMode);

			String licenseEdition;
			handshakeData.TryGetValue("License Edition", out licenseEdition);
			if (StringUtils.IsEmpty(licenseEdition))
				licenseEdition = "None";
			this.LicenseEdition = licenseEdition;

			String freeEdition;
			handshakeData.TryGetValue("FreeEdition", out freeEdition);
			if (StringUtils.IsEmpty(freeEdition))
				freeEdition = bool.FalseString;
			Boolean parsedFreeEditionFeature;
			// TryParse tolerates malformed text here: anything that is not a valid boolean counts
			// as false.
			this.FreeEditionFeature = Boolean.TryParse(freeEdition, out parsedFreeEditionFeature) && parsedFreeEditionFeature;

			String serverName;
			handshakeData.TryGetValue("HubServerName", out serverName);
			if (StringUtils.IsEmpty(serverName))
				serverName = DEFAULT_SERVER_NAME;
			this.ServerName = serverName;

			String serial;
			handshakeData.TryGetValue("HubServerSerial", out serial);
			if (StringUtils.IsEmpty(serial))
				serial = "Unknown";
			this.Serial = serial;

			String ipp;
			handshakeData.TryGetValue("HubServerIPPLimit", out ipp);
			// A null or unknown value falls to the default branch, so a server that sends no IPP
			// limit is treated as Unprotected.
			switch(ipp) {
				case "Protected":
					this.Ipp = IPPSetting.Protected;
					break;
				case "Ignore":
					this.Ipp = IPPSetting.Ignore;
					break;
				default:
					this.Ipp = IPPSetting.Unprotected;
					break;
			}

			String multiplePAs;
			handshakeData.TryGetValue("HubServerMultiplePAsLimit", out multiplePAs);
			// Only the exact text "Unlimited" turns on these flags; a missing key or any other
			// value gives false.
			this.HasMultiplePersonalAreas = multiplePAs == "Unlimited";

			String businessProcessAPI;
			handshakeData.TryGetValue("HubServerBusinessProcessAPI", out businessProcessAPI);
			this.HasBusinessProcessAPI = businessProcessAPI == "Unlimited";

			String objectModel;
			handshakeData.TryGetValue("LicensingModel", out objectModel);
			this.UseApplicationObjects = objectModel.EqualsIgnoreCase("Application Objects");

			String platformConnectSAP;
			handshakeData.TryGetValue("PlatformConnect_SAP", out platformConnectSAP);
			// This is mapped the same way as the mobile license below. Only the exact "Unlimited"
			// or "Evaluation Only" is recognized, and anything else, including a missing key, is
			// NotLicensed.
			switch(platformConnectSAP) {
				case "Unlimited":
					this.SAPLicense = SAPLicenseSetting.Unlimited;
					break;
				case "Evaluation Only":
					this.SAPLicense = SAPLicenseSetting.EvaluationOnly;
					break;
				default:
					this.SAPLicense = SAPLicenseSetting.NotLicensed;
					break;
			}

			String mobileAppLicense;
			handshakeData.TryGetValue("LicensingMobileApps", out mobileAppLicense);
			switch(mobileAppLicense) {
				case "Unlimited":
					this.MobileAppLicense = MobileAppLicenseSetting.Unlimited;
					break;
				case "Evaluation Only":
					this.MobileAppLicense = MobileAppLicenseSetting.EvaluationOnly;
					break;
				default:
					this.MobileAppLicense = MobileAppLicenseSetting.NotLicensed;
					break;
			}

			String sapDirectConnect;
			handshakeData.TryGetValue("SAPDirectConnect", out sapDirectConnect);
			this.HasSAPDirectConnect = sapDirectConnect == "Unlimited";
		}

		/// <summary>
		/// This is also true when the server sent no name or an empty one, because the constructor
		/// fell back to the same constant.
		/// </summary>
		public Boolean HasDefaultServerName { get { return (this.ServerName == DEFAULT_SERVER_NAME); } }

		/// <summary>
		/// Copies the server's activation code onto the eSpace as a named command, but only when
		/// all of these hold: the eSpace is not protected or content, server info is present, the
		/// server's IPP setting is Protected, and the eSpace has neither a ProductId nor an
		/// activation code. Otherwise it returns with no change.
		/// </summary>
		public static void MarkESpaceIPP(IBaseAggregatorPresenter aggregator, ESpace eSpace) {
			DebugExtensions.MustBeSet(eSpace, "eSpace");
			DebugExtensions.MustBeTrue(!ESpaceInstances.IsUnregisteredESpace(eSpace));

			if (Constants.IsProtectedESpace(eSpace.Key) || Constants.IsContentESpace(eSpace.Key))
				return;

			if (aggregator.ServerCommunicationsProvider.ServerLicensingInfo == null)
				return;

			if (aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.Ipp != IPPSetting.Protected)
				return;

			if (!StringUtils.IsEmpty(eSpace.ProductId))
				return;

			if (!StringUtils.IsEmpty(eSpace.ActivationCode))
				return;

			Command.Execute(aggregator.GetPresenterContext(), "Set Activation Code", delegate { 
				eSpace.ActivationCode = aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.ActivationCode;
			});
		}

		//Checks for disagreement in activation codes between two eSpaces
		//If the disagreement can be solved by setting the local activation code, then such code is used
		//Otherwise, it's an IPP blocker
		public static Boolean CheckLocalForeignCodes(IBaseAggregatorPresenter aggregator, String localActivationCode, String foreignActivationCode, ServerLicensingInfoCheckType checkType, ESpace localESpace) {
			// localESpace is null exactly when checkType is Merge, and in that case an adopted
			// server code is never written back to an eSpace.
			DebugExtensions.MustBeTrue(localESpace == null == (checkType == ServerLicensingInfoCheckType.Merge),
				"localESpace should only be null in 'merge', but is outside of it!");
			// Holds the deferred write of the adopted server code to localESpace. It runs only
			// when the method reaches its final return true, so a rejected check leaves
			// localESpace unchanged.
			Action onError = null;

			// An empty foreign code means the eSpace is not IPP protected, so the method returns
			// true with no check. The telemetry object below is created before any login, so it
			// records whether licensing info existed at the start.
			if (foreignActivationCode.IsNotEmpty()) {	//IPP protected eSpace
				if (localActivationCode == foreignActivationCode)	//agreement
					return true;

				//telemetry
				var telemetry = new ServerLicensingInfoIPPTelemetry(aggregator, localActivationCode, foreignActivationCode, checkType);

				// With no licensing info, the user is asked to log in. Dismissing the message or
				// failing the login returns false; otherwise the check continues and reads
				// ServerLicensingInfo again.
				if (aggregator.ServerCommunicationsProvider.ServerLicensingInfo == null) {
					String mergeString;
					// These are the singular and plural forms of the action, and both are passed
					// to the not-connected message.
					switch(checkType) {
						case ServerLicensingInfoCheckType.CopyPaste:
							mergeString = "paste elements from an eSpace";
							break;
						case ServerLicensingInfoCheckType.Merge:
							mergeString = "merge with an eSpace";
							break;
						default:
							mergeString = "drag&drop elements from an eSpace";
							break;
					}
					String mergesString;
					switch(checkType) {
						case ServerLicensingInfoCheckType.CopyPaste:
							mergesString = "paste elements from eSpaces";
							break;
						case ServerLicensingInfoCheckType.Merge:
							mergesString = "merge with eSpaces";
							break;
						default:
							mergesString = "drag&drop elements from eSpaces";
							break;
					}
					if (Runtime.Instance.ShowMessage(aggregator, MessageDefinition.GetMessage(ModelMessageId.IPPErrorNotConnected, mergeString, mergesString), new IMessageRichContent[0]) == ShowMessageResult.Ok) {
						//telemetry
						telemetry.LoginDialogWasShown = true;

						if (!aggregator.ShowLoginDialog())
							return false;
					}
					else
						return false;
				}
				// When IPP is set to Ignore, mismatched codes are accepted and the method returns
				// true without logging.
				if (aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.Ipp != IPPSetting.Ignore) {
					// An eSpace with no code adopts the server's code before comparing. For
					// example, local "" and foreign "A" on a server with code "A" passes and later
					// sets localESpace.ActivationCode to "A". A server code "B" fails instead.
					if (localActivationCode.IsEmpty()) {
						localActivationCode = aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.ActivationCode;
						if (localESpace != null)
							onError = delegate { localESpace.ActivationCode = localActivationCode; };
					}

					// This is logged for every comparison that is not ignored, whether or not the
					// codes then match.
					telemetry.LogToTelemetry(localActivationCode, foreignActivationCode);

					if (localActivationCode != foreignActivationCode) {
						var infoType = String.Empty;
						switch(checkType) {
							case ServerLicensingInfoCheckType.CopyPaste:
								infoType = "paste";
								break;
							case ServerLicensingInfoCheckType.Merge:
								infoType = "merge";
								break;
							default:
								infoType = "drag&drop";
								break;
						}

						// Sandbox servers get a message without the action name; other servers get
						// one that names the action.
						if (aggregator.ServerCommunicationsProvider.ServerLicensingInfo.Value.SandboxMode)
							Runtime.Instance.ShowMessage(aggregator, MessageDefinition.GetMessage(ModelMessageId.IPPErrorServicesUnavailable), new IMessageRichContent[0]);
						else
							Runtime.Instance.ShowMessage(aggregator, MessageDefinition.GetMessage(ModelMessageId.IPPErrorServicesAvailable, infoType), new IMessageRichContent[0]);
						return false;
					}
				}
			}
			if (onError != null)
				onError();
			return true;
		}

#region Telemetry

		/// <summary>
		/// Captures the inputs and whether licensing info existed at construction. LogToTelemetry
		/// then adds the final codes and the current login and server state as one
		/// "CheckLocalForeignCodesForIPP" event.
		/// </summary>
		class ServerLicensingInfoIPPTelemetry {
			readonly IBaseAggregatorPresenter aggregator;
			readonly String initialLocalActivationCode;
			readonly String initialForeignActivationCode;
			readonly ServerLicensingInfoCheckType checkType;
			readonly Boolean hasInitialServerLicensingInfo;
			public ServerLicensingInfoIPPTelemetry(IBaseAggregatorPresenter aggregator, String initialLocalActivationCode, String initialForeignActivationCode, ServerLicensingInfoCheckType checkType) {
				this.aggregator = aggregator;
				this.initialLocalActivationCode = initialLocalActivationCode;
				this.initialForeignActivationCode = initialForeignActivationCode;
				this.checkType = checkType;
				this.hasInitialServerLicensingInfo = aggregator.ServerCommunicationsProvider.ServerLicensingInfo != null;
			}

			public Boolean LoginDialogWasShown { get; set; }

			/// <summary>
			/// Each key is added at most once per call, as Dictionary.Add requires. The two
			/// optional keys appear only when info was missing at the start or the login dialog was
			/// shown.
			/// </summary>
			public void LogToTelemetry(String finalLocalActivationCode, String finalForeignActivationCode) {
				var telemetryParams = new Dictionary<String, String>();
				AddInitialTelemetryParams(telemetryParams);

				if (!this.hasInitialServerLicensingInfo)
					telemetryParams.Add("Initial-ServerLicensingInfo", "false");
				if (this.LoginDialogWasShown)
					telemetryParams.Add("ShowLoginDialog", "true");

				AddActiveESpaceTelemetryParams(telemetryParams);

				AddFinalActivationCodesTelemetryParams(telemetryParams, finalLocalActivationCode, finalForeignActivationCode);

				AddLoginInfoTelemetryParams(telemetryParams, this.aggregator.ServerCommunicationsProvider.LoginInfo);

				AddServerLicensingInfoTelemetryParams(telemetryParams, this.aggregator.ServerCommunicationsProvider.ServerLicensingInfo);

				Runtime.Instance.LogToTelemetry("CheckLocalForeignCodesForIPP", telemetryParams);
			}

			void AddInitialTelemetryParams(Dictionary<String, String> initialParams) {
				initialParams.Add("ServerLicensingInfoCheckType", this.checkType.ToString());
				initialParams.Add("Initial-LocalActivationCode", this.initialLocalActivationCode);
				initialParams.Add("Initial-ForeignActivationCode", this.initialForeignActivationCode);
			}

			void AddActiveESpaceTelemetryParams(Dictionary<String, String> initialParams) {
				if (this.aggregator.ActiveESpace != null)
					initialParams.Add("ActiveESpace", this.aggregator.ActiveESpace.DisplayName);
				else
					initialParams.Add("ActiveESpace", "NULL");
			}

			void AddFinalActivationCodesTelemetryParams(Dictionary<String, String> initialParams, String finalLocalActivationCode, String finalForeignActivationCode) {
				initialParams.Add("Final-LocalActivationCode", finalLocalActivationCode);
				initialParams.Add("Final-ForeignActivationCode", finalForeignActivationCode);
			}

			/// <summary>
			/// Beyond whether login info is present, only its host name is logged.
			/// </summary>
			void AddLoginInfoTelemetryParams(Dictionary<String, String> initialParams, global::ServiceStudio.Common.IExtendedLoginInfo loginInfo) {
				if (loginInfo == null) {
					initialParams.Add("Final-LoginInfo", "false");
					return;
				}
				initialParams.Add("Final-LoginInfo", "true");
				initialParams.Add("LoginInfo-HostName", loginInfo.HostInfo.HostName);
			}

			/// <summary>
			/// Reads the licensing info as it is at logging time, which may differ from the initial
			/// snapshot if a login happened in between.
			/// </summary>
			void AddServerLicensingInfoTelemetryParams(Dictionary<String, String> initialParams, ServerLicensingInfo? serverLicensingInfo) {
				if (serverLicensingInfo == null) {
					initialParams.Add("Final-ServerLicensingInfo", "false");
					return;
				}
				initialParams.Add("Final-ServerLicensingInfo", "true");
				var serverLicensingInfoParams = serverLicensingInfo.Value;
				initialParams.Add("ServerLicensingInfo-ActivationCode", serverLicensingInfoParams.ActivationCode);
				initialParams.Add("ServerLicensingInfo-Host", serverLicensingInfoParams.Host);
				initialParams.Add("ServerLicensingInfo-ServerName", serverLicensingInfoParams.ServerName);
				initialParams.Add("ServerLicensingInfo-Version", serverLicensingInfoParams.Version);
				initialParams.Add("ServerLicensingInfo-IPP", serverLicensingInfoParams.Ipp.ToString());
				initialParams.Add("ServerLicensingInfo-SandboxMode", serverLicensingInfoParams.SandboxMode.ToString());
			}
		}
#endregion
	}
}
