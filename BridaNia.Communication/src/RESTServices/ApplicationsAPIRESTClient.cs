/*
 * Fetches a single application description over REST by its object key. The key's database value
 * becomes the path parameter for the shared Get of CommonAPIRESTClient, which builds the HTTPS
 * URL, sends an authenticated request and deserializes the JSON into ApplicationInfo.
 */
using System;
using System.Diagnostics;
using System.Threading;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.RESTServices;

using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

public class ApplicationsAPIRESTClient: CommonAPIRESTClient<ApplicationInfo>, IApplicationAPI {
    static readonly TraceSource applicationsAPIRESTClientTraceLogger = new TraceSource("ApplicationsAPIRESTClientTraceLogger");

    public ApplicationsAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
        : base(requestTimeout, applicationsAPIRESTClientTraceLogger, httpClient) { }

    
    public ApplicationInfo GetApplicationByKey(ILoginInfoBase loginInfo, ObjectKey key,
        CancellationToken cancellationToken) {
        // Returns null without calling Get when the token is already cancelled; Get repeats the
        // same check and would return default, which is also null here.
        if(cancellationToken.IsCancellationRequested) {
            return null;
        }

        return Get(loginInfo, key.DatabaseValue(), cancellationToken);
    }   
}
