/*
 * Publishes solution bytes and returns a publication record, which GetPublicationState takes back
 * to return a newer record; disposable.
 */
namespace BridaNia.Communication.RESTServices.Solutions;

using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using System;

public interface ISolutionAPI : IDisposable
{
    RestSolutionPublication Publish(ILoginInfoBase loginInfo, byte[] ospData);

    RestSolutionPublication GetPublicationState(
        ILoginInfoBase loginInfo,
        RestSolutionPublication publication);
}
