/*
 * Implements IKeyServices by building KeyImplementation and GlobalKeyImplementation instances:
 * parsing text, making fresh or value-derived keys and producing random HMAC secrets. Reserved
 * keys come from Constants' static fields, gathered once on first check.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Reflection;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

namespace BridaNia.Model.Implementation.Keys.ModelAPI.V1
{
    class KeyServicesImplementation : Service, IKeyServices
    {
        private static readonly KeyServicesImplementation Instance = new KeyServicesImplementation();

        public Model.IKey ParseKey(string value)
        {
            return new KeyImplementation(value);
        }

        public Model.IKey NewKey()
        {
            return new KeyImplementation(BridaNia.ObjectKeys.ObjectKey.NewKey());
        }

        public Model.IKey NewKeyBasedOn(params object[] info)
        {
            // Values are joined with semicolons first, so ("a", 1) and ("a;1") yield the same
            // input text "a;1".
            return new KeyImplementation(BridaNia.ObjectKeys.ObjectKey.NewKey(MD5GuidHelper.ToGuidUsingDefaultEncoding(String.Join(";", info))));
        }

        public void CheckIsNotReservedKey(Model.IKey key)
        {
            // A null key passes; a match needs a BaseKeyImplementation wrapping an equal
            // ObjectKey.
            if (key != null && ReservedKeys.Value.Contains(key))
                throw new ArgumentException("The provided key is reserved and cannot be used");
        }

        public Model.IGlobalKey ParseGlobalKey(string value)
        {
            return new GlobalKeyImplementation(value);
        }

        public String GenerateSecretKey()
        {
            // The parameterless constructor fills Key with 64 random bytes, giving 88 Base64
            // characters.
            HMACSHA256 hmac = new HMACSHA256();
            return Convert.ToBase64String(hmac.Key);
        }

        /// <summary>
        /// Reads every static field, public or not, and keeps only ObjectKey values.
        /// </summary>
        static readonly Lazy<HashSet<Model.IKey>> ReservedKeys = new Lazy<HashSet<Model.IKey>>(() => typeof(BridaNia.RuntimeCommon.Constants)
                .GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetValue(null))
                .OfType<ObjectKey>()
                .Select<ObjectKey, Model.IKey>(k => new KeyImplementation(k))
                .LegacyToHashSet());
    }
}
