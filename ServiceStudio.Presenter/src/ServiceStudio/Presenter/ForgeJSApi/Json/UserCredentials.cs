/*
 * Holds a username and password bound to the username and password JSON keys; both start empty,
 * and Parse and ToJSon convert the pair to and from JSON text.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class UserCredentials
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        public UserCredentials()
        {
            Username = string.Empty;
            Password = string.Empty;
        }

        public static UserCredentials Parse(string json) => JsonConvert.DeserializeObject<UserCredentials>(json);

        public string ToJSon() => JsonConvert.SerializeObject(this);
    }
}
