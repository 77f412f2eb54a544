/*
 * Helpers for reading SSToken formatting text, shifted token positions, and operator names indexed
 * by token type.
 */
using Antlr4.Runtime;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ExpressionParser
{
    public static class TokenExtensions
    {
        public static string FormattingCharsBefore(this IToken token)
        {
            var formattingBefore = ((SSToken)token).FormattingCharsBefore;

            if (!formattingBefore.IsNullOrEmpty())
                return formattingBefore;

            return "";
        }
        /// <summary>
        /// Example: a token spanning zero-based indexes 0 to 2 yields start 1 and stop 4.
        /// </summary>
        public static int SSStartIndex(this IToken token) => token.StartIndex + 1;
        public static int SSStopIndex(this IToken token) => token.StopIndex + 2;

        public static string ResolveOpName(this IToken tokenType)
        {
            return SSExpressionsLexer.OperatorNames[tokenType.Type];
        }
    }
}
