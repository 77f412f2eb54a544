/*
 * Gets the key service the way the model API does and checks how it parses, creates and compares
 * object keys. The static field runs LoadKeyServices once, before the first test, so every test
 * shares one service instance. That setup loads the implementation assembly first, then
 * initialises the provider, and only then asks for the service.
 */
using System;
using System.Reflection;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Keys.Tests;

/// <summary>
/// The key service as the model API finds it: the assembly loaded by name, its services registered
/// through ServicesProvider.
/// </summary>
public class KeyServicesTests {
    /// <summary>
    /// Static readonly, so it is initialised once when the class is first used and is never
    /// replaced.
    /// </summary>
    private static readonly IKeyServices Keys = LoadKeyServices();

    private static IKeyServices LoadKeyServices() {
        Assembly.Load("BridaNia.Model.Implementation.Keys");
        // Runs after Assembly.Load so the provider starts with the key assembly already in the
        // process; the GetService call must come after this.
        ServicesProvider.Instance.StandaloneInitialize(null);
        return ServicesProvider.Instance.GetService<IKeyServices>();
    }

    [Fact]
    public void ParsedKeyRoundTripsAndComparesByValue() {
        var text = ObjectKey.NewKey().ToString();

        var key = Keys.ParseKey(text);

        Assert.Equal(text, key.ToString());
        // Two separate parses of the same text must be equal and give the same hash code, so keys
        // compare by value and not by reference.
        Assert.Equal(key, Keys.ParseKey(text));
        Assert.Equal(key.GetHashCode(), Keys.ParseKey(text).GetHashCode());
        Assert.NotEqual(key, Keys.NewKey());
        Assert.Throws<FormatException>(() => Keys.ParseKey("not a key"));
    }

    [Fact]
    public void KeysBasedOnTheSameInfoAreEqual() {
        var key = Keys.NewKeyBasedOn("module", 42);

        Assert.Equal(key, Keys.NewKeyBasedOn("module", 42));
        Assert.NotEqual(key, Keys.NewKeyBasedOn("module", 43));
        // Deriving from equal base keys with the same text gives equal keys, while a derived key
        // differs from its base.
        Assert.Equal(key.CreateNewKeyBasedOnThis("x"), Keys.NewKeyBasedOn("module", 42).CreateNewKeyBasedOnThis("x"));
        Assert.NotEqual(key, key.CreateNewKeyBasedOnThis("x"));
    }

    [Fact]
    public void ReservedKeysAreRefused() {
        // The reserved constant is turned into text and parsed back, so the check sees a separate
        // instance with the same value.
        var reserved = Keys.ParseKey(Constants.ProtectedNonRefereneableSystemEspaceKey3.ToString());

        Assert.Throws<ArgumentException>(() => Keys.CheckIsNotReservedKey(reserved));
        Keys.CheckIsNotReservedKey(Keys.NewKey());
        // A null key is accepted without an exception.
        Keys.CheckIsNotReservedKey(null);
    }

    [Fact]
    public void GlobalKeyParsesOwnerAndObjectKey() {
        var text = new GlobalObjectKey(ObjectKey.NewKey(), ObjectKey.NewKey()).ToString();

        var key = Keys.ParseGlobalKey(text);

        Assert.Equal(text, key.ToString());
        Assert.Equal(key, Keys.ParseGlobalKey(text));
        Assert.Throws<FormatException>(() => Keys.ParseGlobalKey("no separator"));
    }
}
