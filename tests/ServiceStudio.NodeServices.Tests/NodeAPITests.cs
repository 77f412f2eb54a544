using ServiceStudio.NodeServices;

namespace ServiceStudio.NodeServices.Tests;

// Each check goes over the loopback socket to the node.js child that NodeHub starts on first use.
public class NodeAPITests
{
    [Theory]
    [InlineData("async function load(url) {\n  const { data } = await fetch(url);\n  return data ** 2;\n}", true)]
    [InlineData("var total = ;", false)]
    // The checks are made against ECMAScript 2017: optional chaining (2020) is rejected.
    [InlineData("var name = user?.name;", false)]
    public void SyntaxCheckESParsesAgainstES2017(string js, bool expected)
    {
        Assert.Equal(expected, NodeHub.NodeAPI.SyntaxCheckES(js));
    }

    [Theory]
    [InlineData("{\n  \"name\": \"a\\nb\",\n  \"items\": [1, 2.5, true, null]\n}", true)]
    [InlineData("{ \"name\": 'a', }", false)]
    public void SyntaxCheckJSON(string text, bool expected)
    {
        Assert.Equal(expected, NodeHub.NodeAPI.SyntaxCheckJSON(text));
    }
}
