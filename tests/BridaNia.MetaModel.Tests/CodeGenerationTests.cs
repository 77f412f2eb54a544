/*
 * Checks the JavaScript and HTML factories and the two indenting writers by comparing their exact
 * text output. Line endings are changed to "\n" before each comparison, so the expected strings
 * hold on any platform. The JavaScript tests cover AMD define and require wrappers, the OS alias
 * for runtime modules, and operators and literals for runtime value types.
 */
using System.IO;
using BridaNia.CodeGeneration;
using BridaNia.CodeGeneration.Templates;

namespace BridaNia.MetaModel.Tests;

public class CodeGenerationTests
{
    /// <summary>
    /// A shared factory; every expression below is built with it and turned to text with ToString.
    /// </summary>
    private static readonly JsFactory Js = JsFactory.Instance;

    [Fact]
    public void ModuleListsAliasedDependenciesFirstAndDeclaresItsBody()
    {
        // An empty alias makes this dependency one with no function parameter.
        var unaliased = new JsAmdModule("css!styles", "");
        var helper = new JsAmdModule("app/helper", "helper");

        // In the expected text, "exports" comes first, then the aliased helper, and the unaliased
        // module goes last. This keeps the function parameters (exports, helper) lined up with the
        // leading dependencies. The string literal a"b comes out as "a\"b".
        var code = Js.DeclareModule("app/main", true, new[] { unaliased, helper },
            Js.DeclareVar("x", Js.Call(Js.Identifier("helper", "make"), Js.Integer(1), Js.String("a\"b")))).ToString();

        Assert.Equal(
            "define(\"app/main\", [\"exports\", \"app/helper\", \"css!styles\"], function (exports, helper) {\n" +
            "var x = helper.make(1, \"a\\\"b\");\n" +
            "});\n", code.Replace("\r\n", "\n"));
    }

    [Fact]
    public void RuntimeModulesDeclareTheOSAliasFirst()
    {
        // Equal to the runtime modules that BridaNiaJavascript declares.
        var runtime = new JsAmdModuleInBundle("BridaNia/ClientRuntime/Main", "BridaNia", "BridaNia");
        var runtimeCore = new JsAmdModuleInBundle("@bridania/client-runtime-core", "OSRuntimeCore", "BridaNia");
        var body = Js.Return(Js.Identifier("OS", "Flow"));

        // With only the runtime module, OS is bound to its Internal member.
        Assert.Equal("require([\"BridaNia/ClientRuntime/Main\"], function (BridaNia) {\nvar OS = BridaNia.Internal;\nreturn OS.Flow;\n});\n",
            Js.Require(runtime, body).ToString().Replace("\r\n", "\n"));
        // With both, OS binds to the runtime core.
        var module = Js.DeclareModule(null, false, new[] { runtime, runtimeCore }, body).ToString().Replace("\r\n", "\n");
        Assert.Contains("function (BridaNia, OSRuntimeCore) {\nvar OS = OSRuntimeCore;\nreturn OS.Flow;\n", module);
        // A dependency that is not a runtime module declares no OS variable.
        Assert.DoesNotContain("var OS", Js.Require(new JsAmdModule("app/helper", "helper"), body).ToString());
    }

    [Fact]
    public void RuntimeValueTypesUseTheirMethodsAndDefaults()
    {
        // Decimal comparison and addition use method calls on the value; Integer and Text use
        // plain parenthesised operators.
        Assert.Equal("a.equals(b)", Js.Eq(Js.Identifier("a"), Js.Identifier("b"), ExpressionType.Decimal).ToString());
        Assert.Equal("(a === b)", Js.Eq(Js.Identifier("a"), Js.Identifier("b"), ExpressionType.Integer).ToString());
        Assert.Equal("a.plus(b)", Js.Add(Js.Identifier("a"), Js.Identifier("b"), ExpressionType.Decimal).ToString());
        Assert.Equal("(a + b)", Js.Add(Js.Identifier("a"), Js.Identifier("b"), ExpressionType.Text).ToString());
        // Zero decimals and the date 1900-01-01 map to the type's defaultValue rather than to a
        // constructor call.
        Assert.Equal("OS.DataTypes.Decimal.defaultValue", Js.Decimal(0m).ToString());
        Assert.Equal("new OS.DataTypes.Decimal(\"1234.5\")", Js.Decimal(1234.5m).ToString());
        Assert.Equal("OS.DataTypes.LongInteger.fromString(\"5\")", Js.Long(5).ToString());
        Assert.Equal("OS.DataTypes.DateTime.defaultValue", Js.Date(1900, 1, 1).ToString());
        Assert.Equal("new OS.DataTypes.DateTime(2020, 2, 3)", Js.Date(2020, 2, 3).ToString());
    }

    [Fact]
    public void RecordInequalityNegatesTheEqualsMethodLikeRecordEquality()
    {
        // Record inequality wraps the equals call in a negation.
        Assert.Equal("!(a.equals(b))", Js.Neq(Js.Identifier("a"), Js.Identifier("b"), ExpressionType.Record).ToString());
    }

    [Fact]
    public void HtmlTagsCloseAndEscapeAsHtmlNeeds()
    {
        var html = HtmlFactory.Instance;

        // With no content, br is self-closing while span still gets a separate opening and closing
        // tag.
        Assert.Equal(new[] { "<br/>" }, html.Tag("br").Select(e => e.ToString()));
        // Text escapes "<" and turns a CRLF into <br>; the attribute value is written as given,
        // quotes included.
        Assert.Equal(new[] { "<div class=\"x\">", "a&lt;b<br>c", "</div>" },
            html.Tag("div", html.Text("a<b\r\nc"), new Dictionary<string, string> { { "class", "\"x\"" } }).Select(e => e.ToString()));
        Assert.Equal(new[] { "<span>", "</span>" }, html.Tag("span").Select(e => e.ToString()));
    }

    [Fact]
    public void TabbedCodeWriterIndentsByBraces()
    {
        var output = new StringWriter();
        // Disposing the writer at the end of the block writes out what it holds.
        using (var writer = new TabbedCodeWriter(output))
        {
            writer.WriteLine("function f() {");
            // This leading whitespace is dropped in the output.
            writer.WriteLine("      var o = {");
            writer.WriteLine("a: 1");
            writer.WriteLine("};");
            writer.WriteLine("return o;");
            writer.WriteLine("}");
        }

        // The template's own indentation is dropped; only the braces indent.
        Assert.Equal("function f() {\n\tvar o = {\n\t\ta: 1\n\t};\n\treturn o;\n}\n", output.ToString().Replace("\r\n", "\n"));
    }

    [Fact]
    public void TabbedTextWriterKeepsTheTextBeforeAVerbatimStringAsItsOwnToken()
    {
        var output = new StringWriter();
        var writer = new TabbedTextWriter(output);

        // The verbatim string and the text before it come out unchanged after Flush.
        writer.Write("var s=@\"ab\";");
        writer.Flush();

        Assert.Equal("var s=@\"ab\";", output.ToString());
    }
}
