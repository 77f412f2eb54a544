/*
 * Extends IServerCommunications with the handles used to reach a server, which are the
 * IServiceCenter, IServerAPI and IServiceCenterREST objects, plus read-only server details such as
 * protocol, base URI, properties and feature flags. Every member is a getter except GetMessageId.
 */
using System;
using System.Collections.Generic;
using BridaNia.Communication.Identity;
using BridaNia.Communication.ServiceCenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.ServiceCenter;

public interface IServiceCenterCommunications : IServerCommunications
{
    IServiceCenter ServiceCenterApi { get; }
    IServerAPI ServerApiService { get; }
    IServiceCenterREST ServiceCenterRest { get; }
    string Protocol { get; }
    IDictionary<string, string> ServerProperties { get; }
    bool SoapWSRestMigrationModuleFeature { get; }
    bool SoapWSRestMigrationDownloadFeature { get; }
    bool SoapWSRestMigrationModuleVersionFeature { get; }
    /// <summary>
    /// A bool?, so the value can also be null.
    /// </summary>
    bool? IsTraditionalWebSupported { get; }
    Uri BaseHostUri { get; }
    string PersonalAreaName { get; }
    string DefaultPersonalAreaName { get; }

    ServerCommunicationsDefaultBehaviours DefaultBehaviours { get; }

    MessageId GetMessageId (CommunicationsMessage communicationsMessage);
}
