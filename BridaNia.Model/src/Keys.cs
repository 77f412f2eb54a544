using System;
using System.Collections.Generic;

namespace BridaNia.Model {
    /// <summary>
    /// Key of a model object (wraps an object key). Equal keys compare equal and hash alike.
    /// </summary>
    public interface IKey : IEquatable<IKey>, IComparable<IKey> {
        /// <summary>A new key derived deterministically from this one and the extra values.</summary>
        IKey CreateNewKeyBasedOnThis(params object[] extraInfo);

        /// <summary>The database format by default; false gives the full format.</summary>
        string SerializeToString(bool isDotNetString = true);
    }

    /// <summary>
    /// Key that identifies a model object across modules.
    /// </summary>
    public interface IGlobalKey : IEquatable<IGlobalKey> {
        string SerializeToString();
    }

    /// <summary>
    /// Creates, parses and checks keys.
    /// </summary>
    public interface IKeyServices : IService {
        IKey ParseKey(string value);
        IKey NewKey();
        IKey NewKeyBasedOn(params object[] info);
        /// <summary>Throws ArgumentException when the key is one of the platform's reserved keys.</summary>
        void CheckIsNotReservedKey(IKey key);
        IGlobalKey ParseGlobalKey(string value);
        string GenerateSecretKey();
    }

    /// <summary>
    /// What a server tells the upgrader of a module about its databases.
    /// </summary>
    public interface IServerInformationForUpgrade {
        string ServerDatabaseProviderKey { get; }
        IEnumerable<KeyValuePair<IKey, string>> ExternalEntityDatabaseProviders { get; }
    }
}

namespace BridaNia.Model.CompoundKeys {
    /// <summary>
    /// Key of an element inside a model object (a path of keys below it).
    /// </summary>
    public interface ICompoundKey : IEquatable<ICompoundKey> {
        string SerializeToString();
    }
}
