/*
 * Wraps each SOAP operation of the service client in a small sealed class whose public fields
 * carry that call's arguments and, for some operations, its extra results. A caller fills the
 * input fields, then passes a ServiceStudioSoapClient to Send, which starts the generated
 * asynchronous operation with those fields as positional arguments. Where a class has
 * ReadResponse, it takes the awaited response, copies the secondary values of its Body into the
 * same instance's fields and returns the main value. Those output fields keep their default values
 * until ReadResponse runs, and each later call overwrites them, so one instance serves one request
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using apcc = BridaNia.Communication.ServiceCenter;
using Proxy = BridaNia.Communication.WebServices.ServiceCenter.Client;

namespace BridaNia.Communication.ServiceCenter {

internal partial class ServiceCenterClient : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter, IDisposable {
#region class

  private sealed partial class PublishSolutionClosure {
    /// <summary>
    /// Stores four values from the publish response in fields declared in the other part of this
    /// partial class, then returns the body's messages; the fields stay unset until this method has
    /// run.
    /// </summary>
    internal HEMessage[] ReadResponse(PublishSolutionResponse response)
    {
      // Body is read once into a local; a response whose Body is null throws
      // NullReferenceException here, before any field is assigned.
      PublishSolutionResponseBody responseBody = response.Body;
      bfh = responseBody.SolutionPubId;
      bfi = responseBody.PackUID;
      bfj = responseBody.PackSchemaVersion;
      bfk = responseBody.NeedsConfiguration;
      return responseBody.Messages;
    }
  }

  /// <summary>
  /// Holds the inputs of the GetMessagesSolution call together with the last message id that the
  /// response reports back.
  /// </summary>
  private sealed class GetMessagesSolutionClosure {
    public string centerUser;
    public string centerPass;
    public int solutionPubId;
    public int packSchemaVersion;
    /// <summary>
    /// Send does not pass lastMessageId; it is only an output, written by ReadResponse.
    /// </summary>
    public int lastMessageId;

    internal Task<GetMessagesSolutionResponse> Send(ServiceStudioSoapClient client)
    {
      // The generated method takes positional arguments, so swapping solutionPubId and
      // packSchemaVersion, both int, would still compile but send the wrong values.
      return client.GetMessagesSolutionAsync(centerUser, centerPass, solutionPubId, packSchemaVersion);
    }

    /// <summary>
    /// Returns the messages and records LastMessageId, so lastMessageId is meaningful only after
    /// this call, not after Send alone.
    /// </summary>
    internal HEMessage[] ReadResponse(GetMessagesSolutionResponse response)
    {
      GetMessagesSolutionResponseBody responseBody = response.Body;
      lastMessageId = responseBody.LastMessageId;
      return responseBody.Messages;
    }
  }

  private sealed class GetLicenseInformationClosure {
    public string centerUser;
    public string centerPass;
    public SS_LicensingFeatureInfo softwareUnits;
    public SS_LicensingFeatureInfo namedUsers;
    /// <summary>
    /// Stays default(DateTime), which is DateTime.MinValue, until ReadResponse copies serverDate
    /// from the response.
    /// </summary>
    public DateTime serverDateTime;
    public bool isTrialComSet;

    internal Task<GetLicenseInformationResponse> Send(ServiceStudioSoapClient client)
    {
      return client.GetLicenseInformationAsync(centerUser, centerPass);
    }

    /// <summary>
    /// The licence information is the return value, while the two feature infos, the server date
    /// and the trial flag land in this instance's fields.
    /// </summary>
    internal ActivationLicenseInformation ReadResponse(GetLicenseInformationResponse response)
    {
      GetLicenseInformationResponseBody responseBody = response.Body;
      softwareUnits = responseBody.softwareUnits;
      namedUsers = responseBody.namedUsers;
      serverDateTime = responseBody.serverDate;
      isTrialComSet = responseBody.trialCommunityInstalled;
      return responseBody.licenseInfo;
    }
  }

  /// <summary>
  /// Only Send is defined here, so the awaited CanOpenOmlResponse is all this class yields.
  /// </summary>
  private sealed class CanOpenOmlClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;

    internal Task<CanOpenOmlResponse> Send(ServiceStudioSoapClient client)
    {
      return client.CanOpenOmlAsync(centerUser, centerPass, appKey);
    }
  }

  private sealed class AddModuleToAppClosure {
    public string centerUser;
    public string centerPass;
    public string esId;
    public string appKey;
    public string network;
    /// <summary>
    /// False by default; it reflects the server's answer only after ReadResponse.
    /// </summary>
    public bool success;

    internal Task<Apps_AddModuleToAppResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_AddModuleToAppAsync(centerUser, centerPass, esId, appKey, network);
    }

    /// <summary>
    /// Returns the single message and copies the success flag, so a caller checks success and
    /// message together from one response.
    /// </summary>
    internal HEMessage ReadResponse(Apps_AddModuleToAppResponse response)
    {
      Apps_AddModuleToAppResponseBody responseBody = response.Body;
      success = responseBody.success;
      return responseBody.message;
    }
  }

  private sealed class CreateOrUpdateAppClosure {
    public string centerUser;
    public string centerPass;
    /// <summary>
    /// apcc.ApplicationInfo is the type in this namespace, distinct from the Proxy.ApplicationInfo
    /// returned by GetAppDetailsClosure; the two aliases keep them apart.
    /// </summary>
    public apcc.ApplicationInfo appInfo;
    public bool success;

    internal Task<Apps_CreateOrUpdateAppResponse> Send(ServiceStudioSoapClient client)
    {
      // appInfo is passed through vi.apm on every Send, so a change to appInfo between two calls
      // reaches the next request.
      return client.Apps_CreateOrUpdateAppAsync(centerUser, centerPass, vi.apm(appInfo));
    }

    internal HEMessage ReadResponse(Apps_CreateOrUpdateAppResponse response)
    {
      Apps_CreateOrUpdateAppResponseBody responseBody = response.Body;
      success = responseBody.success;
      return responseBody.message;
    }
  }

  private sealed class GetAppDetailsClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;
    public Proxy.ModuleInfo[] modules;
    public Proxy.ModuleInfo[] dependencies;

    internal Task<Apps_GetAppDetailsResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetAppDetailsAsync(centerUser, centerPass, appKey);
    }

    /// <summary>
    /// Returns the application info and keeps modules and dependencies in fields; both arrays are
    /// whatever the body holds, including null.
    /// </summary>
    internal Proxy.ApplicationInfo ReadResponse(Apps_GetAppDetailsResponse response)
    {
      Apps_GetAppDetailsResponseBody responseBody = response.Body;
      modules = responseBody.Modules;
      dependencies = responseBody.Dependencies;
      return responseBody.ApplicationInfo;
    }
  }

  /// <summary>
  /// Same shape as GetAppDetailsClosure, but it calls the ForIsolated operation and returns
  /// Proxy.ApplicationInfoForIsolated.
  /// </summary>
  private sealed class GetAppDetailsForIsolatedClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;
    public Proxy.ModuleInfo[] modules;
    public Proxy.ModuleInfo[] dependencies;

    internal Task<Apps_GetAppDetailsForIsolatedResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetAppDetailsForIsolatedAsync(centerUser, centerPass, appKey);
    }

    internal Proxy.ApplicationInfoForIsolated ReadResponse(Apps_GetAppDetailsForIsolatedResponse response)
    {
      Apps_GetAppDetailsForIsolatedResponseBody responseBody = response.Body;
      modules = responseBody.Modules;
      dependencies = responseBody.Dependencies;
      return responseBody.ApplicationInfo;
    }
  }

  /// <summary>
  /// Carries only the request inputs; the caller reads the API from the awaited response.
  /// </summary>
  private sealed class GetAPIClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;

    internal Task<Apps_GetAPIResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetAPIAsync(centerUser, centerPass, appKey);
    }
  }

  private sealed class GetConsumedPublicElementsClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;

    internal Task<App_GetConsumedPublicElementsResponse> Send(ServiceStudioSoapClient client)
    {
      return client.App_GetConsumedPublicElementsAsync(centerUser, centerPass, appKey);
    }
  }

  private sealed class SynchronizeAppsClosure {
    public string centerUser;
    public string centerPass;
    public string sdData;
    /// <summary>
    /// Both version numbers are decimal and go into the request exactly as set here.
    /// </summary>
    public decimal schemaVersion;
    public decimal sdRevision;
    public string sdPath;
    public string errorMessage;

    internal Task<Apps_SynchronizeAppsResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_SynchronizeAppsAsync(centerUser, centerPass, sdData, schemaVersion, sdRevision, sdPath);
    }

    /// <summary>
    /// errorMessage is copied whatever the value of success, so a caller tests the returned flag
    /// before reading the message.
    /// </summary>
    internal bool ReadResponse(Apps_SynchronizeAppsResponse response)
    {
      Apps_SynchronizeAppsResponseBody responseBody = response.Body;
      errorMessage = responseBody.ErrorMessage;
      return responseBody.success;
    }
  }

  private sealed class GetAppDependenciesClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;

    internal Task<Apps_GetAppDependenciesResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetAppDependenciesAsync(centerUser, centerPass, appKey);
    }
  }

  /// <summary>
  /// Sends centerUser and userName only, with no password field.
  /// </summary>
  private sealed class GetLandingPageAppsClosure {
    public string centerUser;
    public string userName;

    internal Task<Apps_GetLandingPageAppsResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetLandingPageAppsAsync(centerUser, userName);
    }
  }

  /// <summary>
  /// Same inputs as GetLandingPageAppsClosure, sent to the ForIsolated operation.
  /// </summary>
  private sealed class GetLandingPageAppsForIsolatedClosure {
    public string centerUser;
    public string userName;

    internal Task<Apps_GetLandingPageAppsForIsolatedResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetLandingPageAppsForIsolatedAsync(centerUser, userName);
    }
  }

  private sealed class ListApplicationsClosure {
    public string centerUser;
    public string centerPass;
    /// <summary>
    /// When true, the request asks the server to include user groups in the listing.
    /// </summary>
    public bool returnUserGroups;

    internal Task<Apps_ListApplicationsResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_ListApplicationsAsync(centerUser, centerPass, returnUserGroups);
    }
  }

  private sealed class DeleteAppClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;
    /// <summary>
    /// Passed with the delete request, so the server decides whether the app's modules are also
    /// removed from the component store.
    /// </summary>
    public bool deleteModulesFromComponentStore;
    public bool success;
    public Text[] affectedApps;
    public Text[] deletedComponents;

    internal Task<Apps_DeleteAppResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_DeleteAppAsync(centerUser, centerPass, appKey, deleteModulesFromComponentStore);
    }

    /// <summary>
    /// Fills success, affectedApps and deletedComponents and returns the message array; all four
    /// come from the same response body.
    /// </summary>
    internal HEMessage[] ReadResponse(Apps_DeleteAppResponse response)
    {
      Apps_DeleteAppResponseBody responseBody = response.Body;
      success = responseBody.success;
      affectedApps = responseBody.affectedApps;
      deletedComponents = responseBody.deletedComponents;
      return responseBody.messages;
    }
  }

  private sealed class MoveModuleBetweenAppsClosure {
    public string centerUser;
    public string centerPass;
    public string sdPath;
    public string moduleKey;
    public string fromAppKey;
    public string toAppKey;
    public bool result;

    internal Task<Apps_MoveModuleBetweenAppsResponse> Send(ServiceStudioSoapClient client)
    {
      // Six positional string arguments; fromAppKey and toAppKey in particular must keep this
      // order, since both are strings.
      return client.Apps_MoveModuleBetweenAppsAsync(centerUser, centerPass, sdPath, moduleKey, fromAppKey, toAppKey);
    }

    internal HEMessage ReadResponse(Apps_MoveModuleBetweenAppsResponse response)
    {
      Apps_MoveModuleBetweenAppsResponseBody responseBody = response.Body;
      // The body exposes Success with a capital S, copied here into result.
      result = responseBody.Success;
      return responseBody.message;
    }
  }

  /// <summary>
  /// Only the request side is defined; the id comes from the awaited GetEspaceIdResponse.
  /// </summary>
  private sealed class GetEspaceIdClosure {
    public string centerUser;
    public string centerPass;
    public string esId;

    internal Task<GetEspaceIdResponse> Send(ServiceStudioSoapClient client)
    {
      return client.GetEspaceIdAsync(centerUser, centerPass, esId);
    }
  }

  private sealed class DeleteModuleByKeyClosure {
    public string centerUser;
    public string centerPass;
    public string esId;
    public string esKey;
    public bool success;

    internal Task<DeleteModuleByKeyResponse> Send(ServiceStudioSoapClient client)
    {
      return client.DeleteModuleByKeyAsync(centerUser, centerPass, esId, esKey);
    }

    /// <summary>
    /// success and the returned message come from one response, as in AddModuleToAppClosure.
    /// </summary>
    internal HEMessage ReadResponse(DeleteModuleByKeyResponse response)
    {
      DeleteModuleByKeyResponseBody responseBody = response.Body;
      success = responseBody.success;
      return responseBody.message;
    }
  }

  private sealed class ListTemplatesClosure {
    public string centerUser;
    public string centerPass;

    internal Task<Apps_ListTemplatesResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_ListTemplatesAsync(centerUser, centerPass);
    }
  }

  private sealed class GetTemplateESpaceClosure {
    public string centerUser;
    public string centerPass;
    public string templateName;
    /// <summary>
    /// Not sent; it is an output filled from FreshESpaceName in ReadResponse.
    /// </summary>
    public string freshESpaceName;

    internal Task<Apps_GetTemplateESpaceResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetTemplateESpaceAsync(centerUser, centerPass, templateName);
    }

    /// <summary>
    /// Returns the template file bytes as the main value and keeps the suggested name in
    /// freshESpaceName.
    /// </summary>
    internal byte[] ReadResponse(Apps_GetTemplateESpaceResponse response)
    {
      Apps_GetTemplateESpaceResponseBody responseBody = response.Body;
      freshESpaceName = responseBody.FreshESpaceName;
      return responseBody.TemplateESpaceFile;
    }
  }

  private sealed class GetTemplateInfoClosure {
    public string centerUser;
    public string centerPass;
    public string templateName;

    internal Task<Apps_GetTemplateInfoResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_GetTemplateInfoAsync(centerUser, centerPass, templateName);
    }
  }

  private sealed class CreateAppFromTemplateClosure {
    public string centerUser;
    public string centerPass;
    public string templateName;
    /// <summary>
    /// The bytes go into the request as given, so this can carry the array returned by
    /// GetTemplateESpaceClosure.ReadResponse.
    /// </summary>
    public byte[] templateESpaceFile;
    public bool success;
    public string applicationName;

    internal Task<Apps_CreateAppFromTemplateResponse> Send(ServiceStudioSoapClient client)
    {
      return client.Apps_CreateAppFromTemplateAsync(centerUser, centerPass, templateName, templateESpaceFile);
    }

    /// <summary>
    /// The application key is the return value, while success and applicationName are stored in
    /// fields.
    /// </summary>
    internal string ReadResponse(Apps_CreateAppFromTemplateResponse response)
    {
      Apps_CreateAppFromTemplateResponseBody responseBody = response.Body;
      success = responseBody.success;
      applicationName = responseBody.ApplicationName;
      return responseBody.ApplicationKey;
    }
  }

  private sealed class DownloadApplicationClosure {
    public string centerUser;
    public string centerPass;
    public string appKey;
    public HEMessage message;
    public bool result;

    internal Task<DownloadApplicationResponse> Send(ServiceStudioSoapClient client)
    {
      return client.DownloadApplicationAsync(centerUser, centerPass, appKey);
    }

    /// <summary>
    /// Returns the application bytes and records message and result, so a failed download shows up
    /// as result false with the message explaining it.
    /// </summary>
    internal byte[] ReadResponse(DownloadApplicationResponse response)
    {
      DownloadApplicationResponseBody responseBody = response.Body;
      message = responseBody.message;
      result = responseBody.success;
      return responseBody.application;
    }
  }

  private sealed class SetupAdminUserClosure {
    public string adminName;
    public string adminPassword;
    public string email;
    public string centerUser;
    public string centerPass;
    public string errorText;

    /// <summary>
    /// The admin account fields come before the credentials in the generated call, unlike most
    /// operations here, where the credentials come first.
    /// </summary>
    internal Task<SetupAdminUserResponse> Send(ServiceStudioSoapClient client)
    {
      return client.SetupAdminUserAsync(adminName, adminPassword, email, centerUser, centerPass);
    }

    /// <summary>
    /// errorText is stored even when the call succeeds; the returned bool is the outcome.
    /// </summary>
    internal bool ReadResponse(SetupAdminUserResponse response)
    {
      SetupAdminUserResponseBody responseBody = response.Body;
      errorText = responseBody.errorText;
      return responseBody.success;
    }
  }

  private sealed class GetEspaceEntitiesDBProviderKeysClosure {
    public string centerUser;
    public string centerPass;
    public string esId;

    internal Task<GetEspaceEntitiesDBProviderKeysResponse> Send(ServiceStudioSoapClient client)
    {
      return client.GetEspaceEntitiesDBProviderKeysAsync(centerUser, centerPass, esId);
    }
  }

  private sealed class GetHighlightingDefinitionsClosure {
    public string centerUser;
    public string centerPass;
    public IEnumerable<string> providers;

    internal Task<GetHighlightingDefinitionsResponse> Send(ServiceStudioSoapClient client)
    {
      // aqy is applied to providers only when Send runs, not when the field is assigned.
      return client.GetHighlightingDefinitionsAsync(centerUser, centerPass, aqy(providers));
    }
  }

  private sealed class GetHighlightingHashesForEntitiesClosure {
    public string centerUser;
    public string centerPass;
    public IEnumerable<string> entityNames;
    /// <summary>
    /// Filled by ReadResponse together with hashForANSIDB; neither value is sent.
    /// </summary>
    public string hashForCurrentDatabase;
    public string hashForANSIDB;

    internal Task<GetHighlightingHashesForEntitiesResponse> Send(ServiceStudioSoapClient client)
    {
      return client.GetHighlightingHashesForEntitiesAsync(centerUser, centerPass, aqy(entityNames));
    }

    /// <summary>
    /// Returns the per-entity hashes and keeps the two database-wide hashes in fields.
    /// </summary>
    internal DALEntityHighlightingHash[] ReadResponse(GetHighlightingHashesForEntitiesResponse response)
    {
      GetHighlightingHashesForEntitiesResponseBody responseBody = response.Body;
      hashForCurrentDatabase = responseBody.HighlightingHashForCurrentDatabase;
      hashForANSIDB = responseBody.HighlightingHashForANSIDB;
      return responseBody.HighlightingHashesForEntities;
    }
  }

  private sealed class DownloadByNameClosure {
    public string centerUser;
    public string centerPass;
    public int version;
    public string esName;
    public DateTime uploadDate;
    public string uploadUser;
    public bool isPublishedVersion;
    public HEMessage message;
    public bool success;

    internal Task<DownloadByNameResponse> Send(ServiceStudioSoapClient client)
    {
      // version precedes esName in the call, matching the order of the generated method.
      return client.DownloadByNameAsync(centerUser, centerPass, version, esName);
    }

    /// <summary>
    /// Copies the upload metadata, the message and success, then returns the eSpace bytes as the
    /// main value.
    /// </summary>
    internal byte[] ReadResponse(DownloadByNameResponse response)
    {
      DownloadByNameResponseBody responseBody = response.Body;
      uploadDate = responseBody.uploadDate;
      uploadUser = responseBody.uploadUser;
      isPublishedVersion = responseBody.isPublishedVersion;
      message = responseBody.message;
      success = responseBody.success;
      return responseBody.eSpace;
    }
  }

  private sealed class CheckPublishAsyncClosure {
    public string centerUser;
    public string centerPass;
    public int versionId;
    /// <summary>
    /// Set from the response in ReadResponse; until then it is false.
    /// </summary>
    public bool completed;

    internal Task<CheckPublishAsyncResponse> Send(ServiceStudioSoapClient client)
    {
      return client.CheckPublishAsyncAsync(centerUser, centerPass, versionId);
    }

    /// <summary>
    /// Returns the messages reported so far and stores completed, so a caller can repeat Send and
    /// ReadResponse on the same instance until completed becomes true.
    /// </summary>
    internal HEMessage[] ReadResponse(CheckPublishAsyncResponse response)
    {
      CheckPublishAsyncResponseBody responseBody = response.Body;
      completed = responseBody.completed;
      return responseBody.messages;
    }
  }

  private sealed class Start1CPClosure {
    public string centerUser;
    public string centerPass;
    public ModuleVersion baseVersion;
    public PublishOptions publishOptions;

    internal Task<Start1CPResponse> Send(ServiceStudioSoapClient client)
    {
      // baseVersion and publishOptions are passed through abl and abx while Send runs, so both
      // fields must be assigned first.
      return client.Start1CPAsync(centerUser, centerPass, baseVersion.abl(), publishOptions.abx());
    }
  }

  private sealed class CheckPublishedVersionClosure {
    public string centerUser;
    public string centerPass;
    public bool useRuntimeFullDiff;
    public bool isInitialPublish;
    public string compilerVersion;
    public int versionId;
    public byte[] compressedBytes;
    public VersionComparison versionComparison;
    public string fragments;
    public string publishId;

    /// <summary>
    /// Sends every input field, compressedBytes included.
    /// </summary>
    internal Task<CheckPublishedVersionResponse> Send(ServiceStudioSoapClient client)
    {
      return client.CheckPublishedVersionAsync(centerUser, centerPass, useRuntimeFullDiff, isInitialPublish, compilerVersion, versionId, compressedBytes);
    }

    /// <summary>
    /// The catalog id is the return value; versionComparison, fragments and publishId stay at their
    /// defaults until this method copies them from the response.
    /// </summary>
    internal int ReadResponse(CheckPublishedVersionResponse response)
    {
      CheckPublishedVersionResponseBody responseBody = response.Body;
      versionComparison = responseBody.versionComparison;
      fragments = responseBody.fragments;
      publishId = responseBody.PublishId;
      return responseBody.CatalogId;
    }
  }

#endregion
}

}
