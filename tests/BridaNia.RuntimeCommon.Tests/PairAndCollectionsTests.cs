/*
 * Checks Pair and Triplet as dictionary and set keys, along with the sequence, string and
 * assertion extension helpers from RuntimeCommon.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.RuntimeCommon.Tests;

public class PairAndCollectionsTests
{
    [Fact]
    public void PairsAndTripletsWorkAsDictionaryKeys()
    {
        var byPair = new Dictionary<Pair<string, int>, string> { [Pair.Create("a", 1)] = "x" };
        Assert.Equal("x", byPair[Pair.Create("a", 1)]);
        Assert.False(byPair.ContainsKey(Pair.Create("a", 2)));
        // A pair with a null component can be looked up without failing and does not match ("a",
        // 1).
        Assert.False(byPair.ContainsKey(Pair.Create<string, int>(null, 1)));

        var byTriplet = new HashSet<Triplet<System.Guid, string, string>> { Triplet.Create(System.Guid.Empty, "k", "p") };
        Assert.Contains(Triplet.Create(System.Guid.Empty, "k", "p"), byTriplet);
        // Component order matters: ("k", "p") and ("p", "k") are different triplets.
        Assert.DoesNotContain(Triplet.Create(System.Guid.Empty, "p", "k"), byTriplet);
        Assert.True(Pair.Create(1, "b") == Pair.Create(1, "b"));
    }

    [Fact]
    public void SequenceHelpers()
    {
        Assert.Equal("1, 2, 3", new[] { 1, 2, 3 }.StrCat(", "));
        Assert.Equal("ab", new[] { 'a', 'b' }.StrCat());
        Assert.Equal(new[] { "1a", "2b" }, new[] { 1, 2, 3 }.ZipWith(new[] { "a", "b" }).Select(p => p.First + p.Second));
        // Only 7 matches the predicate, so 7 is returned, and 7 - 5 = 2.
        Assert.Equal(2, new[] { 5, 7 }.FirstIfSingleOrDefault(x => x > 5) - 5);
        // Two elements with no predicate are not a single element, so the default value 0 is
        // returned.
        Assert.Equal(0, new[] { 5, 7 }.FirstIfSingleOrDefault());
        Assert.True(new List<int>().IsEmpty() && "".IsEmpty() && ((string)null).IsNullOrEmpty());
        // CountEquals works on a lazy Where sequence too: three items do not equal two.
        Assert.True(new[] { 1, 2 }.CountEquals(2) && !new[] { 1, 2, 3 }.Where(x => x > 0).CountEquals(2));

        var list = new List<string> { "a", "b", "c" };
        // Trace: [a, b, c] becomes [b, c, a] after "a" moves after "c". Then "c" moves before the
        // item whose first character is 'b', giving [c, b, a].
        list.MoveAfter("a", "c");
        list.MoveBefore(x => x[0], 'c', 'b');
        Assert.Equal(new[] { "c", "b", "a" }, list);
    }

    [Fact]
    public void StringHelpers()
    {
        Assert.Equal("Order Line ID", "OrderLineID".ToLabel());
        Assert.Equal("Server Action", StringUtils.ToLabel("ServerAction"));
        Assert.Equal("urlPath", "URLPath".DecapitalizeFirstWord());
        Assert.Equal("MyNewScreen", "my new screen".ToPascalCase());
        // Spaces and '-' are dropped, and a name that starts with a digit gets a leading '_'.
        Assert.Equal("_1abc", "1 a-b c".FixName());
        // TrimWithEllipsis(2) keeps the first two characters and appends "...".
        Assert.Equal("ab...", "abcdef".TrimWithEllipsis(2));
        // RightCut(4) removes the last four characters, here ".oml".
        Assert.Equal("file", "file.oml".RightCut(4));
        Assert.Equal("\"a\\\"b\\n\"", "a\"b\n".ToSourceCode());
        Assert.Equal(new[] { "a", "b" }, StringUtils.SafeSplit(" a  b ", ' '));
        Assert.Empty(StringUtils.SafeSplit(null, ','));
        Assert.True("UserPassword".ContainsSegment("Password") && "UserId".EndsWithSegment("Id") && "AllowEdit".StartsWithSegment("Allow"));
        // Segments follow capitalised word boundaries: "Identifier" has no "Id" segment, and
        // "Allowance" does not start with the segment "Allow".
        Assert.False("Identifier".ContainsSegment("Id") || "Allowance".StartsWithSegment("Allow"));
    }

    [Fact]
    public void AssertionsThrowOnlyWhenBroken()
    {
        object set = "x";
        set.MustBeSet();
        Assert.Equal(3, 3.AndCheckResult());
        // AndCheckResult returns a value that passes its check, as with 3, and throws for -1.
        Assert.Throws<System.InvalidOperationException>(() => (-1).AndCheckResult());
        Assert.Throws<System.InvalidOperationException>(() => ((object)null).MustBeSet("Could not find {0}", "k"));
        // MustNotBe<string> throws for a string and accepts null.
        Assert.Throws<System.InvalidOperationException>(() => "a".MustNotBe<string>());
        ((object)null).MustNotBe<string>();
    }
}
