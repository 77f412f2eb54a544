/*
 * Abstract base for login information holding a HostInfo, a user name and a flag against saving
 * the secret; each subclass decides how the secret is stored, sent and reset. Two instances are
 * equal when hosts match by name and port, user names match ignoring case and secrets match
 * exactly; the hash combines the same three parts.
 */
using System;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Login
{
    public abstract class LoginInfoBase : ILoginInfoBase, ICloneable
    {
        /// <summary>
        /// Starts as a new empty HostInfo, so HostInfo is non-null until a caller assigns null.
        /// </summary>
        private HostInfo hostInfo = new HostInfo();
        private string userName;
        private bool doNotSaveSecret;

        public LoginInfoBase()
        {

        }

        public HostInfo HostInfo
        {
            get { return hostInfo; }
            set { hostInfo = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        [XmlIgnore]
        public abstract string Secret { get; set; }

        public bool DoNotSaveSecret
        {
            get { return doNotSaveSecret; }
            set { doNotSaveSecret = value; }
        }

        public static bool operator ==(LoginInfoBase A, LoginInfoBase B)
        {
            // Two nulls are equal and one null never equals a non-null; Secret is compared
            // ordinally and case-sensitively, unlike UserName.
            return (object)A == null
                ? (object)B == null
                : ((object)B != null
                   && A.HostInfo.Equals(B.HostInfo) && string.Equals(A.UserName, B.UserName, System.StringComparison.InvariantCultureIgnoreCase))
                   && A.Secret == B.Secret;
        }

        public static bool operator !=(LoginInfoBase A, LoginInfoBase B)
        {
            return !(A == B);
        }

        public override bool Equals(object obj)
        {
            var r = obj as LoginInfoBase;
            return r != null ? (this == r) : false;
        }

        public override int GetHashCode()
        {
            return ObjectUtils.SafeGetHashCode(this.HostInfo) ^ (this.UserName == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.UserName)) ^ ObjectUtils.SafeGetHashCode(this.Secret);
        }

        public virtual object Clone()
        {
            // Shallow copy: the clone shares the same HostInfo object with this instance.
            return this.MemberwiseClone();
        }

        public abstract string GetSecretForWebServiceRequest();
        public abstract void ResetSecret();
    }
}
