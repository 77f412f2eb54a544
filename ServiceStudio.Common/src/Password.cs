/*
 * Stores a password in XML only in its encrypted form: it encrypts on set and decrypts on every
 * read through EncryptionService. Empty values map to empty strings in both directions, and a
 * decryption failure is traced and read as empty. Equality compares the decrypted values, while
 * the hash code uses the encrypted text.
 */
using BridaNia.RuntimeCommon;

using System;
using System.Xml.Serialization;
using static BridaNia.RuntimeCommon.StringUtils;

namespace ServiceStudio.Common
{
	public sealed class Password
	{
		public Password() {}

		public Password(string value)
		{
			Value = value;
		}

		[XmlElement]
		public string EncryptedValue { get; set; }

		private static string DecryptPassword(string value)
		{
			try
			{
				return EncryptionService.Decrypt(value);
			}
			catch (Exception e)
			{
				OSTrace.Error("Decrypting password", e);
				return string.Empty;
			}
		}

		private static string EncryptPassword(string value)
		{
			return EncryptionService.Encrypt(value);
		}

		[XmlIgnore]
		public string Value
		{
			get
			{
				return !EncryptedValue.IsEmpty() ? DecryptPassword(EncryptedValue) : string.Empty;
			}
			set
			{
				var encValue = value.IsEmpty() ? string.Empty : EncryptPassword(value);

				if (encValue != EncryptedValue)
				{
					EncryptedValue = encValue;
				}
			}
		}

		public static bool operator ==(Password A, Password B)
		{
			if (A is null)
				return B is null;

			if (B is null)
				return false;

			// Both sides are decrypted, so two different ciphertexts of the same password would
			// compare equal.
			return A.Value == B.Value;
		}

		public static bool operator !=(Password A, Password B)
		{
			return !(A == B);
		}

		public override bool Equals(object obj)
		{
			return obj is Password && this == (Password)obj;
		}

		public override int GetHashCode()
		{
			return EncryptedValue.SafeGetHashCode();
		}

        public override string ToString() {
			return Value;
        }
	}
}
