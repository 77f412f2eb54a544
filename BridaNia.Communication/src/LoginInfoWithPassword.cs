/*
 * Holds a login's secret as a Password object, exposing it through the base string Secret and
 * preparing it for web service requests. The Password property creates an empty Password on first
 * read, so the members here never see a null holder. Clone and ResetSecret swap in new Password
 * objects instead of editing the old one, so a clone shares no password with its source.
 */
using System.Xml.Serialization;
using BridaNia.Communication.Login;

namespace BridaNia.Communication
{
    public class LoginInfoWithPassword : LoginInfoBase
    {
        private Password _password;

        //PUBLIC PROPERTIES

        /// <summary>
        /// Get/Set Password property.
        /// </summary>
        /// <value>
        /// Password<see cref="Password"/>.
        /// </value>
        [XmlIgnore]
        public override string Secret
        {
            // A null Value reads as an empty string; setting Value to a different string also
            // clears the Password's EncryptedValue.
            get { return Password.Value ?? ""; }
            set { Password.Value = value; }
        }

        /// <inheritdoc />
        public override string GetSecretForWebServiceRequest()
        {
            // When the flag is true the stored value is sent unchanged; otherwise it is
            // transformed with HostInfo.Version as pass phrase.
            return PasswordIsEncryptedForWebServiceRequest ? Password.Value : ObfuscationUtils.ObfuscateWithPassPhrase(Password.Value, HostInfo.Version);
        }

        /// <summary>
        /// Get/Set Password property.
        /// </summary>
        /// <value>
        /// Password<see cref="Password"/>.
        /// </value>
        public Password Password
        {
            get { return _password ?? (_password = new Password("")); }
            set { _password = value; }
        }

        /// <summary>
        /// Get/Set PasswordIsEncryptedForWebServiceRequest property.
        /// </summary>
        /// <value>
        /// True/False<see cref="bool"/>.
        /// </value>
        public bool PasswordIsEncryptedForWebServiceRequest { get; set; }

        /// <inheritdoc />
        public override object Clone()
        {
            LoginInfoWithPassword login = (LoginInfoWithPassword) MemberwiseClone();
            // MemberwiseClone copies only the reference, so a fresh Password is built; an unset
            // field gives an empty one.
            login.Password = _password != null ? new Password(_password.Value) : new Password("");
            return login;
        }

        /// <inheritdoc />
        public override void ResetSecret()
        {
            Password = new Password("");
        }
    }
}
