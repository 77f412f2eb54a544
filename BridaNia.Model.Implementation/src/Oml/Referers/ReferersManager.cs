/*
 * Records, for each referred object key part, a multiset of the compound keys that refer to it,
 * and writes that index to XML and reads it back in a compact form. AddReferer and RemoveReferer
 * keep the per-target bags in step with one shared ChildEntry per referer, whose count is its
 * total number of occurrences across all bags. An entry that occurs twice or more gets a numeric
 * child id, so bags can point to it instead of repeating its key. Serialization interns non-local
 * key parts, collection indexes and CLR types as numeric ids. Save interns everything before it
 * writes the id tables and then the bags, and Load reads the sections in the same order, because
 * each later section refers to ids from earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;


namespace BridaNia.Model.Implementation.Oml.Referers
{
/// <summary>
/// Subclasses can watch changes through the two Create...Operation hooks, which run before the
/// referer maps are changed.
/// </summary>
public class ReferersManager
{
    ///////////////////////////////////////////////////////////////////////////
    // Constructors


    public ReferersManager()
        : this(false, false)
    {
    }


    /// <param name="ignoreRepeats">Whether this referrers manager ignores repeats when loading from storage.</param>
    public ReferersManager(bool ignoreRepeats, bool ignoreRefererType)
    {
        // ignoreRepeats makes DeserializeRefSet add each loaded referer once, whatever its stored
        // count. ignoreRefererType turns every type read and write into a no-op, so the TM section
        // is neither written nor read, and loaded entries have a null Type.
        mIgnoreRepeats = ignoreRepeats;
        mIgnoreRefererType = ignoreRefererType;
    }


    ///////////////////////////////////////////////////////////////////////////
    // Public methods

    public IEnumerable<CompoundKey> GetReferers(CollectionIndex referedObjCollectionIndex,
                                                ObjectKey referedObjKey)
    {
        // Builds the lookup key from the collection's local key value plus the object key. It
        // matches only when referers were registered under an equal CompoundKeyPart.
        return GetReferers(new CompoundKeyPart(referedObjCollectionIndex.ToLocalKeyValue(),
                                               referedObjKey));
    }

    public IEnumerable<CompoundKey> GetReferers<ObjectType>(CollectionIndex referedObjCollectionIndex,
        ObjectKey referedObjKey)
    {
        return GetReferers<ObjectType>(new CompoundKeyPart(referedObjCollectionIndex.ToLocalKeyValue(),
            referedObjKey));
    }


    public IEnumerable<CompoundKey> GetReferers(CompoundKey referedObjCompoundKey)
    {
        // Only the child part of a ChildCompoundKey is used as the lookup key. Any other kind of
        // key casts to null and fails the MustBeSet check.
        var referedObjChildCompoundKey = referedObjCompoundKey as ChildCompoundKey;
        DebugExtensions.MustBeSet(referedObjChildCompoundKey);
        return GetReferers(referedObjChildCompoundKey.ChildPart);
    }


    public IEnumerable<CompoundKey> GetReferers<ObjectType>(CompoundKey referedObjCompoundKey)
    {
        // Same child-part lookup as the untyped overload, then filtered by ObjectType.
        var referedObjChildCompoundKey = referedObjCompoundKey as ChildCompoundKey;
        DebugExtensions.MustBeSet(referedObjChildCompoundKey);
        return GetReferers<ObjectType>(referedObjChildCompoundKey.ChildPart);
    }


    // --

    private IEnumerable<CompoundKey> GetReferers(CompoundKeyPart s)
    {
        // A target that was never registered, or that OnDelete removed, has no bag and yields an
        // empty sequence rather than null.
        var referers = mReferedKeyPartToReferersSetMap.GetValueOrDefault(s);
        if (referers == null)
            return Enumerable.Empty<CompoundKey>();
        // The projection is lazy, so it reflects the bag as it is when the caller enumerates it.
        return referers.Select(r => r.KeyPart);
    }

    private IEnumerable<CompoundKey> GetReferers<T0>(CompoundKeyPart s)
    {
        var referers = mReferedKeyPartToReferersSetMap.GetValueOrDefault(s);
        if (referers == null)
            return Enumerable.Empty<CompoundKey>();
        var referedObjObjectType = typeof(T0);
        // Keeps referers whose recorded Type is T0 or derives from it. Type.IsAssignableFrom
        // returns false for null, so entries with no recorded type never pass this filter. Those
        // are entries where types are ignored, or whose string had no '-' prefix.
        var filteredReferers = referers.Where(r => referedObjObjectType.IsAssignableFrom(r.Type));
        return filteredReferers.Select(r => r.KeyPart);
    }


    // --

    protected virtual void CreateAddRefererOperation(Type type, CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey)
    {
    }


    /// <summary>
    /// Both hooks are empty here. AddReferer calls its hook before any map changes. RemoveReferer
    /// calls this one only after the referer is found, passing the type recorded on its entry.
    /// </summary>
    protected virtual void CreateRemoveRefererOperation(Type type, CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey)
    {
    }


    protected void AddReferer(Type type, CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey)
    {
        // The hook runs first, so it sees the state before this referer is added.
        CreateAddRefererOperation(type, referedObjKeyPart, refererCompoundKey);

        var referers = mReferedKeyPartToReferersSetMap.GetValueOrDefault(referedObjKeyPart);
        if (referers == null)
        {
            // A HashBag is a multiset: one referer added twice to the same target is held with
            // multiplicity two, and RemoveReferer takes away one occurrence at a time.
            referers = new HashBag<ChildEntry>();
            mReferedKeyPartToReferersSetMap.Add(referedObjKeyPart, referers);
        }
        // Returns the one shared entry for this referer key with its count raised, so the count
        // tracks occurrences across every bag. Its serialized string starts null and is built
        // lazily.
        referers.Add(GetChildEntry(type, refererCompoundKey, null));
    }

    private ChildEntry GetChildEntry(Type type, CompoundKey refererCompoundKey, string serializedString)
    {
        ChildEntry refererKey;
        // An existing entry only gets its count raised, and on reaching two it is given a child
        // id. The type and string passed now are ignored in favour of those it was created with.
        if (mReferrerKeyPartToChildEntryMap.TryGetValue(refererCompoundKey, out refererKey))
            refererKey.IncrementRefCount();
        else
        {
            // A new entry starts with a count of one and no child id.
            refererKey = new ChildEntry(this, type, refererCompoundKey, serializedString);
            mReferrerKeyPartToChildEntryMap.Add(refererCompoundKey, refererKey);
        }
        return refererKey;
    }


    protected void RemoveReferer(CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey, ObjectKey ownerEspaceKey = null)
    {
        ChildEntry removedKey;
        // An unknown referer throws before the hook runs or any counter changes.
        if (!mReferrerKeyPartToChildEntryMap.TryGetValue(refererCompoundKey, out removedKey))
            throw new InvalidRefererException(("Referer '" + refererCompoundKey).ToString() + "' is not registered in referrers manager", ownerEspaceKey);
        CreateRemoveRefererOperation(removedKey.Type, referedObjKeyPart, refererCompoundKey);
        // The count drops before the bag is checked. Going from two to one releases the child id,
        // and reaching zero removes the referer key from the shared map.
        removedKey.DecrementRefCount();
        if (!removedKey.IsReferenced)
            mReferrerKeyPartToChildEntryMap.Remove(removedKey.KeyPart).AndCheckResult();
        HashBag<ChildEntry> referers;
        // The target's bag must exist and must hold this entry. Remove takes out one occurrence,
        // matched through ChildEntry.Equals on KeyPart.
        mReferedKeyPartToReferersSetMap.TryGetValue(referedObjKeyPart, out referers);
        if (referers == null)
            throw new InvalidRefererException(("There are no referers of '" + referedObjKeyPart.ToString()) + "' registered in referrers manager", ownerEspaceKey);
        if (!referers.Remove(removedKey))
            throw new InvalidRefererException(("Referer '" + removedKey + "' to '" + referedObjKeyPart.ToString()) + "' is not registered in referrers manager", ownerEspaceKey);
    }


    protected void OnDelete(CompoundKeyPart referedObjKeyPart)
    {
        HashBag<ChildEntry> referers;
        if (mReferedKeyPartToReferersSetMap.TryGetValue(referedObjKeyPart, out referers))
        {
            // A target can be deleted only after all its referers are removed; the bag is checked
            // empty before it is dropped.
            referers.MustBeEmpty();
            mReferedKeyPartToReferersSetMap.Remove(referedObjKeyPart);
        }
        long idx;
        // The target also loses its interned key-part id, so a later SerializeToString gives it a
        // fresh, higher id instead of reusing this one.
        if (mReferedKeyPartToKeyPartMap.TryGetValue(referedObjKeyPart, out idx))
        {
            mKeyPartIdxToKeyPartMap.Remove(idx).AndCheckResult();
            mReferedKeyPartToKeyPartMap.Remove(referedObjKeyPart).AndCheckResult();
        }
    }


    private long MapSerializedKeyPartString(ChildEntry key)
    {
        // Ids only increase until Clear, so an id released by UnmapSerializedKeyPartString is not
        // handed out again.
        var idx = mNextChildEntryIdx++;
        mChildIdToChildMap.Add(idx, key);
        return idx;
    }


    private void UnmapSerializedKeyPartString(ChildEntry key)
    {
        // Removes by the entry's current Key, so this must run before DecrementRefCount resets Key
        // to NoKey.
        mChildIdToChildMap.Remove(key.Key).AndCheckResult();
    }


    // --

    public virtual void Clear()
    {
        // Every map and id counter is reset, so ids assigned afterwards start from zero again. The
        // remove hook is not called for the dropped referers.
        mReferedKeyPartToReferersSetMap.Clear();
        mReferrerKeyPartToChildEntryMap.Clear();

        mReferedKeyPartToKeyPartMap.Clear();
        mKeyPartIdxToKeyPartMap.Clear();
        mNextKeyPartIdx = 0;

        mChildIdToChildMap.Clear();
        mNextChildEntryIdx = 0;

        mTypeKindToTypeIdMap.Clear();
        mTypeIdIdxToTypeKindMap.Clear();
        mNextTypeKindIdx = 0;

        mTypeToTypeIdMap.Clear();
        mTypeIdToTypeMap.Clear();
        mNextTypeIdx = 0;
    }


    ///////////////////////////////////////////////////////////////////////////
    // Serialization


    // serializes a ChildCompoundKey.ChildPart, or just a non-child key part.

    private void SerializeToString(StringBuilder builder, CompoundKeyPart childPart)
    {
        // A local key part is written inline after '$', and nested parts go through the same
        // callbacks. Any other key part is interned once and written as its base64 id, so repeated
        // mentions of a shared target cost only the id.
        if (childPart.ObjectKey.IsLocal)
        {
            // The key part is a child; use it directly in referrer list.
            builder.Append('$');
            childPart.SerializeToString(builder, SerializeToString);
        }
        else
        {
            // The key is not a child; map it in a dictionary.
            long idx;
            if (!mReferedKeyPartToKeyPartMap.TryGetValue(childPart, out idx))
            {
                idx = mNextKeyPartIdx++;
                mReferedKeyPartToKeyPartMap.Add(childPart, idx);
                // The full string is kept beside the part because Save writes it as this id's CP
                // entry, and Load parses it back from there.
                mKeyPartIdxToKeyPartMap.Add(idx, Pair.Create(childPart, childPart.SerializeToString(SerializeToString)));
            }
            builder.Append(Base64.ToBase64(idx));
        }
    }


    // deserializes a CompoundKeyPart from a string.

    private CompoundKeyPart DeserializeFromString(string s)
    {
        // The '$' prefix marks an inline part. Anything else is a base64 id that must already be
        // in the key-part table, which Load fills from CP before any referer is parsed.
        if (s[0] == '$')
        {
            // It's a child key part: fully serialized directly in referrer list.
            var compoundKeyPart = CompoundKeyPart.Parse(s.Substring(1), DeserializeLocalKeyValueFromString);
            // An inline part must decode to a local key. SerializeToString writes non-local parts
            // only as ids, so a non-local inline part throws.
            if (compoundKeyPart.ObjectKey.IsLocal)
                return compoundKeyPart;
            throw new InvalidOperationException("Non-local key parts should only be required as the target of children.");
        }
        else
        {
            // It's not a child key part: retrieve it from dictionary.
            var idx = Base64.LongFromBase64(s);
            return mKeyPartIdxToKeyPartMap[idx].First;
        }
    }


    // serializes a local key value as the id of its collection index

    private void SerializeToString(StringBuilder builder, LocalKeyValue value)
    {
        // A local key value is written as the interned int id of its collection index, and
        // DeserializeLocalKeyValueFromString reverses this through the T table.
        var endoSystemId = value.ToCollectionIndex();
        int idx;
        if (!mTypeKindToTypeIdMap.TryGetValue(endoSystemId, out idx))
        {
            idx = mNextTypeKindIdx++;
            mTypeKindToTypeIdMap.Add(endoSystemId, idx);
            mTypeIdIdxToTypeKindMap.Add(idx, endoSystemId);
        }
        builder.Append(Base64.ToBase64(idx));
    }


    private LocalKeyValue DeserializeLocalKeyValueFromString(string s)
    {
        return mTypeIdIdxToTypeKindMap[Base64.IntFromBase64(s)].ToLocalKeyValue();
    }


    // serializes/deserializes a type ID and type, depending on configuration

    private void SerializeToString(StringBuilder builder, Type type)
    {
        // When types are ignored, or the type is null, nothing is written, not even the '-'.
        // ParseChildCompoundKey then finds no dash and yields a null type.
        if (mIgnoreRefererType)
            return;
        if (type == null)
            return;
        int idx;
        if (!mTypeToTypeIdMap.TryGetValue(type, out idx))
        {
            idx = mNextTypeIdx++;
            mTypeToTypeIdMap.Add(type, idx);
            mTypeIdToTypeMap.Add(idx, type);
        }
        // The '-' ends the type id, so a referer string reads as Base64(typeId), then '-', then
        // the key.
        builder.Append(Base64.ToBase64(idx));
        builder.Append('-');
    }


    private Type DeserializeTypeFromString(string s)
    {
        // With types ignored, a null Type is returned whatever the text.
        if (mIgnoreRefererType)
            return null;
        return mTypeIdToTypeMap[Base64.IntFromBase64(s)];
    }


    private static Type DeserializeType(string s)
    {
        // Type.GetType resolves the "FullName, AssemblyName" form that SerializeType writes, and
        // returns null when the type cannot be found.
        return Type.GetType(s);
    }


    /// <summary>
    /// Only the simple assembly name is written, without version, culture or public key, so loading
    /// binds to whichever assembly of that name resolves.
    /// </summary>
    private static string SerializeType(Type type)
    {
        // <ClassName>, <AssemblyName>
        return type.FullName + ", " + new AssemblyName(type.Assembly.FullName).Name;
    }


    // --

    // loading

    public void Load(XElementReader reader)
    {
        // Sections are read in the order Save writes them: TM, T, CP and REF fill the id tables,
        // and REFS comes last because it names ids from all of them. Entries are added, not
        // merged, so a duplicate id or key already present makes Add throw.
        int nextIdx;
        if (!mIgnoreRefererType)
        {
            // load types
            var typeMapSet = reader.Element("TM");
            nextIdx = -1;
            foreach (var typeMapReader in typeMapSet.Elements())
            {
                // An element's id is the previous id plus one, unless an 'I' attribute gives it.
                // For example, ids 0, 1 and then I=Base64(5) give 0, 1, 5, and the next implicit
                // id is 6.
                nextIdx++;

                var idxText = typeMapReader.GetAttribute("I");
                if (!StringUtils.IsEmpty(idxText))
                    nextIdx = Base64.IntFromBase64(idxText);

                var type = DeserializeType(typeMapReader.Value);
                mTypeToTypeIdMap.Add(type, nextIdx);
                mTypeIdToTypeMap.Add(nextIdx, type);

                // Ids must not go backwards, and the counter ends one past the largest id read, so
                // fresh ids never collide with loaded ones.
                DebugExtensions.MustBeTrue(nextIdx >= mNextTypeIdx);
                mNextTypeIdx = nextIdx + 1;
            }
        }

        // load types
        var typeSet = reader.Element("T");
        nextIdx = -1; // Not zero and not ++ since we must start with zero for serialization
        foreach (var typeReader in typeSet.Elements())
        {
            nextIdx++;

            var idxText = typeReader.GetAttribute("I");
            if (!StringUtils.IsEmpty(idxText))
                nextIdx = Base64.IntFromBase64(idxText);

            // Each T value is collection index text that ToCollectionIndex parses back from the
            // ToString form Save writes.
            var type = typeReader.Value.ToCollectionIndex();
            mTypeKindToTypeIdMap.Add(type, nextIdx);
            mTypeIdIdxToTypeKindMap.Add(nextIdx, type);

            DebugExtensions.MustBeTrue(nextIdx >= mNextTypeKindIdx);
            mNextTypeKindIdx = nextIdx + 1;
        }

        // load children
        var childSet = reader.Element("CP");
        long nextLongIdx = -1;
        foreach (var childReader in childSet.Elements())
        {
            nextLongIdx++;

            var idxText = childReader.GetAttribute("I");
            if (!StringUtils.IsEmpty(idxText))
                nextLongIdx = Base64.LongFromBase64(idxText);

            var keyPartString = childReader.Value;
            // CP values are parsed with the T table, which is why T is read first. The original
            // string is kept so Save can write it back unchanged.
            var keyPart = CompoundKeyPart.Parse(keyPartString, DeserializeLocalKeyValueFromString);

            mReferedKeyPartToKeyPartMap.Add(keyPart, nextLongIdx);
            mKeyPartIdxToKeyPartMap.Add(nextLongIdx, Pair.Create(keyPart, keyPartString));

            DebugExtensions.MustBeTrue(nextLongIdx >= mNextKeyPartIdx);
            mNextKeyPartIdx = nextLongIdx + 1;
        }

        // load referrers
        var refSet = reader.Element("REF");
        nextLongIdx = -1;
        foreach (var refReader in refSet.Elements())
        {
            nextLongIdx++;

            var idxText = refReader.GetAttribute("I");
            if (!StringUtils.IsEmpty(idxText))
                nextLongIdx = Base64.LongFromBase64(idxText);

            var referrerKeyPartString = refReader.Value;

            // The REF value is "count:key string". This constructor strips the count into the
            // entry's reference count and parses the rest, so a loaded child entry keeps the count
            // it had when saved.
            var referrerKey = new ChildEntry(this, referrerKeyPartString, nextLongIdx);
            mChildIdToChildMap.Add(nextLongIdx, referrerKey);
            mReferrerKeyPartToChildEntryMap.Add(referrerKey.KeyPart, referrerKey);

            DebugExtensions.MustBeTrue(nextLongIdx >= mNextChildEntryIdx);
            mNextChildEntryIdx = nextLongIdx + 1;
        }

        // load referer sets - point last, because it refers to the others
        foreach (var refSetItReader in reader.Elements("REFS"))
        {
            // The K attribute is either a base64 CP id or a '$'-prefixed inline part, and
            // DeserializeCompoundKeyPart handles both.
            var refSetItKey = refSetItReader.GetAttribute("K");
            var refKey = DeserializeCompoundKeyPart(refSetItKey);
            var refSetItValue = refSetItReader.Value;

            // Elements of the form '?id' resolve to entries read from REF. Full strings create or
            // reuse entries through GetChildEntry.
            var hashBag = DeserializeRefSet(refSetItValue);

            mReferedKeyPartToReferersSetMap.Add(refKey, hashBag);
        }
    }


    private bool IsTestValueRefererType(CollectionIndex s)
    {
        // Referers whose child part belongs to the TestValue collection are left out of saved
        // referer sets.
        return s == CollectionIndex.TestValue;
    }


    // saving

    public void Save(Oml.Writer writer)
    {
        // Building every referer string here interns all types, collection indexes and key parts
        // before any id table is written. An id created after its section was written would be
        // missing from the file.
        foreach (var referrerKey in mReferrerKeyPartToChildEntryMap.Values)
        {
            // This will serialize the child CompoundKeyPart.
            // We need to do it recursively since the structure is an expansible tree,
            // but we need to compare the parts after they are serialized.
            // This reflects the tree we expect to see in the referrer set serialization below.
            referrerKey.SerializeToStringStuff();
        }


        // prepare to serialize referrer sets at the end so that everything else is already serialized
        var serializedReferrerSets =
            new List<Pair<string, string>>(mReferedKeyPartToReferersSetMap.Count);
        // Empty bags and system structure targets are skipped, and a set whose referers are all
        // TestValue children gives an empty string and is dropped too. Serializing the target key
        // here can still intern collection indexes, which is why this runs before T is written.
        foreach (var entry in mReferedKeyPartToReferersSetMap.Where(
            p => p.Value.Count != 0 && !FixedKeys.SystemStructureObjectKeys.Contains(p.Key.ObjectKey)))
        {
            var referrerKeys = SerializeRefSet(entry.Value);
            if (!StringUtils.IsEmpty(referrerKeys))
                serializedReferrerSets.Add(Pair.Create(SerializeCompoundKeyPart(entry.Key), referrerKeys));
        }


        long nextIdx;
        if (!mIgnoreRefererType)
        {
            // save types
            nextIdx = -1;
            writer.StartElement("TM");
            foreach (var entry in mTypeIdToTypeMap)
            {
                writer.StartElement("M");
                // 'I' is written only when an id is not one past the previous id, which matches
                // Load's implicit numbering. For example, ids 0, 1, 4 write 'I' only on the third.
                if (entry.Key != nextIdx + 1)
                    writer.AddAttribute("I", Base64.ToBase64(entry.Key));
                nextIdx = entry.Key;

                var assemblyQualifiedName = SerializeType(entry.Value);
                writer.AddValue(assemblyQualifiedName);

                writer.EndElement();
            }
            writer.EndElement();
        }

        // save types
        nextIdx = -1;
        writer.StartElement("T");
        foreach (var entry in mTypeIdIdxToTypeKindMap)
        {
            writer.StartElement("X");
            if (entry.Key != nextIdx + 1)
                writer.AddAttribute("I", Base64.ToBase64(entry.Key));
            nextIdx = entry.Key;

            writer.AddValue(entry.Value.ToString());

            writer.EndElement();
        }
        writer.EndElement();

        // save children
        long nextLongIdx = -1;
        writer.StartElement("CP");
        // Key parts of system structure keys are not written, and the gaps they leave in the id
        // sequence are covered by 'I' attributes.
        foreach (var entry in mKeyPartIdxToKeyPartMap.Where(p => !FixedKeys.SystemStructureObjectKeys.Contains(p.Value.First.ObjectKey)))
        {
            writer.StartElement("P");
            if (entry.Key != nextLongIdx + 1)
                writer.AddAttribute("I", Base64.ToBase64(entry.Key));
            nextLongIdx = entry.Key;

            writer.AddValue(entry.Value.Second);

            writer.EndElement();
        }
        writer.EndElement();

        // save referrers
        nextLongIdx = -1;
        writer.StartElement("REF");
        // Entries reach this map only through IncrementRefCount or Load, so each one has a child
        // id. Each is written with its count so Load can restore it.
        foreach (var referrerKey in mChildIdToChildMap.Values)
        {
            writer.StartElement("R");
            if (referrerKey.Key != nextLongIdx + 1)
                writer.AddAttribute("I", Base64.ToBase64(referrerKey.Key));
            nextLongIdx = referrerKey.Key;

            writer.AddValue(
                Base64.ToBase64(referrerKey.RefCount) + ":" +
                referrerKey.KeyPartSerializedString);

            writer.EndElement();
        }
        writer.EndElement();

        // save referer sets
        foreach (var entry in serializedReferrerSets)
        {
            writer.StartElement("REFS");

            writer.AddAttribute("K", entry.First);

            writer.AddValue(entry.Second);

            writer.EndElement();
        }
    }


    ///////////////////////////////////////////////////////////////////////////
    // SerializedRefererString representation:
    // children are serialized as '?' + idx (base64)
    // other referrers are serialized as RefererString
    // repeated referrers are prefixed with the number of repeats (base64) + ':'
    // Elements are separated by spaces.


    private string SerializeRefSet(HashBag<ChildEntry> keys)
    {
        // Assert: keys are not empty
        DebugExtensions.MustBeFalse(keys.IsEmpty);

        var sb = new StringBuilder();
        var isFirst = true;
        // ItemMultiplicities yields each distinct referer once, with its count in this bag, so
        // repeats are written as one count-prefixed element.
        foreach (var entry in keys.ItemMultiplicities())
        {
            var childKey = entry.Key.KeyPart as ChildCompoundKey;
            if (childKey != null)
            {
                if (IsTestValueRefererType(childKey.ChildPart.CollectionIndex.ToCollectionIndex()))
                    continue;
            }

            if (isFirst)
                isFirst = false;
            else
                sb.Append(' ');

            SerializeRefererString(sb, entry);
        }
        return sb.ToString();
    }


    private void SerializeRefererString(StringBuilder sb, C5.KeyValuePair<ChildEntry, int> entry)
    {
        // repeated referrers are prefixed with their count
        if (entry.Value != 1)
        {
            // For example, a referer held three times writes Base64(3) and ':' before its
            // reference.
            sb.Append(Base64.ToBase64(entry.Value));
            sb.Append(':');
        }
        var childEntry = entry.Key;
        // An entry counted twice or more across all bags has a child id and is written as '?' plus
        // that id, pointing into REF. An entry with a count of one occurs only here and is written
        // in full.
        if (childEntry.IsChild)
        {
            sb.Append('?');
            sb.Append(Base64.ToBase64(childEntry.Key));
        }
        else
            sb.Append(childEntry.KeyPartSerializedString);
    }


    private HashBag<ChildEntry> DeserializeRefSet(string keys)
    {
        var hashBag = new HashBag<ChildEntry>();
        // The string must be non-empty, since its first element is read by its first character;
        // Save writes only non-empty sets.
        foreach (var refererString in keys.Split(' '))
        {
            var string1 = refererString;
            var count = GetRefererCount(ref string1);

            var childEntry = GetChildEntryFromRefererString(string1);

            // With repeats ignored, each element is added once, whatever its count prefix.
            if (mIgnoreRepeats)
                hashBag.Add(childEntry);
            else
                for (var x = 0; x < count; x++)
                    hashBag.Add(childEntry);
        }
        return hashBag;
    }


    private int GetRefererCount(ref string s)
    {
        // extract count
        var colonIdx = s.IndexOf(':');
        int result;
        // With no ':' the count is one and s is left as it is. Otherwise the prefix is decoded and
        // s becomes the text after the first colon. For example, Base64(2) + ":?" + id gives '?' +
        // id with count 2.
        if (colonIdx == -1)
            result = 1;
        else
        {
            result = Base64.IntFromBase64(s.Substring(0, colonIdx));
            s = s.Substring(colonIdx + 1);
        }
        return result;
    }


    private ChildEntry GetChildEntryFromRefererString(string refererString)
    {
        switch (refererString[0])
        {
            case '?':
            {
                // child with id
                var id = Base64.LongFromBase64(refererString.Substring(1));
                // A '?' id must already have been loaded from REF; an unknown id throws
                // KeyNotFoundException.
                var entry = mChildIdToChildMap[id];
                return entry;
            }
            default:
            {
                // non-child
                Type type;
                CompoundKey refererKeyPart;
                // A full referer string is "typeId-key" or just the key. GetChildEntry reuses the
                // entry for that key and raises its count, or creates an entry that keeps this
                // string so it need not be rebuilt.
                ChildEntry.ParseChildCompoundKey(refererString, DeserializeTypeFromString, DeserializeFromString, out type, out refererKeyPart);
                return GetChildEntry(type, refererKeyPart, refererString);
            }
        }
    }


    private string SerializeCompoundKeyPart(CompoundKeyPart keyPart)
    {
        long idx;
        // A target already in the key-part table is written as its id. Otherwise it is written
        // inline after '$'. A local key also gets its parent object key and '*' first, so
        // DeserializeCompoundKeyPart can restore ObjectKey.Parent.
        if (mReferedKeyPartToKeyPartMap.TryGetValue(keyPart, out idx))
            return Base64.ToBase64(idx);
        var sb = new StringBuilder();

        sb.Append('$');
        if (keyPart.ObjectKey.IsLocal)
        {
            sb.Append(keyPart.ObjectKey.Parent);
            sb.Append('*');
        }

        keyPart.SerializeToString(sb, SerializeToString);
        return sb.ToString();
    }


    private CompoundKeyPart DeserializeCompoundKeyPart(string serializedKey)
    {
        var isChild = serializedKey[0] == '$';
        if (isChild)
        {
            serializedKey = serializedKey.Substring(1);
            // Only the first '*' splits the text. For example, '$P*X' parses X and sets its
            // ObjectKey.Parent from P. Text without '$' is a CP id.
            var starIdx = serializedKey.IndexOf('*');
            if (starIdx != -1)
            {
                // child key part, non-child parent
                var result = CompoundKeyPart.Parse(serializedKey.Substring(starIdx + 1), DeserializeLocalKeyValueFromString);
                result.ObjectKey.Parent = ObjectKey.Parse(serializedKey.Substring(0, starIdx));
                return result;
            }
            return CompoundKeyPart.Parse(serializedKey, DeserializeLocalKeyValueFromString);
        }

        // non child
        return mKeyPartIdxToKeyPartMap[Base64.LongFromBase64(serializedKey)].First;
    }


    // --

    private sealed class ChildEntry
    {
        ///////////////////////////////////////////////////////////////////////////
        // Constructors

        public ChildEntry(ReferersManager manager, Type type, CompoundKey keyPart, string keyPartStr)
        {
            // Runtime constructor: a null string is built on first use by SerializeToStringStuff.
            // The count starts at one with no child id.
            mManager = manager;
            Type = type;
            KeyPart = keyPart;
            mKeyPartSerializedString = keyPartStr;
        }


        public ChildEntry(ReferersManager manager, string keyPartStr, long idx)
        {
            mManager = manager;
            mKeyPartSerializedString = keyPartStr;
            mKey = idx;
            // GetRefererCount strips the "count:" prefix from the field by reference. The stored
            // string is therefore the bare key text, the prefix becomes the reference count, and
            // idx is kept as the child id.
            mRefCount = manager.GetRefererCount(ref mKeyPartSerializedString);
            ParseChildCompoundKey(mKeyPartSerializedString, manager.DeserializeTypeFromString,
                manager.DeserializeFromString, out Type, out KeyPart);
        }


        public static void ParseChildCompoundKey(string s, Func<string, Type> typeProc, Func<string, CompoundKeyPart> keyPartProc, out Type type, out CompoundKey idx)
        {
            // Text before the first '-' is the type id; for example, "t-k" gives type text "t" and
            // key text "k". With no dash, firstDashIdx is -1, so Substring(0) passes the whole
            // string on and the type is null.
            var firstDashIdx = s.IndexOf('-');
            if (firstDashIdx != -1)
                type = typeProc(s.Substring(0, firstDashIdx));
            else
                type = null;
            idx = CompoundKey.Parse(s.Substring(firstDashIdx + 1), keyPartProc);
        }


        ///////////////////////////////////////////////////////////////////////////
        // Public properties


        public string KeyPartSerializedString
        {
            get
            {
                // Reading the string builds it if needed, which can intern new ids. That is why
                // Save reads it for every entry before writing the id tables.
                SerializeToStringStuff();
                return mKeyPartSerializedString;
            }
        }


        public long Key
        {
            get { return mKey; }
        }


        public int RefCount
        {
            get { return mRefCount; }
        }


        public void IncrementRefCount()
        {
            mRefCount++;
            // The id is assigned only on the step to two, so an entry used once stays inline.
            // Going from one to two takes the manager's next id, and going from two to three keeps
            // it.
            if (mRefCount == 2)
                mKey = mManager.MapSerializedKeyPartString(this);
        }


        public void DecrementRefCount()
        {
            mRefCount--;
            // Dropping back to one releases the id, so the entry is written in full again.
            // Dropping to zero has no id left to release.
            if (mRefCount == 1)
            {
                mManager.UnmapSerializedKeyPartString(this);
                mKey = NoKey;
            }
        }


        public bool IsReferenced => mRefCount > 0;


        /// <summary>
        /// At runtime, a count above one coincides with holding a child id, which is what
        /// SerializeRefererString relies on.
        /// </summary>
        public bool IsChild => mRefCount > 1;


        ///////////////////////////////////////////////////////////////////////////
        // Object overridables


        public override int GetHashCode()
        {
            // Equality and hash go by KeyPart alone, so bags match entries for the same referer
            // key whatever their type or count.
            return KeyPart.GetHashCode();
        }


        public override bool Equals(object obj)
        {
            var other = obj as ChildEntry;
            if (other != null)
                return KeyPart == other.KeyPart;
            return false;
        }


        public void SerializeToStringStuff()
        {
            // Built once and cached. The type id and its '-' come first, then the key, matching
            // what ParseChildCompoundKey reads back.
            if (mKeyPartSerializedString == null)
            {
                var sb = new StringBuilder();
                mManager.SerializeToString(sb, Type);
                KeyPart.SerializeToString(sb, mManager.SerializeToString);
                mKeyPartSerializedString = sb.ToString();
            }
        }



        public override string ToString()
        {
            return RefCount + ": " + KeyPart;
        }



        // --


        private const long NoKey = -1;

        private readonly ReferersManager mManager;
        public readonly Type Type;
        public readonly CompoundKey KeyPart;

        private string mKeyPartSerializedString;
        private int mRefCount = 1;
        /// <summary>
        /// NoKey (-1) marks an entry with no child id.
        /// </summary>
        private long mKey = NoKey;
    }


    ///////////////////////////////////////////////////////////////////////////
    // Private members


    private readonly Dictionary<CompoundKeyPart, HashBag<ChildEntry>> mReferedKeyPartToReferersSetMap =
        new Dictionary<CompoundKeyPart, HashBag<ChildEntry>>();

    /// <summary>
    /// The map above goes from each target key part to its multiset of referers. This one holds the
    /// single ChildEntry per referer key that every bag shares, and RemoveReferer and GetChildEntry
    /// look entries up here.
    /// </summary>
    private readonly Dictionary<CompoundKey, ChildEntry> mReferrerKeyPartToChildEntryMap =
        new Dictionary<CompoundKey, ChildEntry>();


    // ---


    private readonly Dictionary<CompoundKeyPart, long> mReferedKeyPartToKeyPartMap =
        new Dictionary<CompoundKeyPart, long>();
    /// <summary>
    /// Sorted so Save writes CP ids in ascending order, which keeps Load's implicit numbering
    /// valid. Each value pairs the part with its serialized string.
    /// </summary>
    private readonly SortedDictionary<long, Pair<CompoundKeyPart, string>> mKeyPartIdxToKeyPartMap =
        new SortedDictionary<long, Pair<CompoundKeyPart, string>>();
    /// <summary>
    /// Each counter holds the next id to assign. Load sets it one past the largest id read, and
    /// Clear sets it back to zero.
    /// </summary>
    private long mNextKeyPartIdx;

    // special ids for "children" entries to allow backward references from referers.

    private readonly SortedDictionary<long, ChildEntry> mChildIdToChildMap =
        new SortedDictionary<long, ChildEntry>();
    private long mNextChildEntryIdx;

    // ---

    private readonly Dictionary<CollectionIndex, int> mTypeKindToTypeIdMap =
        new Dictionary<CollectionIndex, int>();
    /// <summary>
    /// Collection indexes and their int ids are kept in both directions, for writing and for
    /// reading.
    /// </summary>
    private readonly Dictionary<int, CollectionIndex> mTypeIdIdxToTypeKindMap =
        new Dictionary<int, CollectionIndex>();
    private int mNextTypeKindIdx;

    /// <summary>
    /// CLR types and their ids for the type prefix of referer strings. These stay empty when
    /// referer types are ignored.
    /// </summary>
    private readonly Dictionary<Type, int> mTypeToTypeIdMap =
        new Dictionary<Type, int>();
    private readonly Dictionary<int, Type> mTypeIdToTypeMap =
        new Dictionary<int, Type>();
    private int mNextTypeIdx;


    private readonly bool mIgnoreRepeats;
    private readonly bool mIgnoreRefererType;

    ///////////////////////////////////////////////////////////////////////////
    // Utilities

    private const char StarChar = '$';

    private const char FromChild = '*';
    private const char ToChild = '?';
    private const char RepColon = ':';
    private const char RecSep = ' ';

    private const char FromReferer = '-';
}
}
