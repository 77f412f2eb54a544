/*
 * Defines the option sets stored on a consumed REST API model, such as the HTTP verb, the
 * authentication mode, the request and response body formats, where parameters are placed, the
 * callback kinds, the date format and several yes/no flags.
 */
namespace ServiceStudio.Plugin.REST.Enumerations
{
    public enum HTTPMethod
    {
        GET,
        PUT,
        POST,
        DELETE,
        PATCH
    }

    public enum AuthenticationType
    {
        None,
        BasicAuthentication,
        OAuth2
    }

    public enum ClientAuthentication
    {
        SendAsBasicAuthHeader,
        SendInBody
    }

    public enum RequestFormat
    {
        None,
        JSON,
        /// <summary>
        /// The numbers are set by hand, so the declaration order does not match the values: None 0,
        /// JSON 1, Binary 2, PlainText 3, FormURLEncoded 4, MultipartFormat 5. Moving a line keeps
        /// its value; changing a number changes what that integer means.
        /// </summary>
        @FormURLEncoded = 4,
        Binary = 2,
        PlainText = 3,
        @MultipartFormat = 5
    }

    public enum ResponseFormat
    {
        None,
        JSON,
        Binary,
        PlainText
    }

    public enum InputPlacement
    {
        UrlPlacement,
        HeaderPlacement,
        BodyPlacement
    }

    public enum OutputPlacement
    {
        BodyPlacement,
        HeaderPlacement
    }

    public enum CallbackType : int
    {
        Unknown = 0,
        OnBeforeRequest = 1,
        OnBeforeRequestAdvanced = 2,
        OnAfterResponse = 3,
        OnAfterResponseAdvanced = 4
    }

    public enum Interoperability
    {
        No,
        Yes
    }

    public enum IsSensitive
    {
        /// <summary>
        /// Sensitive is the first member, so it is value 0 and the default for an unset field.
        /// </summary>
        Sensitive,
        NotSensitive
    }

    public enum DateFormat
    {
        ISO,
        UNIXTimestamp,
        WCF
    }
    
    public enum DefaultValueBehavior
    {
        /// <summary>
        /// Send is value 0 and therefore the default behaviour.
        /// </summary>
        Send,
        DontSend
    }
}
