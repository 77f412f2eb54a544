/*
 * Keyed signature store whose Add, Remove and Contains take an optional SignatureWrapper and
 * return bool; its contents read as SignatureInfo or compound keys.
 */
using System.Collections.Generic;
using BridaNia.MetaModel.CompoundKeys;

namespace ServiceStudio.Model
{
    public interface ISignaturesCollection<TKey>
    {
        bool Add(TKey key, SignatureWrapper signature = null);
        bool Remove(TKey key, SignatureWrapper signature = null, bool skipCheckResult = false);
        bool Contains(TKey key, SignatureWrapper signature = null);

        Dictionary<TKey, SignatureInfo> GetAllWithSignatureInfos();
        IEnumerable<CompoundKey> GetAllCompoundKeys();

        void Clear();
    }
}
