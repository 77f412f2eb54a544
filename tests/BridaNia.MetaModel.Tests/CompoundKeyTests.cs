/*
 * Checks compound keys, which serialize as paths. "/" is the root, "." the current key, "^" a
 * parent step, "%" a system key, and "Collection.key" a child segment. The tests cover parsing to
 * shared singletons, value equality of parsed keys, rejection of malformed paths, matching that
 * ignores "Original" collections, and JSON round trips.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using Newtonsoft.Json;

namespace BridaNia.MetaModel.Tests;

public class CompoundKeyTests
{
    /// <summary>
    /// A fixed object key, so the serialized texts built from it are known.
    /// </summary>
    private static readonly ObjectKey EntityKey = ObjectKey.Parse("36a767f4-bc86-46dd-973e-59775831498f");

    // /<entity>/<attribute>: a child of a child of the root.
    private static ChildCompoundKey AttributeKey(LocalKeyValue collection) =>
        new ChildCompoundKey(new ChildCompoundKey(RootCompoundKey.Instance, collection, EntityKey), LocalKeyValue.EntityAttribute, ObjectKey.NewKey(LocalKeyValue.EntityAttribute));

    [Fact]
    public void ChildKeyRoundTripsThroughItsSerializedForm()
    {
        var key = AttributeKey(LocalKeyValue.EntityIndex);
        var text = key.SerializeToString();

        // A local key equal to its collection index is written as the index alone.
        Assert.StartsWith("/EntityIndex.", text);
        Assert.EndsWith("/EntityAttribute", text);
        var parsed = CompoundKey.Parse(text);
        Assert.IsType<ChildCompoundKey>(parsed);
        // The parsed key is a new instance; == compares keys by value.
        Assert.True(parsed == key);
        Assert.Equal(text, parsed.ToString());
    }

    [Fact]
    public void SpecialFormsParseToTheirKeys()
    {
        // An empty string parses to null rather than throwing.
        Assert.Null(CompoundKey.Parse(""));
        Assert.Same(RootCompoundKey.Instance, CompoundKey.Parse("/"));
        Assert.Same(CurrentCompoundKey.Instance, CompoundKey.Parse("."));
        // One and two parent steps parse to shared instances; three steps give a key that
        // serializes back to the same text.
        Assert.Same(ParentCompoundKey.FinalParentCompoundKey, CompoundKey.Parse("^"));
        Assert.Same(ParentCompoundKey.ParentParentCompoundKey, CompoundKey.Parse("^/^"));
        Assert.Equal("^/^/^", CompoundKey.Parse("^/^/^").SerializeToString());

        // "%" followed by an object key gives a system key, equal by value to one built directly.
        var system = Assert.IsType<SystemCompoundKey>(CompoundKey.Parse("%" + EntityKey));
        Assert.True(system == new SystemCompoundKey(EntityKey));
        Assert.True(CompoundKey.IsSystemKeyInSerializedForm(system.SerializeToString()));
    }

    [Fact]
    public void MalformedKeysAreRejected()
    {
        // "." only stands alone, "^" only follows other parent markers, and system keys are global.
        Assert.ThrowsAny<Exception>(() => CompoundKey.Parse("./EntityIndex." + EntityKey));
        Assert.ThrowsAny<Exception>(() => CompoundKey.Parse("/^"));
        Assert.ThrowsAny<Exception>(() => new SystemCompoundKey(ObjectKey.NewKey(LocalKeyValue.EntityIndex)));
    }

    [Fact]
    public void OriginalCollectionsMatchOnlyWhenAskedTo()
    {
        var plain = CompoundKey.Parse("/EntityAttribute." + EntityKey);
        var original = CompoundKey.Parse("/EntityAttributeOriginal." + EntityKey);

        // The Original collection makes the keys differ under ==, and only the looser comparison
        // treats them as equal.
        Assert.False(plain == original);
        Assert.True(plain.EqualsIgnoringOriginalCollections(original));
        // The looser comparison still tells apart two different base collections.
        Assert.False(plain.EqualsIgnoringOriginalCollections(CompoundKey.Parse("/EntityIndex." + EntityKey)));
    }

    [Fact]
    public void KeysRoundTripThroughJson()
    {
        // TypeNameHandling.Auto writes each element's concrete type, which the array's declared
        // CompoundKey type alone cannot supply when reading back.
        var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        CompoundKey[] keys = { AttributeKey(LocalKeyValue.EntityIndex), new SystemCompoundKey(EntityKey), ParentCompoundKey.ParentParentCompoundKey, RootCompoundKey.Instance, CurrentCompoundKey.Instance };

        var json = JsonConvert.SerializeObject(keys, settings);
        var back = JsonConvert.DeserializeObject<CompoundKey[]>(json, settings);

        Assert.Equal(keys.Length, back.Length);
        for (int i = 0; i < keys.Length; i++)
        {
            // The message names both keys when the pair does not match.
            Assert.True(keys[i] == back[i], keys[i] + " came back as " + back[i]);
        }
        // Keys read back hash as the keys they equal, so hashed lookups find them.
        var originals = new HashSet<CompoundKey>(keys);
        Assert.All(back, key => Assert.Contains(key, originals));
    }
}
