using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.ExpressionParser {
  /// <summary>
  /// This class defines an implementation of <see cref="SSExpressionsVisitor{Result}"/>
  /// that is meant to convert an ANTLR Syntax Tree to an equivalent XML tree, using
  /// its visitor API.<p />
  ///
  /// As part of building the XML trees, we include some attributes for handling text
  /// formatting. To access this attributes, an indentifier is given, as a constant. These
  /// are: <code>FormattingBefore</code>, <code>FormattingAfter</code> and
  /// <code>FormattingBetween</code>. <p />
  ///
  /// The genned trees (of <see cref="XElement" />) by this visitor are guaranteed to have the same
  /// root element, that is, an element with an equal name within the context of the tree.<p />
  ///
  /// If a parsing error occurs for which a parser rule wasn't defined for and that could not be inferred
  /// when performing the syntax analysis, we don't report it as an XML error, instead, we simply produce a
  /// <code>expected PARSER:EXPECTED_TOKENS_MESSAGE</code> error with the correct message.
  /// </summary>
  public class SSExpressionsVisitor : SSExpressionsBaseVisitor<XElement> {

    #region Constants
    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars before
    /// the attribute ocurrence.
    /// </summary>
    public const string FormattingBefore = "FormattingBefore";

    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars after
    /// the attribute ocurrence.
    /// </summary>
    public const string FormattingAfter = "FormattingAfter";

    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars between
    /// the attribute relation. This is only supposed to be used for binary relations or something of that matter
    /// in which the formatting chars apply in between two nodes.
    /// </summary>
    public const string FormattingBetween = "FormattingBetween";

    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars before the
    /// closing tag of the index accesser "]"
    /// </summary>
    public const string FormattingBeforeIndexerClosing = "FormattingBeforeIndexerClosing";

    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars between
    /// the beginning of the parenthesis and the expression.
    /// </summary>
    public const string FormatingBetweenParenthesis = "FormattingBetweenParenthesis";

    /// <summary>
    /// An attribute name, the value is a string (also defined) representing all the formatting chars before
    /// the closing tag of a record literal "}" or a list literal "]"
    /// </summary>
    public const string FormattingBeforeClosing = "FormattingBeforeClosing";

    /// <summary>
    /// An error element. It serves as the error description and should be used to indicate
    /// when a certain expression is expected to be written in a certain place (but not written).
    ///
    /// Error form: <Error position="NUMBER" mesgId="ParserExpectedElement" mesgParams="MESSAGE">
    /// </summary>
    public const string ParserExpectedElementError = "ParserExpectedElement";

    /// <summary>
    /// An error element. It serves as the error description and should be used to indicate when
    /// the user writes an unexpected element generically, to be used when everything else has failed;
    ///
    /// Error form: <Error position="NUMBER" mesgId="ParserUnexpectedElement" mesgParams="MESSAGE">
    /// </summary>
    public const string ParserUnexpectedElementError = "ParserUnexpectedElement";

    /// <summary>
    /// An error element. It serves as the error description and should be used to indicate when
    /// the user writes an unterminated string literal generically, in an unforeseen context.
    ///
    /// Error form: <Error position="NUMBER" mesgId="ParserUnterminatedStringLiteral" mesgParams="MESSAGE">
    /// </summary>
    public const string ParserUnterminatedStringError = "ParserUnterminatedStringLiteral";

    /// <summary>
    /// Used if and only if an error occurs when trying to parse an "<code>exp</code>" rule.
    /// In XML, this message translates to <code>ParserExpectedElement "an expression"</code>
    /// which has prepended the message_key as shown here. ("an expression" part).
    /// </summary>
    public const string ParserExpectedExpressionMessage = "an expression";

    /// <summary>
    /// Used if and only if an error occurs when trying to parse an "<code>ID</code>" rule.
    /// In XML, this message translates to <code>ParserExpectedElement "an identifier"</code>
    /// which has prepended the message_key as shown here. ("an identifier" part).
    /// <summary>
    public const string ParserExpectedIdentifierMessage = "an identifier";

    /// <summary>
    /// Used if and only if an error occurs when trying to resolve a ":" rule.
    /// In XML, this message translates to <code>ParserExpectedElement "a colon"</code>
    /// in which "a colon" is preappended the message_key as shown here.
    /// <summary>
    public const string ParserExpectedColonMessage = "a colon";

    /// <summary>
    /// Used if and only if an error occurs when trying to resolve an "<code>EOF</code>" rule. Since
    /// the translation for this, and only for this is cyclic the same error will never appear due to
    /// all the errors for a "String" will be suppressed.
    /// </summary>
    public const string ParserExpectedElementEndOfLine = "end of line";

    /// <summary>
    /// Used if and only if an error occurs when trying to resolve an "<code>exp</code>" rule, when
    /// having met the frontier of a sub-expression that contained a non-zero amount of parenthesis.
    /// In XML, this message translates to <code>ParserExpectedElement "a right-parenthesis, a
    /// binary operator (+ - * / and or = <> < <= > >=), or possibly a comma"</code>
    /// which has prepended the message_key as shown here.
    /// </summary>
    public const string ParserExpectedFollowExpMessage = "a right-parenthesis, a binary operator (+ - * / and or = <> < <= > >=), or possibly a comma";

    /// <summary>
    /// An attribute name, the value is the literal text of a scalar element.
    /// </summary>
    public const string Value = "value";
    #endregion

    #region Public and Protected
    public SSExpressionsVisitor() { }

    /// <summary>
    /// Since every element in our XML tree-structure will be composed by at most one child, this function
    /// provides a way to chain both elements, but prevent possible error trees to flow.<p />
    ///
    /// This method ensures that if at anypoint an error occurs, to nullify the production of the XML tree
    /// signalling by this an error to the invoking code.
    /// </summary>
    /// <param name="root">the root tree node</param>
    /// <param name="innerResult">the right-side branch of the tree</param>
    /// <param name="fail">the function to call if an error ought to be produced</param>
    /// <returns>if no error has occured returns the chained <code>innerResult</code>, otherwise
    /// the produced error at that <code>fail()</code> function call
    /// </returns>
    public static XElement AddOrFail(XElement root, XElement innerResult, Func<XElement> fail) {
      // An element named "Error" on either side stops the chain. The fallback result is returned
      // in place of the partially built tree, so an error never ends up nested inside a valid
      // parent.
      if (innerResult.Name.LocalName == "Error" || root.Name.LocalName == "Error") {
        return fail();
      } else {
        root.Add(innerResult);
        return root;
      }
    }

    public static XElement AddExpressionOrFail(XElement root, SSExpressionsParser.ExpContext context, XElement result) {
      return AddOrFail(root, result, () => CreateError(ParserExpectedElementError, context.Start.SSStartIndex(), ParserExpectedExpressionMessage));
    }

    public static XElement AddExpressionOrFail(XElement root, SSExpressionsParser.RecordLiteralContext context, XElement result) {
      return AddOrFail(root, result, () => CreateError(ParserExpectedElementError, context.Start.SSStartIndex(), ParserExpectedExpressionMessage));
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Creates an error that has no "end of line" string associated with it.
    /// </summary>
    public static XElement CreateErrorWithoutEndOfLine(string error, int position, string @params) {
      // This is the same as CreateError, but the parameters are kept exactly as given, with
      // nothing appended.
      XElement newError = CreateElement("Error", position, "");
      newError.SetAttributeValue("mesgId", error);
      newError.SetAttributeValue("mesgParams", @params);
      return newError;
    }

    /// <summary>
    /// A tab separates message parameters. Every error built here ends with "end of line" as its
    /// last parameter.
    /// </summary>
    public static XElement CreateError(string error, int position, string @params) {
      XElement newError = CreateElement("Error", position, "");
      newError.SetAttributeValue("mesgId", error);
      newError.SetAttributeValue("mesgParams", @params + "\tend of line");
      return newError;
    }

    public static XElement CreateElement(string name, int position, string formattingBefore) {
      XElement elem = new XElement(name);
      elem.SetAttributeValue("position", position);
      // An empty formatting string leaves no attribute, so an absent attribute means there was no
      // whitespace before the token.
      if (!formattingBefore.IsNullOrEmpty()) {
        elem.SetAttributeValue(FormattingBefore, formattingBefore);
      }

      return elem;
    }
    #endregion

    #region Leaf
    public override XElement VisitStart(SSExpressionsParser.StartContext context) {
      // The start rule wraps a single expression, so its element is the result for the whole
      // input.
      return context.exp().Accept(this);
    }

    public override XElement VisitStringScalar(SSExpressionsParser.StringScalarContext context) {
      IToken token = context.STRING().Symbol;
      // The token text is stored as it appears, so the literal can be rebuilt exactly.
      XElement text = CreateElement("Text", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitDateScalar(SSExpressionsParser.DateScalarContext context) {
      IToken token = context.DATE().Symbol;
      XElement text = CreateElement("Date", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitTimeScalar(SSExpressionsParser.TimeScalarContext context) {
      IToken token = context.TIME().Symbol;
      XElement text = CreateElement("Time", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitIntScalar(SSExpressionsParser.IntScalarContext context) {
      IToken token = context.INT().Symbol;
      XElement text = CreateElement("Integer", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitDatetimeScalar(SSExpressionsParser.DatetimeScalarContext context) {
      IToken token = context.DATETIME().Symbol;
      XElement text = CreateElement("DateTime", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitDecimalScalar(SSExpressionsParser.DecimalScalarContext context) {
      IToken token = context.DECIMAL().Symbol;
      XElement text = CreateElement("Decimal", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    public override XElement VisitBoolScalar(SSExpressionsParser.BoolScalarContext context) {
      IToken token = context.BOOLEAN().Symbol;
      XElement text = CreateElement("Boolean", token.SSStartIndex(), token.FormattingCharsBefore());
      text.SetAttributeValue("value", token.Text);
      return text;
    }

    #endregion

    #region Binary Operations

    /// <summary>
    /// Each binary operation takes the operator's position and leading whitespace, with the left
    /// operand added as its first child and the right operand as its second.
    /// </summary>
    public override XElement VisitAndExp(SSExpressionsParser.AndExpContext context) {
      IToken token = context.AND().Symbol;
      XElement and = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      and.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(and, context.right, left), context.right, right);
    }

    public override XElement VisitLikeExp(SSExpressionsParser.LikeExpContext context) {
      IToken token = context.LIKE().Symbol;
      XElement like = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      like.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(like, context.right, left), context.right, right);
    }

    public override XElement VisitAddExp(SSExpressionsParser.AddExpContext context) {
      // The operator token comes from the op label, because this rule covers more than one
      // operator.
      IToken token = context.op;
      XElement add = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      add.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(add, context.right, left), context.right, right);
    }

    public override XElement VisitRelExp(SSExpressionsParser.RelExpContext context) {
      IToken token = context.op;
      XElement rel = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      rel.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(rel, context.right, left), context.right, right);
    }

    public override XElement VisitEqExp(SSExpressionsParser.EqExpContext context) {
      IToken token = context.op;
      XElement eq = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      eq.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(eq, context.right, left), context.right, right);
    }

    public override XElement VisitMultExp(SSExpressionsParser.MultExpContext context) {
      IToken token = context.op;
      XElement mult = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      mult.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(mult, context.right, left), context.right, right);
    }

    public override XElement VisitOrExp(SSExpressionsParser.OrExpContext context) {
      IToken token = context.OR().Symbol;
      XElement or = CreateElement("BinaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      or.SetAttributeValue("operator", token.ResolveOpName());

      XElement left = context.left.Accept(this);
      XElement right = context.right.Accept(this);

      return AddExpressionOrFail(AddExpressionOrFail(or, context.right, left), context.right, right);
    }

    #endregion

    #region Unary Operations
    /// <summary>
    /// The operand becomes the only child, and an error in it replaces the whole operation with
    /// "expected an expression".
    /// </summary>
    public override XElement VisitUnaryMinusExp(SSExpressionsParser.UnaryMinusExpContext context) {
      IToken token = context.MINUS().Symbol;
      XElement unaryMinus = CreateElement("UnaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      unaryMinus.SetAttributeValue("operator", token.ResolveOpName());

      XElement unaryRhs = context.exp().Accept(this);

      return AddExpressionOrFail(unaryMinus, context.exp(), unaryRhs);
    }

    public override XElement VisitUnaryNotExp(SSExpressionsParser.UnaryNotExpContext context) {
      IToken token = context.NOT().Symbol;
      XElement unaryNot = CreateElement("UnaryOperation", token.SSStartIndex(), token.FormattingCharsBefore());
      unaryNot.SetAttributeValue("operator", token.ResolveOpName());

      XElement unaryRhs = context.exp().Accept(this);

      return AddExpressionOrFail(unaryNot, context.exp(), unaryRhs);
    }
    #endregion

    #region Parenthesis
    public override XElement VisitParensExp(SSExpressionsParser.ParensExpContext context) {
      // The inner expression is visited first, because the parenthesis text is later written onto
      // its leaves.
      XElement exp = context.exp().Accept(this);
      StringBuilder formattingBefore = new StringBuilder();
      StringBuilder formattingAfter = new StringBuilder();

      string lparenText = context.LPAREN().Symbol.FormattingCharsBefore();
      if (exp.IsErrorElement()) {
        // Neither this rule nor its inner expression recorded a parser exception, so the error
        // came from deeper in the expression and is passed up unchanged.
        if (context.exception == null && context.exp().exception == null) {
          // not an error come from parser but from expression error
          return exp;
        }

        // An error from inside the parentheses, when the parser itself failed here, is reissued as
        // "expected an expression". It keeps the inner error's position, and the inner message
        // parameters follow a tab.
        return CreateError(ParserExpectedElementError, int.Parse(exp.Attribute("position").Value),
            ParserExpectedExpressionMessage + "\t" + exp.Attribute("mesgParams").Value);
      }

      // A missing or erroneous closing parenthesis is reported with what could have followed the
      // sub-expression.
      if (context.RPAREN().IsError()) {
        // generic parenthesis error
        if (context.exception != null || context.exp().exception != null) {
          // error found by antlr parser
          string stopTxt = context.Stop.Text;
          // An empty stop-token text is shown as '' so the message still names something after the
          // tab.
          if (stopTxt.IsNullOrEmpty()) {
            stopTxt = "''";
          }
          // A parser failure points at the start of the stop token and names its text, so the "end
          // of line" suffix is left off.
          return CreateErrorWithoutEndOfLine(ParserExpectedElementError, context.Stop.SSStartIndex(), ParserExpectedFollowExpMessage + "\t" + stopTxt);
        }
        // Without a parser exception, the input ran out, so the error sits at the stop index and
        // carries the "end of line" suffix.
        return CreateError(ParserExpectedElementError, context.Stop.SSStopIndex(), ParserExpectedFollowExpMessage);
      }

      string rparenText = context.RPAREN().Symbol.FormattingCharsBefore();

      XElement leftmost = exp.LeftmostElement();
      XElement rightmost = exp.RightmostElement();

      // Parentheses get no element of their own. Their text is folded into the formatting of the
      // first and last leaf, so the source can be rebuilt. For " ( a )", where a carries " "
      // before it, the leftmost leaf ends up with FormattingBefore " ( ".
      _ = formattingBefore.Append(lparenText).Append('(');
      XAttribute leftFormat = leftmost.Attribute(FormattingBefore);
      if (leftFormat != null) {
        // The parenthesis is prepended, so nested parentheses pile up outward in source order.
        leftmost.SetAttributeValue(FormattingBefore, formattingBefore.ToString() + leftFormat.Value);
      } else {
        leftmost.SetAttributeValue(FormattingBefore, formattingBefore.ToString());
      }

      _ = formattingAfter.Append(rparenText).Append(')');
      XAttribute rightFormat = rightmost.Attribute(FormattingAfter);
      if (rightFormat != null) {
        // The closing parenthesis is appended after the existing formatting, the mirror of the
        // left side. For "((a) )", a ends with FormattingAfter ") )".
        rightmost.SetAttributeValue(FormattingAfter, rightFormat.Value + formattingAfter.ToString());
      } else {
        rightmost.SetAttributeValue(FormattingAfter, formattingAfter.ToString());
      }

      return exp;
    }
    #endregion

    #region Function Calls

    public override XElement VisitCallFuncExp(SSExpressionsParser.CallFuncExpContext context) {
      IToken funcName = context.ID().Symbol;
      XElement funcCall = CreateElement("Call", funcName.SSStartIndex(), funcName.FormattingCharsBefore());
      funcCall.SetAttributeValue("function", funcName.Text);

      var args = context.argList();
      var argsResult = args._args.Select(arg => arg.Accept(this)).ToArray();

      // dangling COMMA between args
      argsResult.Take(argsResult.Count() - 1).ZipWith(args.COMMA()).Apply(p => {
        string commaFormatting = p.Second.Symbol.FormattingCharsBefore();
        if (!commaFormatting.IsNullOrEmpty()) {
          p.First.SetAttributeValue(FormattingAfter, commaFormatting);
        }
      });

      // dangling LPAREN
      string lparenText = context.argList().LPAREN().Symbol.FormattingCharsBefore();
      // Whitespace between the function name and "(" belongs to the call, not to any argument.
      if (!lparenText.IsNullOrEmpty()) {
        funcCall.SetAttributeValue(FormattingBetween, lparenText);
      }

      // dangling RPAREN
      var rparen = context.argList().RPAREN();
      // The closing parenthesis can be absent in incomplete input, so it is checked for null
      // before use.
      if (rparen != null) {
        string rparenText = rparen.Symbol.FormattingCharsBefore();
        if (!rparenText.IsNullOrEmpty()) {
          // When there are no arguments, there is nothing to attach the spacing before ")" to, so
          // it goes on the call as FormattingBetweenParenthesis.
          if (!argsResult.IsEmpty()) {
            argsResult.Last().SetAttributeValue(FormattingAfter, rparenText);
          } else {
            funcCall.SetAttributeValue(FormatingBetweenParenthesis, rparenText);
          }

        }
      }

      // The arguments become children of the call in source order.
      funcCall = argsResult.Aggregate(funcCall, (r, el) => r.AddOrFail(el));

      if (context.rhs != null) {
        var funcRhs = context.funcRhs().Accept(this);
        // The trailing part takes the call's position and holds the call as its first child, so
        // the compound starts where the function name starts.
        funcRhs.SetAttributeValue("position", funcCall.Attribute("position").Value);

        return funcRhs.AddFirstOrFail(funcCall);
      } else {
        return funcCall;
      }

    }

    public override XElement VisitUnnamedArg(SSExpressionsParser.UnnamedArgContext context) {
      XElement parsedExp = context.exp().Accept(this);

      XElement leftmost = parsedExp.LeftmostElement();
      XAttribute formatAttribute = leftmost.Attribute(FormattingBefore);

      string formattingBefore = formatAttribute == null ? "" : formatAttribute.Value;

      // The position is moved back over the leading formatting, because that formatting is taken
      // off the expression and given to the argument. For StartIndex 5 and formatting "  ", the
      // position is 1 + 5 - 2 = 4.
      int position = 1 + context.Start.StartIndex - formattingBefore.Length;
      XElement unnamedArgument = CreateElement("Argument", position, formattingBefore);

      if (!formattingBefore.IsEmpty()) {
        // Formatting from the first '(' onward is left on the leftmost leaf, because it holds
        // folded parenthesis text that must stay inside the expression. Only the whitespace before
        // it moves to the argument. For "  (", the argument gets "  " and the leaf keeps "(".
        int parenthesisIndex = formattingBefore.IndexOf('(');
        if (parenthesisIndex != -1) {
          unnamedArgument.SetAttributeValue(FormattingBefore, formattingBefore.Substring(0, parenthesisIndex));
          leftmost.SetAttributeValue(FormattingBefore, formattingBefore.Substring(parenthesisIndex));
        } else {
          // Formatting with no parenthesis moves to the argument entirely. It is removed from the
          // leaf so it is not written twice.
          leftmost.SetAttributeValue(FormattingBefore, null);
        }
      }

      return unnamedArgument.AddOrFail(parsedExp);
    }

    public override XElement VisitNamedArg(SSExpressionsParser.NamedArgContext context) {
      IToken id = context.ID().Symbol;
      IToken colon = context.COLON().Symbol;

      string idFormatting = id.FormattingCharsBefore();
      string colonFormatting = colon.FormattingCharsBefore();

      // This shifts the position back over the whitespace before the name, as unnamed arguments
      // do.
      int position = 1 + context.Start.StartIndex - idFormatting.Length;

      XElement namedArgument;
      // A name and colon with no expression give an EmptyArgument with no child.
      if (context.namedExp == null) {
        namedArgument = CreateElement("EmptyArgument", position, idFormatting);
      } else {
        namedArgument = CreateElement("Argument", position, idFormatting);
        XElement parsedExp = context.namedExp.Accept(this);
        if (!colonFormatting.IsNullOrEmpty()) {
          namedArgument.SetAttributeValue(FormattingBetween, colonFormatting);
        }

        namedArgument = namedArgument.AddOrFail(parsedExp);
      }

      // An error result gets no argName, so the error element keeps only its own attributes.
      if (namedArgument.IsErrorElement()) {
        return namedArgument;
      }

      namedArgument.SetAttributeValue("argName", id.Text);

      return namedArgument;
    }

    #endregion

    #region Feature access

    public override XElement VisitFuncLhs(SSExpressionsParser.FuncLhsContext context) {
      // A compound node is a wrapper with no source position of its own, marked by -1.
      XElement compound = CreateElement("CompoundCall", -1, string.Empty);

      string compoundFormat = context.DOT().Symbol.FormattingCharsBefore();
      if (!compoundFormat.IsNullOrEmpty()) {
        compound.SetAttributeValue(FormattingBetween, compoundFormat);
      }
      // If the part after the dot fails, the error is reported as "expected an identifier" at the
      // dot.
      return AddOrFail(compound, context.lhs().Accept(this),
          () => CreateError(ParserExpectedElementError, context.DOT().Symbol.SSStartIndex(), ParserExpectedIdentifierMessage));
    }

    public override XElement VisitFuncIndexer(SSExpressionsParser.FuncIndexerContext context) {
      // The indexer result becomes the only child of an unpositioned wrapper.
      return CreateElement("CompoundCall", -1, string.Empty).AddOrFail(context.indexer().Accept(this));
    }

    public override XElement VisitFuncIndexerLhs(SSExpressionsParser.FuncIndexerLhsContext context) {
      XElement compound = CreateElement("CompoundCall", -1, string.Empty);
      string compoundFormat = context.DOT().Symbol.FormattingCharsBefore();
      if (!compoundFormat.IsNullOrEmpty()) {
        compound.SetAttributeValue(FormattingBetween, compoundFormat);
      }
      var idxResult = context.indexer().Accept(this);
      var lhsResult = context.lhs().Accept(this);

      compound = compound.AddOrFail(context.indexer().Accept(this));
      return compound.AddOrFail(context.lhs().Accept(this));
    }

    public override XElement VisitIndexerExp(SSExpressionsParser.IndexerExpContext context) {
      IToken lSqrToken = context.LSQRPAREN().Symbol;
      XElement indexerElement = CreateElement("Indexer", lSqrToken.SSStartIndex(), lSqrToken.FormattingCharsBefore());

      IToken rSqrToken = context.RSQRPAREN().Symbol;
      // The spacing before "]" is kept on the indexer, because the closing bracket has no element
      // of its own.
      if (!rSqrToken.FormattingCharsBefore().IsNullOrEmpty()) {
        indexerElement.SetAttributeValue(FormattingBeforeIndexerClosing, rSqrToken.FormattingCharsBefore());
      }

      return indexerElement.AddOrFail(context.exp().Accept(this));
    }
    #endregion

    #region Identifiers
    public override XElement VisitSimpleId(SSExpressionsParser.SimpleIdContext context) {
      return VisitSimpleId(context.ID().Symbol);
    }

    private XElement VisitSimpleId(IToken id) {
      XElement simpleId = CreateElement("Identifier", id.SSStartIndex(), id.FormattingCharsBefore());
      simpleId.SetAttributeValue("name", id.Text);

      return simpleId;
    }

    public override XElement VisitCompoundId(SSExpressionsParser.CompoundIdContext context) {
      IToken id = context.ID().Symbol;
      XElement compoundId = CreateElement("CompoundIdentifier", id.SSStartIndex(), id.FormattingCharsBefore());
      compoundId.SetAttributeValue("feature", id.Text);

      // Whitespace before the dot is kept as FormattingBetween, between the feature and what
      // follows it.
      string compoundFormat = context.DOT().Symbol.FormattingCharsBefore();
      if (!compoundFormat.IsNullOrEmpty()) {
        compoundId.SetAttributeValue(FormattingBetween, compoundFormat);
      }

      return compoundId.AddOrFail(context.lhs().Accept(this));
    }

    public override XElement VisitIndex(SSExpressionsParser.IndexContext context) {
      IToken id = context.ID().Symbol;
      XElement simpleId = CreateElement("Identifier", id.SSStartIndex(), id.FormattingCharsBefore());
      simpleId.SetAttributeValue("name", id.Text);

      // The indexer becomes a child of the identifier it applies to.
      return simpleId.AddOrFail(context.indexer().Accept(this));
    }

    public override XElement VisitCompoundIndex(SSExpressionsParser.CompoundIndexContext context) {
      IToken id = context.ID().Symbol;
      XElement compoundId = CreateElement("CompoundIdentifier", id.SSStartIndex(), id.FormattingCharsBefore());
      compoundId.SetAttributeValue("feature", id.Text);

      IToken dotToken = context.DOT().Symbol;
      if (!dotToken.FormattingCharsBefore().IsNullOrEmpty()) {
        compoundId.SetAttributeValue(FormattingBetween, dotToken.FormattingCharsBefore());
      }

      // The indexer is added before the rest of the chain, so children follow source order: the
      // index, then the member access after the dot.
      compoundId = compoundId.AddOrFail(context.indexer().Accept(this));

      return compoundId.AddOrFail(context.lhs().Accept(this));
    }

    public override XElement VisitScalarExp(SSExpressionsParser.ScalarExpContext context) {
      return context.scalar().Accept(this);
    }

    #endregion

    #region Lhs expression
    public override XElement VisitLhsExp(SSExpressionsParser.LhsExpContext context) {
      return context.lhs().Accept(this);
    }
    #endregion

    #region Record
    public override XElement VisitRecordLiteral(SSExpressionsParser.RecordLiteralContext context) {
      XElement recordLiteral = CreateElement("RecordLiteral", context.Start.SSStartIndex(), context.Start.FormattingCharsBefore());

      var fields = context._fields.Select(field => field.Accept(this)).ToArray();

      // As with call arguments, whitespace before each comma becomes FormattingAfter on the field
      // that precedes it.
      fields.Take(fields.Count() - 1).ZipWith(context.COMMA()).Apply(p => {
      string commaFormattingChars = p.Second.Symbol.FormattingCharsBefore();
      if (!commaFormattingChars.IsEmpty()) {
        p.First.SetAttributeValue(FormattingAfter, commaFormattingChars);
      }
      });
      recordLiteral = fields.Aggregate(recordLiteral, (r, el) => r.AddOrFail(el));

      // The closing brace can be missing, so the conditional access stops before reading a symbol.
      string rbraceFormatting = context.RBRACE()?.Symbol.FormattingCharsBefore();
      if (!rbraceFormatting.IsEmpty()) {
        recordLiteral.SetAttributeValue(FormattingBeforeClosing, rbraceFormatting);
      }

      return recordLiteral;
    }

    public override XElement VisitRecordLiteralField(SSExpressionsParser.RecordLiteralFieldContext context) {
      // A field without a name or without a colon is reported as one error at the field's start,
      // and no field element is built.
      if (context.ID() == null) {
        return CreateError(ParserExpectedElementError, context.Start.SSStartIndex(), ParserExpectedIdentifierMessage);
      } else if (context.COLON() == null) {
        return CreateError(ParserExpectedElementError, context.Start.SSStartIndex(), ParserExpectedColonMessage);
      }

      XElement recordLiteralField = CreateElement("RecordLiteralField", context.Start.SSStartIndex(), context.Start.FormattingCharsBefore());
      // The name goes in before the value, so children follow source order.
      recordLiteralField = recordLiteralField.AddOrFail(VisitSimpleId(context.ID().Symbol));
      recordLiteralField = recordLiteralField.AddOrFail(context.exp().Accept(this));
      if (recordLiteralField.IsErrorElement()) {
        return recordLiteralField;
      }

      // Whitespace before the colon is kept as FormattingBetween, between the field name and its
      // value.
      string colonFormattingChars = context.COLON().Symbol.FormattingCharsBefore();
      if (!colonFormattingChars.IsNullOrEmpty()) {
        recordLiteralField.SetAttributeValue(FormattingBetween, colonFormattingChars);
      }

      return recordLiteralField;
    }
    #endregion Record

    #region List
    public override XElement VisitListLiteral(SSExpressionsParser.ListLiteralContext context) {
      XElement listLiteral = CreateElement("ListLiteral", context.Start.SSStartIndex(), context.Start.FormattingCharsBefore());

      var fields = context._items.Select(item => item.Accept(this)).ToArray();

      // Whitespace before each comma becomes FormattingAfter on the item that precedes it, and the
      // last item has no comma.
      fields.Take(fields.Count() - 1).ZipWith(context.COMMA()).Apply(p => {
        string commaFormattingChars = p.Second.Symbol.FormattingCharsBefore();
        if (!commaFormattingChars.IsEmpty()) {
          p.First.SetAttributeValue(FormattingAfter, commaFormattingChars);
        }
      });
      listLiteral = fields.Aggregate(listLiteral, (r, el) => r.AddOrFail(el));

      // The closing bracket can be missing, so the conditional access stops before reading a
      // symbol.
      string rsqrFormatting = context.RSQRPAREN()?.Symbol.FormattingCharsBefore();
      if (!rsqrFormatting.IsEmpty()) {
        listLiteral.SetAttributeValue(FormattingBeforeClosing, rsqrFormatting);
      }

      return listLiteral;
    }
    #endregion List

    /// <summary>
    /// This is the fallback for any tree with no specific visit. A rule that has a parser exception
    /// reports the offending token's text at that token, without the end-of-line suffix. Any other
    /// tree is reported one past the end of its source interval as an expected "end of line".
    /// </summary>
    public override XElement Visit(IParseTree tree) {
      return (tree is ParserRuleContext ctx && ctx.exception != null)
        ? CreateErrorWithoutEndOfLine(ParserUnexpectedElementError, ctx.exception.OffendingToken.SSStartIndex(),
                               $"{ctx.exception.OffendingToken.Text}")
        : CreateError(ParserUnexpectedElementError, tree.SourceInterval.b + 1, ParserExpectedElementEndOfLine);
    }
  }
}
