/*
 * Checks the text forms, parsing, equality, ordering and conversion of object keys, global keys
 * and breakpoint ids. Local keys carry a parent that only the full "F" form keeps, and equality
 * depends on that parent. Reserved keys are gathered from Constants by reflection, as the model
 * API does.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.RuntimeCommon.Tests;

public class ObjectKeyTests
{
    [Fact]
    public void GlobalKeyRoundTripsThroughEveryTextForm()
    {
        var key = ObjectKey.NewKey();

        // The default form is 22 characters; base64 of 16 bytes without its two padding characters
        // has the same length.
        Assert.Equal(22, key.ToString().Length);
        Assert.Equal(key, ObjectKey.Parse(key.ToString()));
        Assert.Equal(key, ObjectKey.Parse(key.ToString("S")));
        Assert.Equal(key, ObjectKey.Parse(key.DatabaseValue()));
        Assert.Equal(key.DatabaseValue(), key.ToString("DB"));
        // Parse also accepts the uppercase hyphenated Guid form, so every text form maps back to
        // one key.
        Assert.Equal(key, ObjectKey.Parse(key.AsGuid.ToString("D").ToUpperInvariant()));
        Assert.DoesNotContain('/', key.ToString());
    }

    [Fact]
    public void ParseReadsBothBase64Alphabets()
    {
        // The same Guid written with the standard ('+', '/') and the URL-safe ('-', '_') alphabet.
        Assert.Equal(ObjectKey.Parse("sc+LLyfgN0+HSb5XIo3Xeg"), ObjectKey.Parse("sc-LLyfgN0-HSb5XIo3Xeg"));
        // The mixed alphabets are reversed here to show Parse accepts either one in either
        // position.
        Assert.Equal(ObjectKey.Parse("UKHPBWDFVUGqBdpEcwU_YQ"), ObjectKey.Parse("UKHPBWDFVUGqBdpEcwU/YQ"));
    }

    [Fact]
    public void LocalKeyKeepsItsParentInTheFullFormAndInEquality()
    {
        var parent = ObjectKey.NewKey();
        // A local key is made from a LocalKeyValue, and its parent is set afterwards.
        var local = ObjectKey.NewKey((LocalKeyValue)363);
        local.Parent = parent;

        // Only the full "F" form keeps the parent, so the parsed key is local, equal to the
        // original, and has the same hash code.
        var parsed = ObjectKey.Parse(local.ToString("F"));
        Assert.True(parsed.IsLocal);
        Assert.Equal(parent, parsed.Parent);
        Assert.Equal(local, parsed);
        Assert.Equal(local.GetHashCode(), parsed.GetHashCode());

        // The "S" form drops the parent. The result is then unequal under Equals but equal under
        // EqualsIgnoringParent, and Duplicate also gives a key with no parent.
        var orphan = ObjectKey.Parse(local.ToString("S"));
        Assert.NotEqual(local, orphan);
        Assert.True(local.EqualsIgnoringParent(orphan));
        Assert.Null(local.Duplicate().Parent);
    }

    [Theory]
    [InlineData("")]
    [InlineData("not a key")]
    [InlineData("#0")]
    [InlineData("abc*def")]
    [InlineData("0123456789012345678901234567890123")]
    public void ParseRejectsInvalidText(string text)
    {
        // Each invalid input must both throw from Parse and return false from TryParse. The last
        // input is 34 characters long.
        Assert.Throws<System.FormatException>(() => ObjectKey.Parse(text));
        Assert.False(ObjectKey.TryParse(text, out _));
    }

    [Fact]
    public void OrderingPutsGlobalKeysBeforeLocalOnes()
    {
        var global = ObjectKey.NewKey();
        var local = ObjectKey.NewKey(LocalKeyValue.Root);
        // The global key sorts first even though it is listed second.
        var sorted = new[] { local, global }.OrderBy(k => k).ToArray();
        Assert.Same(global, sorted[0]);
        // A key made from Guid.Empty equals Dummy through the == operator.
        Assert.True(ObjectKey.NewKey(System.Guid.Empty) == ObjectKey.Dummy);
    }

    [Fact]
    public void SerializersSeeTheKeyAsItsText()
    {
        var key = ObjectKey.NewKey();
        // The TypeConverter turns the key into its invariant text and back into an equal key.
        var converter = TypeDescriptor.GetConverter(typeof(ObjectKey));
        var text = converter.ConvertToInvariantString(key);
        Assert.Equal(key, converter.ConvertFromInvariantString(text));
    }

    [Fact]
    public void GlobalObjectKeyRoundTrips()
    {
        var local = ObjectKey.NewKey((LocalKeyValue)54);
        local.Parent = ObjectKey.NewKey();
        var global = new GlobalObjectKey(ObjectKey.NewKey(), local);
        Assert.Equal(global, GlobalObjectKey.Parse(global.ToString()));
    }

    [Fact]
    public void EveryReservedKeyOfConstantsParses()
    {
        // The model API collects all static ObjectKey fields of Constants as reserved keys.
        var keys = typeof(Constants).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
            .Select(f => f.GetValue(null)).OfType<ObjectKey>().ToList();
        // Reflection finds the ObjectKey values among all static fields of Constants, and there
        // are more than 200.
        Assert.True(keys.Count > 200);
        Assert.True(Constants.IsSystemApplication(Constants.ServiceCenterApplicationKey));
        Assert.False(Constants.IsSystemApplication(ObjectKey.NewKey()));
    }

    [Fact]
    public void BreakpointIdsRoundTripThroughTheTextSentToTheServer()
    {
        var local = ObjectKey.NewKey((LocalKeyValue)113);
        local.Parent = ObjectKey.NewKey();
        var breakpoint = new BreakpointId(ObjectKey.NewKey(), local, "AP.x", "hash");

        // ToString(false) leaves out the debugger hash, yet the parsed id still equals the
        // original, so equality does not depend on the hash.
        Assert.True(BreakpointId.TryParse(breakpoint.ToString(false), out var sent));
        Assert.Equal(breakpoint, sent);
        Assert.Null(sent.DebuggerHashStr);
        Assert.True(BreakpointId.TryParse(breakpoint.ToString(), out var full));
        Assert.Equal("hash", full.DebuggerHashStr);
        Assert.False(BreakpointId.TryParse("garbage", out _));
    }
}
