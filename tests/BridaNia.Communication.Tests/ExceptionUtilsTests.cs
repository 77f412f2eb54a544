using System.Net;
using System.Net.Http;
using BridaNia.Communication.RESTServices;

namespace BridaNia.Communication.Tests;

/// <summary>BridaNia.Communication's mapping of a failed REST response to the exception the clients throw.</summary>
public class ExceptionUtilsTests
{
    [Fact]
    public void AnErrorResponseWithAnHtmlBodyGivesAnExceptionNamingTheStatus()
    {
        using var response = new HttpResponseMessage(HttpStatusCode.BadGateway)
        {
            Content = new StringContent("<html><body>502 Bad Gateway</body></html>")
        };

        Exception exception = ExceptionUtils.GetResponseExceptionWithErrorDetails(response);

        Assert.Contains("BadGateway", exception.Message);
    }
}
