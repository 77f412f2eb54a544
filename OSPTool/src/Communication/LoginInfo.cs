using System;

namespace BridaNia.Communication
{
    /// <summary>
    /// Server, user name and password of one login of the tool.
    /// </summary>
    public class LoginInfo
    {
        public LoginInfo()
        {
            HostInfo = new HostInfo { HostName = String.Empty };
            UserName = String.Empty;
            Password = new Password(String.Empty);
        }

        public HostInfo HostInfo { get; set; }

        public string UserName { get; set; }

        public Password Password { get; set; }

        /// <summary>
        /// The password as sent in the web-service calls: its stored encrypted form when one is
        /// set, otherwise the password itself (the platform's encryption of it is not part of
        /// this code base).
        /// </summary>
        public string EncryptedPasswordForWebServiceRequest()
        {
            return String.IsNullOrEmpty(Password.EncryptedValue) ? (Password.Value ?? String.Empty) : Password.EncryptedValue;
        }
    }
}
