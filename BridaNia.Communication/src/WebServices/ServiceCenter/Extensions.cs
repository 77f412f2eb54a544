/*
 * Converts Service Center web-service client objects into the program's own info and message
 * types, and converts ApplicationInfo the other way for sending back. Each array helper maps its
 * elements in order with LINQ Select and ToArray, handing every element to the matching
 * single-item converter further down. Object keys are read with ObjectKey.Parse or
 * GlobalObjectKey.Parse, and client messages go through ToIMessage, which needs a HostInfo to fill
 * in the server name. The methods share no state, so they can be called in any order.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.ServiceCenter;
using IMessage = BridaNia.Common.IMessage;
using ServiceCenterMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;
using WebServices = BridaNia.Communication.WebServices.ServiceCenter.Client;

namespace BridaNia.Communication.WebServices.ServiceCenter {
	/// <summary>
	/// Holds only static extension methods, so each conversion is called as if it were a method on
	/// the source object or array.
	/// </summary>
	[STAttribute (Import = "bridania.communication.webservices.servicecenter.client.HEMessage")]
	internal static class Extensions {
		#region bridania.communication.webservices.servicecenter.Extensions.ToBasicESpaceInfos
		/// <summary>
		/// Keeps the input order, and an empty array gives an empty array. A null array makes
		/// Select throw ArgumentNullException, because the null check happens before any element is
		/// touched.
		/// </summary>
		internal static BasicESpaceInfo[] ToBasicESpaceInfos (this WebServices.EspaceIdNameAndKey[] eSpaces) {
			return eSpaces.Select (eSpace => {
				return eSpace.ToESpaceInfo();
			})
			.ToArray();
		}
		#endregion
		#region bridania.communication.webservices.servicecenter.Extensions.ToModuleInfos
		/// <summary>
		/// Each element goes through the ToModuleInfo overload for WebServices.ModuleInfo, which
		/// falls back to eSpace when the kind text doesn't parse.
		/// </summary>
		internal static ModuleInfo[] ToModuleInfos (this WebServices.ModuleInfo[] modules) {
			return modules.Select(module => {
				return module.ToModuleInfo();
			})
			.ToArray();
		}
		#endregion

		/// <summary>
		/// Each record goes through the ToModuleInfo overload that merges module data with commit
		/// extra info, so uploader email, Skype name and download rights are kept.
		/// </summary>
		internal static ModuleInfo[] ToModuleInfos(this WebServices.WORCCommitExtraInfoModuleInfoRecord[] espaceTypes) {
			return espaceTypes.Select (espaceType => {
				return espaceType.ToModuleInfo();
			} )
			.ToArray();
		}

        #region bridania.communication.webservices.servicecenter.Extensions.ToSolutionComponentInfos
        /// <summary>
        /// Maps element by element to SolutionComponentInfo, keeping the order.
        /// </summary>
        internal static SolutionComponentInfo[] ToSolutionComponentInfos(this WebServices.SolutionComponent[] solutionComponents)
        {
            return solutionComponents.Select(solutionComponent =>
            {
                return solutionComponent.ToSolutionComponentInfo();
            })
            .ToArray();
        }
        #endregion

        #region bridania.communication.webservices.servicecenter.Extensions.ToReferenceInfos
        /// <summary>
        /// Maps element by element to ReferenceInfo. A single bad SignatureHash string makes the
        /// whole conversion throw.
        /// </summary>
        internal static ReferenceInfo[] ToReferenceInfos(this WebServices.ReferenceType[] referenceTypes)
        {
            return referenceTypes.Select(referenceType =>
            {
                return referenceType.ToReferenceInfo();
            })
            .ToArray();
        }
        #endregion

        #region bridania.communication.webservices.servicecenter.Extensions.ToIMessages
        /// <summary>
        /// The Include text declares an overload that unwraps an ArrayOfHEMessage into an HEMessage
        /// array and calls this method with the same host info.
        /// </summary>
        [STAttribute (Include = @"public static IMessage[] toIMessages(ArrayOfHEMessage msgs, HostInfo hostInfo) {
    return toIMessages(msgs.getHEMessage().toArray(new HEMessage[0]), hostInfo);
}
")]
		internal static IMessage[] ToIMessages (this ServiceCenterMessage[] msgs, HostInfo hostInfo) {
			// The same hostInfo is passed for every message, so every converted detail names the
			// same server.
			return msgs.Select (msg => {
				return msg.ToIMessage(hostInfo);
			})
			.ToArray();
		}
        #endregion
        #region bridania.communication.webservices.servicecenter.Extensions.ToIMessage
        /// <summary>
        /// Picks the message type in three ways. An empty Type gives simple. A Type matching a
        /// MessageType name in any letter case is parsed, so "SIMPLE" gives simple. Any other text,
        /// such as "foo", gives custom. The name check runs before Enum.Parse because Enum.Parse
        /// would also accept numeric text such as "5", and that text must go to custom instead.
        /// </summary>
        internal static IMessage ToIMessage(this ServiceCenterMessage msg, HostInfo hostInfo) {
            MessageType messageType;
            if (msg.Type.IsEmpty()) {
                messageType = MessageType.simple;
            }
            else if (Enum.GetNames(typeof(MessageType)).Any(n => StringUtils.EqualsIgnoreCase(n, msg.Type))) {
                messageType = (MessageType)Enum.Parse(typeof(MessageType), msg.Type, true);
            }
            else {
                // Mutates the input message: any earlier ExtraInfo is overwritten with the raw
                // type text, so the custom kind is still readable after conversion.
                msg.ExtraInfo = msg.Type;
                messageType = MessageType.custom;
            }
            // Every "@SERVER@" in Detail is replaced with the host's complete name, so Detail must
            // not be null. The remaining constructor slots are passed as null or the default
            // ButtonType.
            return Common.CommunicationExtensions.ToIMessage(new MessageDefinition(msg.Id, messageType, msg.Message, msg.Detail.Replace("@SERVER@", hostInfo.GetCompleteHostName()), null, null, msg.ExtraInfo, msg.HelpRef, msg.Submitable, null, default(MessageDefinition.ButtonType), default(MessageDefinition.ButtonType)));
        }
		#endregion

		#region bridania.communication.webservices.servicecenter.Extensions.ToESpaceInfo
		/// <summary>
		/// Id and Name are copied as they are, while the key text in SS_Key is parsed into an
		/// ObjectKey.
		/// </summary>
		internal static BasicESpaceInfo ToESpaceInfo (this WebServices.EspaceIdNameAndKey eSpace) {
			return new BasicESpaceInfo () {
				Id			= eSpace.Id,
				Name		= eSpace.Name,
				Key			= BridaNia.ObjectKeys.ObjectKey.Parse(eSpace.SS_Key)
			};
		}
		#endregion
		#region bridania.communication.webservices.servicecenter.Extensions.ToModuleInfo
		internal static ModuleInfo ToModuleInfo (this WebServices.ModuleInfo moduleInfo) {
            // Defaults to eSpace because the parse below may fail.
            ModuleKind kind = ModuleKind.eSpace;
            try {
                // Enum.Parse here is case-sensitive. Kind text that is null or doesn't exactly
                // match a ModuleKind name throws, and the empty catch leaves kind as eSpace.
                kind = (ModuleKind)Enum.Parse(typeof(ModuleKind), moduleInfo.ModuleKind);
            } catch { }
            // IsMultitenant and CanDownload are fixed to false, and the uploader email and Skype
            // name to null. Messages are converted with a new HostInfo instead of one from the
            // caller.
            return new ModuleInfo () {
				Id					= moduleInfo.Id,
				Key					= ObjectKeys.ObjectKey.Parse(moduleInfo.SS_Key),
				Name				= moduleInfo.Name,
				Description			= moduleInfo.Description,
				IsMultitenant		= false,
				IsActive			= moduleInfo.Is_Running,
				UploadDate			= moduleInfo.Uploaded_Date,
				UploaderUsername	= moduleInfo.UploaderUsername,
				UploaderName		= moduleInfo.Uploader_Name,
				UploaderEmail		= null,
				UploaderSkypeName	= null,
				VersionId			= moduleInfo.Version_Id,
				Version				= moduleInfo.Version,
				CommitMessage		= moduleInfo.CommitMessage,
                CanDownload         = false,
                Kind                = kind,
                DefaultThemeIsMobile = moduleInfo.Default_Theme_Is_Mobile,
                ApplicationName = moduleInfo.ApplicationName,
                ApplicationKey = ObjectKeys.ObjectKey.Parse(moduleInfo.ApplicationKey),
                Messages = moduleInfo.Messages.ToIMessages(new HostInfo())
			};
		}
		#endregion

		/// <summary>
		/// Reads most fields from ssSTModuleInfo and the uploader email, Skype name and CanDownload
		/// from ssSTCommitExtraInfo, so both parts must be non-null. Kind is always eSpace and is
		/// not read from the record.
		/// </summary>
		internal static ModuleInfo ToModuleInfo (this WebServices.WORCCommitExtraInfoModuleInfoRecord moduleInfo) {
			return new ModuleInfo () {
				Id					= moduleInfo.ssSTModuleInfo.Id,
				Key					= BridaNia.ObjectKeys.ObjectKey.Parse(moduleInfo.ssSTModuleInfo.SS_Key),
				Name				= moduleInfo.ssSTModuleInfo.Name,
				Description			= moduleInfo.ssSTModuleInfo.Description,
				IsMultitenant		= moduleInfo.ssSTModuleInfo.Is_MultiTenant,
				IsActive			= moduleInfo.ssSTModuleInfo.Is_Running,
				UploadDate			= moduleInfo.ssSTModuleInfo.Uploaded_Date,
				UploaderUsername	= moduleInfo.ssSTModuleInfo.UploaderUsername,
				UploaderName		= moduleInfo.ssSTModuleInfo.Uploader_Name,
				UploaderEmail		= moduleInfo.ssSTCommitExtraInfo.UploaderEmail,
				UploaderSkypeName	= moduleInfo.ssSTCommitExtraInfo.UploaderSkypeName,
				VersionId			= moduleInfo.ssSTModuleInfo.Version_Id,
				Version				= moduleInfo.ssSTModuleInfo.Version,
				CommitMessage		= moduleInfo.ssSTModuleInfo.CommitMessage,
                CanDownload         = moduleInfo.ssSTCommitExtraInfo.CanDownload,
                Kind                = ModuleKind.eSpace,
                DefaultThemeIsMobile = moduleInfo.ssSTModuleInfo.Default_Theme_Is_Mobile,
                ApplicationName = moduleInfo.ssSTModuleInfo.ApplicationName,
                ApplicationKey = ObjectKeys.ObjectKey.Parse(moduleInfo.ssSTModuleInfo.ApplicationKey),
                Messages = moduleInfo.ssSTModuleInfo.Messages.ToIMessages(new HostInfo())
			};
        }

        #region bridania.communication.webservices.servicecenter.Extensions.ToSolutionComponentInfo
        /// <summary>
        /// Copies Id, Name and IsExtension as they are and parses SS_Key into an ObjectKey.
        /// </summary>
        internal static SolutionComponentInfo ToSolutionComponentInfo(this WebServices.SolutionComponent solutionComponent)
        {
            return new SolutionComponentInfo()
            {
                Id = solutionComponent.Id,
                Name = solutionComponent.Name,
                Key = ObjectKeys.ObjectKey.Parse(solutionComponent.SS_Key),
                IsExtension = solutionComponent.IsExtension
            };
        }
		#endregion

		#region bridania.communication.webservices.servicecenter.Extensions.ToReferenceInfo
		internal static ReferenceInfo ToReferenceInfo(this WebServices.ReferenceType referenceType)
		{
			// Only SignatureHash is transformed; the other fields are copied as they are.
			return new ReferenceInfo()
			{
				Key = referenceType.Key,
				Name = referenceType.Name,
				Kind = referenceType.Kind,
				Description = referenceType.Description,
				SignatureHash = referenceType.SignatureHash.IsEmpty() ? new Guid() : new Guid(referenceType.SignatureHash),
				SignatureBinary = referenceType.SignatureBinary,
				Is_Broken = referenceType.Is_Broken,
				Is_Outdated = referenceType.Is_Outdated,
				Is_System = referenceType.Is_System,
				JQueryVersion = referenceType.JQueryVersion,
				Icon = referenceType.Icon
			};
		}
		#endregion

		/// <summary>
		/// Copies only the tenant id and name.
		/// </summary>
		internal static TenantInfo ToTenantInfo (this WebServices.TenantType tenant) {
			return new TenantInfo () {
				TenantId	= tenant.TenantId,
				Name	    = tenant.Name,
			};
		}

		/// <summary>
		/// Debugger_Version is parsed with Constants.IntegerFormatProvider, so empty or non-numeric
		/// text throws a FormatException during conversion.
		/// </summary>
		internal static AssemblyInfo ToAssemblyInfo (this WebServices.Assembly assembly) {
			return new AssemblyInfo () {
				Hash						= Oml.OmlAttrParser.GetHash (assembly.Hash),
				CompiledButNotDeployedHash	= Oml.OmlAttrParser.GetHash (assembly.CompiledButNotDeployedHash),
				DebuggerVersion				= int.Parse (assembly.Debugger_Version, Constants.IntegerFormatProvider),
				InDebug						= assembly.In_Debug,
			};
		}

		/// <summary>
		/// Copies the entry point's name and whether it is the default.
		/// </summary>
		internal static EntryPointInfo ToEntryPointInfo (this WebServices.Area_Entry_Point entry)
        {
			return new EntryPointInfo ()
            {
				Name		= entry.Name,
				IsDefault	= entry.Is_Default,
			};
		}

		/// <summary>
		/// Copies only the developer's username and the eSpace name.
		/// </summary>
		internal static DeveloperOperationInfo ToDeveloperOperationInfo (this WebServices.DeveloperOperation operation) {
			return new DeveloperOperationInfo () {
				DeveloperUsername	= operation.DeveloperUsername,
				ESpaceName			= operation.ESpaceName
			};
		}

		/// <summary>
		/// Copies the catalog's id, name and description.
		/// </summary>
		internal static DatabaseCatalogInfo ToDatabaseCatalogInfo (this WebServices.DBCatalogInfo catalog) {
			return new DatabaseCatalogInfo () {
				Id			= catalog.Id,
				Name		= catalog.Name,
				Description	= catalog.Description
			};
		}

		internal static ActivationInfo ToActivationInfo (this WebServices.ActivationLicenseInformation info, HostInfo hostInfo) {
			return new ActivationInfo () {
				Schema			= info.Schema,
				UID				= info.UID,
				Creation		= info.Creation,
				Term			= info.Term,
				Warn			= info.Warn,
				Grace			= info.Grace,
				Type			= Common.LicenseTypeHelper.TryParseLicenseType(info.Type),
				Edition			= info.Edition,
				Serial			= info.Serial,
				Organization	= info.Organization,
				StateAnswer		= info.State.Answer,
				StateMessage	= info.State.Message.ToIMessage(hostInfo)
			};
		}

		/// <summary>
		/// Copies the consumed and limit counts without checking them against each other.
		/// </summary>
		internal static LicensingFeatureInfo ToLicensingInfo (this WebServices.SS_LicensingFeatureInfo info) {
			return new LicensingFeatureInfo () {
				Consumed	= info.Consumed,
				Limit		= info.Limit
			};
		}

		/// <summary>
		/// Goes the other way, from local to client type. Every key is turned into its database
		/// value with DatabaseValue, and IsActive is always sent as true whatever info.IsActive
		/// holds.
		/// </summary>
		internal static WebServices.ApplicationInfo ToApplicationInfo (this ApplicationInfo info) {
			return new WebServices.ApplicationInfo () {
				Name					= info.Name,
				Description				= info.Description,
				FrontOfficeEspaceKey 	= Common.ObjectKeyExtensions.DatabaseValue (info.FrontOfficeEspaceKey),
				FrontOfficeEspaceName	= info.FrontOfficeEspaceName,
				BackOfficeEspaceKey 	= Common.ObjectKeyExtensions.DatabaseValue (info.BackOfficeEspaceKey),
				BackOfficeEspaceName	= info.BackOfficeEspaceName,
				WebThemeGlobalKey 		= Common.ObjectKeyExtensions.DatabaseValue (info.WebThemeGlobalKey),
				MobileThemeGlobalKey 	= Common.ObjectKeyExtensions.DatabaseValue (info.MobileThemeGlobalKey),
				Icon					= info.Icon,
				Key						= Common.ObjectKeyExtensions.DatabaseValue (info.Key),
				HasFullControl			= info.HasFullControl,
				IsActive				= true
			};
		}

		/// <summary>
		/// Reverses the method above, but the theme keys are parsed as GlobalObjectKey and the
		/// others as ObjectKey. IsActive, ForgeBaseVersion and HasLocalChanges are read here,
		/// though the outgoing conversion does not send the last two.
		/// </summary>
		internal static ApplicationInfo ToApplicationInfo (this WebServices.ApplicationInfo info) {
			return new ApplicationInfo () {
				Name						= info.Name,
				Description					= info.Description,
				FrontOfficeEspaceKey 		= ObjectKeys.ObjectKey.Parse(info.FrontOfficeEspaceKey),
				FrontOfficeEspaceName		= info.FrontOfficeEspaceName,
				BackOfficeEspaceKey 		= ObjectKeys.ObjectKey.Parse(info.BackOfficeEspaceKey),
				BackOfficeEspaceName		= info.BackOfficeEspaceName,
				WebThemeGlobalKey 			= ObjectKeys.GlobalObjectKey.Parse(info.WebThemeGlobalKey),
				MobileThemeGlobalKey 		= ObjectKeys.GlobalObjectKey.Parse(info.MobileThemeGlobalKey),
				Icon						= info.Icon,
				Key							= ObjectKeys.ObjectKey.Parse(info.Key),
				HasFullControl				= info.HasFullControl,
                IsActive                    = info.IsActive,
                ForgeBaseVersion            = info.ForgeBaseVersion,
                HasLocalChanges             = info.HasLocalChanges
			};			
		}

        
		/// <summary>
		/// Builds the module list one module at a time in ReferencedModules order, so any failing
		/// module conversion aborts the whole application conversion.
		/// </summary>
		internal static ApplicationAPI ToApplicationAPI (this WebServices.SolutionPack_ApplicationDependency appAPI) {
			System.Collections.Generic.List<ApplicationModuleAPI> modules =
				new System.Collections.Generic.List<ApplicationModuleAPI>();
			foreach (var module in appAPI.ReferencedModules) {
				modules.Add (module.ToApplicationModuleAPI ());
			}
			return new ApplicationAPI () {
				Name						    = appAPI.Name,
				Key 							= ObjectKeys.ObjectKey.Parse(appAPI.Key),
                ForgeBaseVersion                = appAPI.ForgeBaseVersion,
                HasLocalChanges                 = appAPI.HasLocalChanges,
				APIHash							= appAPI.APIHash,
				ContentHash						= appAPI.ContentHash,
				Modules							= modules
			};
		}

		/// <summary>
		/// The public elements are collected in ReferencedAPI order before the module object is
		/// built.
		/// </summary>
		internal static ApplicationModuleAPI ToApplicationModuleAPI (this WebServices.SolutionPack_ApplicationReferencedModule moduleAPI) {
			System.Collections.Generic.List<PublicElement> publicElements =
				new System.Collections.Generic.List<PublicElement>();
			foreach (var element in moduleAPI.ReferencedAPI) {
				publicElements.Add (element.ToPublicElement());
			}
			return new ApplicationModuleAPI () {
				Kind					= (ModuleKind) Enum.Parse (typeof (ModuleKind), moduleAPI.Kind),
				UID 					= new Guid (moduleAPI.UID),
                PublicElements          = publicElements
			};
		}

		/// <summary>
		/// Only Key is parsed; the two signature hashes, Kind and Name are copied as they are.
		/// </summary>
		internal static PublicElement ToPublicElement (this WebServices.SolutionPack_ApplicationModulePublicElement publicElement) {
			return new PublicElement () {
				CompatibilitySignatureHash 		= publicElement.CompatibilitySignatureHash,
				FullSignatureHash				= publicElement.FullSignatureHash,
				Key								= ObjectKeys.ObjectKey.Parse(publicElement.Key),
				Kind							= publicElement.Kind,
				Name 							= publicElement.Name
			};
		}

		/// <summary>
		/// IsMobile comes from the template's DefaultThemeIsMobile flag.
		/// </summary>
		internal static ApplicationTemplateInfo ToApplicationTemplateInfo (this WebServices.ApplicationTemplateInfo applicationInfo) {
			return new ApplicationTemplateInfo () {
				Key = ObjectKeys.ObjectKey.Parse(applicationInfo.Key),
				Label = applicationInfo.Label,
				Icon = applicationInfo.Icon,
				Description = applicationInfo.Description,
				IsMobile = applicationInfo.DefaultThemeIsMobile,
			};
		}
    }
}
