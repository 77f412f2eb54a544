/*
 * Checks the XML tree the expression parser builds: one element per operation, call, identifier,
 * literal or error, carrying operator names, 1-based positions and the whitespace and comments
 * around tokens. Parse runs the parser's start rule and drops the trailing formatting it returns
 * through its out parameter. Visit runs a single grammar rule with a hand-built lexer, parser and
 * visitor, for literals the start rule does not reach.
 */
using System.Xml.Linq;
using Antlr4.Runtime;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.ExpressionParser.Tests;

public class ExpressionParserTests
{
    /// <summary>
    /// The out value is the formatting after the expression, which these tests do not need.
    /// </summary>
    private static XElement Parse(string text) => SSExpressionParser.Parse(text, out _);

    /// <summary>
    /// Returns null when the attribute is absent, so a missing attribute can be checked with
    /// Assert.Null.
    /// </summary>
    private static string Attr(XElement e, string name) => e.Attribute(name)?.Value;

    [Fact]
    public void BinaryOperatorsNestByPrecedence()
    {
        // or < and < like < = <> < relational < + - < * /
        var root = Parse("a or b and c like d = e < f + g * h");
        Assert.Equal("BinaryOperation", root.Name.LocalName);
        var names = new List<string>();
        // Each tighter operator sits in the right operand of the looser one, so following the last
        // child walks down the precedence chain. The loop stops at h, the first element that is
        // not a BinaryOperation.
        for (var e = root; e.Name.LocalName == "BinaryOperation"; e = e.Elements().Last())
            names.Add(Attr(e, "operator"));
        Assert.Equal(new[] { "Or", "And", "Like", "Eq", "LT", "Plus", "Mul" }, names);

        // Same level associates to the left; parentheses group and fold into the leaves' formatting.
        var sub = Parse("(a - b) - c");
        // Left association makes (a - b) the first child of the outer Minus.
        var inner = sub.Elements().First();
        Assert.Equal("Minus", Attr(inner, "operator"));
        // The parentheses get no node of their own; they become the formatting before a and after
        // b.
        Assert.Equal("(", Attr(inner.Elements().First(), "FormattingBefore"));
        Assert.Equal(")", Attr(inner.Elements().Last(), "FormattingAfter"));
        Assert.Equal("c", Attr(sub.Elements().Last(), "name"));
    }

    [Fact]
    public void UnaryOperatorsAndCaseInsensitiveKeywords()
    {
        // Upper-case NOT and AND still read as keywords. NOT binds only to x, and the unary minus
        // applies to y inside the GE comparison.
        var root = Parse("NOT x AND -y >= 2");
        Assert.Equal("And", Attr(root, "operator"));
        var not = root.Elements().First();
        Assert.Equal(("UnaryOperation", "Not"), (not.Name.LocalName, Attr(not, "operator")));
        var ge = root.Elements().Last();
        Assert.Equal("GE", Attr(ge, "operator"));
        Assert.Equal("Minus", Attr(ge.Elements().First(), "operator"));
    }

    [Fact]
    public void FunctionCallWithNamedArgumentsAndMemberAccess()
    {
        // Member access on a call's result wraps the call in a CompoundCall, with the call first
        // and the member name last.
        var root = Parse("Substr(Name, start: 1).Length");
        Assert.Equal("CompoundCall", root.Name.LocalName);
        var call = root.Elements().First();
        Assert.Equal(("Call", "Substr"), (call.Name.LocalName, Attr(call, "function")));
        var args = call.Elements().ToArray();
        Assert.Equal(2, args.Length);
        Assert.Null(Attr(args[0], "argName"));
        Assert.Equal("Name", Attr(args[0].Elements().Single(), "name"));
        Assert.Equal("start", Attr(args[1], "argName"));
        Assert.Equal("1", Attr(args[1].Elements().Single(), "value"));
        Assert.Equal("Length", Attr(root.Elements().Last(), "name"));

        // A named argument with no value becomes an EmptyArgument element that keeps its name.
        var empty = Parse("f(x:)").Elements().Single();
        Assert.Equal(("EmptyArgument", "x"), (empty.Name.LocalName, Attr(empty, "argName")));
    }

    [Fact]
    public void IndexerOnCompoundIdentifier()
    {
        // Counting 1-based, U is 1 and the '[' after "Current" is 14, which is the indexer's
        // position.
        var root = Parse("Users.Current[i + 1 ].Name");
        Assert.Equal(("CompoundIdentifier", "Users"), (root.Name.LocalName, Attr(root, "feature")));
        var current = root.Elements().Single();
        Assert.Equal("Current", Attr(current, "feature"));
        var indexer = current.Elements().First();
        Assert.Equal("Indexer", indexer.Name.LocalName);
        Assert.Equal("14", Attr(indexer, "position"));
        // The space before ']' is stored on the indexer rather than on the inner expression.
        Assert.Equal(" ", Attr(indexer, "FormattingBeforeIndexerClosing"));
        Assert.Equal("Plus", Attr(indexer.Elements().Single(), "operator"));
        Assert.Equal("Name", Attr(current.Elements().Last(), "name"));
    }

