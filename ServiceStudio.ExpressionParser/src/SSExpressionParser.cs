/*
 * Parses one expression string into an XElement: the lexer and the parser each get their own error
 * listener, and the visitor converts the parse tree. A recorded listener error replaces the result
 * unless the visitor already produced an error element. The lexer's error is checked first, so it
 * wins when both listeners fired.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;
using System.Linq;
using System.Xml.Linq;
using Error = System.ValueTuple<int, int, int, string>;

namespace ServiceStudio.ExpressionParser
{
    public static class SSExpressionParser
    {
        public static XElement Parse(string text, out string whitespaceAtTheEnd)
        {
            SSExpressionsLexer lexer = new SSExpressionsLexer(new AntlrInputStream(text));
            SSUnterminatedStringLiteralListener lexerErr = new SSUnterminatedStringLiteralListener();
            lexer.AddErrorListener(lexerErr);
            // Needed so tokens are SSTokens, because FormattingCharsBefore below casts to that
            // type.
            SSTokenFactory tokenFactory = new SSTokenFactory();
            lexer.TokenFactory = tokenFactory;
            CommonTokenStream commonTokenStream = new CommonTokenStream(lexer);

            SSExpressionsParser parser = new SSExpressionsParser(commonTokenStream);
            SSErrListener errListener = new SSErrListener();
            parser.AddErrorListener(errListener);

            SSExpressionsParser.StartContext parseTree = parser.start();
            SSExpressionsVisitor visitor = new SSExpressionsVisitor();
            XElement res = visitor.VisitStart(parseTree);
            if (lexerErr.Error != null && !res.IsErrorElement()) 
            {
                whitespaceAtTheEnd = "";
                return lexerErr.Error;
            }
            if (errListener.Error != null && !res.IsErrorElement()) 
            {
                whitespaceAtTheEnd = "";
                return errListener.Error;
            }

            // Trailing formatting comes from the last buffered token; the error returns above set
            // it to empty instead.
            var last = commonTokenStream.GetTokens().Last();
            whitespaceAtTheEnd = last.FormattingCharsBefore();

            return res;
        }
    }
}
