/*
 * Keeps the view of valid signatures used by the signature manager, and overrides the serializer
 * so that it rejects single values. ValidSignaturesCollection reads and writes a dictionary it is
 * given and counts only entries whose State is Valid, so its lookups and removals leave entries in
 * other states alone.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;

using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;

using BridaNia.Model.Applications;
using BridaNia.Model.Logic;

using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Model;
using IEspace = ServiceStudio.PluginAPI.Model.IEspace;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        #region Signature Manager
        private sealed partial class SignatureManager
        {
            #region Serializer
            sealed partial class SignatureSerializer : BaseXmlSerializer
            {
                #region Properties to exclude from the signature
                #endregion

                #region Hiding top-level elements
                #endregion

                #region No snapshots

                #endregion

                #region Attributes
                #endregion

                #region Signatures

                #endregion

                #region anon types
                #endregion

                #region invalid
                /// <summary>
                /// This serializer does not accept single values, and any call throws
                /// NotSupportedException.
                /// </summary>
                public override void AddValue(string value)
                {
                    throw new NotSupportedException();
                }
                #endregion
            }
            #endregion

            #region Signatures Collection
            sealed partial class ValidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                /// <summary>
                /// The dictionary is handed in rather than created here, so whoever else holds it
                /// sees every change made through this collection.
                /// </summary>
                private readonly Dictionary<ObjectKey, SignatureWrapper> signaturesCache;

                /// <summary>
                /// Chains to the two-argument constructor with true and the dictionary, then stores
                /// the dictionary in this field.
                /// </summary>
                public ValidSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache) : this(true, signaturesCache)
                {
                    this.signaturesCache = signaturesCache;
                }
                /// <summary>
                /// Removes only a Valid entry. A missing key returns false, and so does a key whose
                /// wrapper is in another state, which stays in the dictionary. The signature and
                /// skipCheckResult arguments are not read.
                /// </summary>
                public bool Remove(ObjectKey key, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    return signaturesCache.TryGetValue(key, out var element) && element.State == SignatureState.Valid && signaturesCache.Remove(key);
                }

                /// <summary>
                /// Replaces any existing entry for the key, whatever its state, with a new Valid
                /// wrapper that holds the given signature's Info and no compound key, and always
                /// returns true. The signature must be non-null because its Info is read.
                /// </summary>
                public bool Add(ObjectKey key, SignatureWrapper signature = null)
                {
                    signaturesCache[key] = new SignatureWrapper(SignatureState.Valid, signature.Info, null);
                    return true;
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Same test as Remove without removing anything: returns true only when the key
                /// exists with State Valid.
                /// </summary>
                public bool Contains(ObjectKey key, SignatureWrapper signature = null)
                {
                    return signaturesCache.TryGetValue(key, out var element) && element.State == SignatureState.Valid;
                }
            }
            #endregion
        }
        #endregion
    }
}