    [Fact]
    public void LiteralsKeepTheirTextAndStringsTheirValue()
    {
        // Doubled quotes inside the text literal unescape to single quotes in its value. The date
        // and time literals keep their # text exactly as written.
        var root = Parse("f(\"say \"\"hi\"\"\", 12, 1.5, True, #2024-3-5#, #13:5:0#, #2024-3-5 13:5:0#)");
        var values = root.Elements().Select(a => a.Elements().Single())
            .Select(e => (e.Name.LocalName, Attr(e, "value"))).ToArray();
        Assert.Equal(new[] {
            ("Text", "say \"hi\""), ("Integer", "12"), ("Decimal", "1.5"), ("Boolean", "True"),
            ("Date", "#2024-3-5#"), ("Time", "#13:5:0#"), ("DateTime", "#2024-3-5 13:5:0#") }, values);
        // Positions are 1-based and count the source text, quotes included; an argument starts at
        // its leading formatting.
        var second = root.Elements().ElementAt(1);
        // The argument starts at the space after the comma (16); the literal 12 starts one later
        // (17).
        Assert.Equal(("16", "17"), (Attr(second, "position"), Attr(second.Elements().Single(), "position")));
    }

    [Fact]
    public void FormattingAndCommentsAreKept()
    {
        // The space before f goes on the root. The trailing comment, newline and space come back
        // through the out parameter.
        var root = SSExpressionParser.Parse(" f(  1 /* one */, b ) // end\n ", out var atTheEnd);
        Assert.Equal(" ", Attr(root, "FormattingBefore"));
        var args = root.Elements().ToArray();
        Assert.Equal("  ", Attr(args[0], "FormattingBefore"));
        // The comment counts as formatting after 1, together with the space in front of it.
        Assert.Equal(" /* one */", Attr(args[0], "FormattingAfter"));
        Assert.Equal(" ", Attr(args[1], "FormattingAfter"));
        Assert.Equal(" // end\n ", atTheEnd);

        // The blank inside an empty argument list is kept on the call itself.
        Assert.Equal(" ", Attr(Parse("g( )"), "FormattingBetweenParenthesis"));
    }

    [Fact]
    public void UnterminatedStringIsReportedAtItsQuote()
    {
        // On an unterminated string the whole result is a single Error element, and nothing is
        // returned as trailing formatting.
        var error = SSExpressionParser.Parse("Trim(\"abc) + 1", out var atTheEnd);
        Assert.Equal("Error", error.Name.LocalName);
        Assert.Equal("ParserUnterminatedStringLiteral", Attr(error, "mesgId"));
        // Counting T as 1, the opening quote of "abc is 6.
        Assert.Equal("6", Attr(error, "position"));
        Assert.Equal("", atTheEnd);
    }

    [Fact]
    public void SyntaxErrorsAreReported()
    {
        // A token left over after a whole expression: the parser's listener names it.
        var extra = Parse("a b");
        // In "a b", b is at 3, and mesgParams carries the token's text.
        Assert.Equal(("ParserUnexpectedElement", "3", "b"), (Attr(extra, "mesgId"), Attr(extra, "position"), Attr(extra, "mesgParams")));

        // A rule that fails: the visitor names the offending token.
        var missing = Parse("1 + * 2");
        // In "1 + * 2", the * is at 5: after 1, a space, + and another space.
        Assert.Equal(("ParserUnexpectedElement", "5", "*"), (Attr(missing, "mesgId"), Attr(missing, "position"), Attr(missing, "mesgParams")));

        // An open parenthesis at the end of the text.
        var open = Parse("(a + b");
        Assert.Equal("ParserExpectedElement", Attr(open, "mesgId"));
        // The tab-separated parameters end with "end of line" as the place where the closing
        // parenthesis was missing.
        Assert.EndsWith("\tend of line", Attr(open, "mesgParams"));
    }

    [Fact]
    public void RecordAndListLiteralRulesBuildTheirElements()
    {
        // The parser's start rule reaches neither literal, so they are parsed by their own rules.
        var record = Visit("{ a: 1, b : \"x\" }", p => p.recordLiteral());
        Assert.Equal("RecordLiteral", record.Name.LocalName);
        // The space before '}' is kept on the record.
        Assert.Equal(" ", Attr(record, "FormattingBeforeClosing"));
        var fields = record.Elements().ToArray();
        Assert.Equal(2, fields.Length);
        Assert.Equal("a", Attr(fields[0].Elements().First(), "name"));
        Assert.Equal("1", Attr(fields[0].Elements().Last(), "value"));
        // The single space in "b :" between the field name and the colon is kept on the second
        // field.
        Assert.Equal(" ", Attr(fields[1], "FormattingBetween"));

        var list = Visit("[1 , 2]", p => p.listLiteral());
        Assert.Equal("ListLiteral", list.Name.LocalName);
        Assert.Equal(new[] { "1", "2" }, list.Elements().Select(e => Attr(e, "value")));
        // The space between 1 and the comma is kept as formatting after the first item.
        Assert.Equal(" ", Attr(list.Elements().First(), "FormattingAfter"));
    }

    [Fact]
    public void ARecordLiteralWithAFieldWhoseValueFailsIsAnError()
    {
        // An unclosed parenthesis in one field's value makes the whole record an Error, not a
        // partial record.
        var record = Visit("{ a: (1 }", p => p.recordLiteral());
        Assert.Equal("Error", record.Name.LocalName);
    }

    private static XElement Visit(string text, Func<SSExpressionsParser, ParserRuleContext> rule)
    {
        // Lexer, token stream and parser are built by hand so any rule can be the entry point; the
        // result is whatever the visitor returns for that rule's context.
        var lexer = new SSExpressionsLexer(new AntlrInputStream(text)) { TokenFactory = new SSTokenFactory() };
        var parser = new SSExpressionsParser(new CommonTokenStream(lexer));
        return rule(parser).Accept(new SSExpressionsVisitor());
    }
}
