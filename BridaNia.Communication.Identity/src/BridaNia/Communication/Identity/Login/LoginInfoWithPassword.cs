/*
 * Login information whose secret lives in a Password object, created empty on first access. Web
 * services receive either the stored value as is, when PasswordIsEncryptedForWebServiceRequest is
 * true, or that value encoded for the host's version.
 */
using BridaNia.Communication.Identity.Identity;
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Login
{
    public class LoginInfoWithPassword : LoginInfoBase
    {
        private Password password;

        private bool passwordIsEncryptedForWebServiceRequest;

        [XmlIgnore]
        public override string Secret
        {
            // Goes through the Password property, so reading Secret creates an empty Password if
            // none exists, and a null value reads as "".
            get { return Password.Value ?? ""; }
            set { Password.Value = value; }
        }

        public override string GetSecretForWebServiceRequest()
        {
            // The raw value and HostInfo.Version are passed to
            // VersionedValueCodec.EncodeForVersion unless the flag is set.
            return passwordIsEncryptedForWebServiceRequest
                       ? Password.Value
                       : VersionedValueCodec.EncodeForVersion(Password.Value, this.HostInfo.Version);
        }

        public Password Password
        {
            get { return password ?? (password = new Password("")); }
            set { password = value; }
        }

        /// <summary>
        /// The stored password, or null while none is set (unlike <see cref="Password"/>, which creates one).
        /// </summary>
        [XmlIgnore]
        public Password PasswordField
        {
            get { return password; }
        }

        public bool PasswordIsEncryptedForWebServiceRequest
        {
            get { return passwordIsEncryptedForWebServiceRequest; }
            set { passwordIsEncryptedForWebServiceRequest = value; }
        }

        public override object Clone()
        {
            var li = (LoginInfoWithPassword)this.MemberwiseClone();
            // Gives the copy its own Password with the same Value, so changing one leaves the
            // other alone; EncryptedValue is not carried over, and HostInfo stays shared.
            li.Password = this.password != null ? new Password(this.password.Value) : new Password("");
            return li;
        }

        public override void ResetSecret()
        {
            // Replaces the object rather than clearing it, so any holder of the previous Password
            // keeps its value.
            Password = new Password(""); ;
        }
    }
}
