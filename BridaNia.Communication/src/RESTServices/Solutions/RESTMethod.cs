/*
 * HTTP verbs for REST calls; POST is 0 and so the default value.
 */
namespace BridaNia.Communication.RESTServices.Solutions;

public enum RESTMethod
{
    POST,
    GET
}
