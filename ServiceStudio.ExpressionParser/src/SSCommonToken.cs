/*
 * CommonToken subclass that carries an extra FormattingCharsBefore string, plus a factory that
 * makes the lexer emit it. TokenExtensions.FormattingCharsBefore casts tokens to SSToken, so this
 * factory must be installed on any lexer whose tokens reach that method.
 */
using System;
using Antlr4.Runtime;

namespace ServiceStudio.ExpressionParser
{
    public class SSToken : CommonToken
    {
        public string FormattingCharsBefore { get; set; }

        public SSToken(int type, string text): base(type, text)
        {

        }
        public SSToken (Tuple<ITokenSource, ICharStream> source, int type, int channel, int start, int stop): base(source, type, channel, start, stop)
        {
        }

        /// <summary>
        /// Copies only source, type, channel and index range; text, line, column and
        /// FormattingCharsBefore are not carried over.
        /// </summary>
        public SSToken(IToken tok): this(new Tuple<ITokenSource, ICharStream>(tok.TokenSource, tok.InputStream), tok.Type, tok.Channel, tok.StartIndex, tok.StopIndex)
        {
        }

        public override string ToString()
        {
            return base.ToString() + "   FormattingBefore: \"" + FormattingCharsBefore + "\"";
        }
    }

    public class SSTokenFactory : CommonTokenFactory
    {
        public override CommonToken Create(Tuple<ITokenSource, ICharStream> source, int type, string text,
            int channel, int start, int stop,
            int line, int charPositionInLine)
        {
            return new SSToken(source, type, channel, start, stop)
            {
                Line = line,
                Text = text,
                Column = charPositionInLine,
            };
        }
    }
}
