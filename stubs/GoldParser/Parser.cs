// Stand-in for the GOLD parsing engine: tokenizes text with a grammar's DFA and parses the tokens with its LALR
// tables, one step per Parse() call.
using System.Collections.Generic;
using System.IO;

namespace GoldParser
{
    public sealed class Parser
    {
        private struct Token
        {
            public Symbol Symbol;
            public string Text;
            public int Position;
        }

        private readonly Grammar grammar;
        private readonly string text;
        private int position;
        private readonly Stack<KeyValuePair<int, Symbol>> stack = new Stack<KeyValuePair<int, Symbol>>(); // LALR state, symbol
        private Token? input;
        private Token current;

        public Parser(TextReader source, Grammar grammar)
        {
            this.grammar = grammar;
            this.text = source.ReadToEnd();
            stack.Push(new KeyValuePair<int, Symbol>(grammar.InitialLalrState, null));
        }

        /// <summary>
        /// When set, reducing a rule whose only symbol is a nonterminal is not reported as a Reduction.
        /// </summary>
        public bool TrimReductions { get; set; }

        public Symbol TokenSymbol => current.Symbol;

        public string TokenText => current.Text;

        /// <summary>
        /// Offset, in characters from the start of the text, of the current token (or comment).
        /// </summary>
        public int TokenCharPosition => current.Position;

        /// <summary>
        /// The comment, delimiters included, after CommentBlockRead or CommentLineRead.
        /// </summary>
        public string CommentText { get; private set; }

        public ParseMessage Parse()
        {
            if (!grammar.IsLoaded)
            {
                return ParseMessage.NotLoadedError;
            }
            while (true)
            {
                if (input == null)
                {
                    Token token = NextToken();
                    switch (token.Symbol.SymbolType)
                    {
                        case SymbolType.WhiteSpace:
                            continue;
                        case SymbolType.CommentStart:
                            current = token;
                            return ReadBlockComment(token);
                        case SymbolType.CommentLine:
                            current = token;
                            while (position < text.Length && text[position] != '\r' && text[position] != '\n')
                            {
                                position++;
                            }
                            CommentText = text.Substring(token.Position, position - token.Position);
                            return ParseMessage.CommentLineRead;
                        case SymbolType.Error:
                            current = token;
                            return ParseMessage.LexicalError;
                        default:
                            input = token;
                            current = token;
                            return ParseMessage.TokenRead;
                    }
                }

                Token next = input.Value;
                int state = stack.Peek().Key;
                if (state < 0 || state >= grammar.LalrStates.Length || grammar.LalrStates[state] == null)
                {
                    return ParseMessage.InternalError;
                }
                if (!grammar.LalrStates[state].TryGetValue(next.Symbol.Index, out Grammar.LalrAction action))
                {
                    current = next;
                    return ParseMessage.SyntaxError;
                }
                switch (action.Type)
                {
                    case Grammar.LalrActionType.Accept:
                        return ParseMessage.Accept;
                    case Grammar.LalrActionType.Shift:
                        stack.Push(new KeyValuePair<int, Symbol>(action.Target, next.Symbol));
                        input = null;
                        continue;
                    // A reduction here keeps only the rule's head and new state on the stack, so a
                    // caller learns that a rule was reduced but not which rule or which tokens it
                    // covered. The GOLD engine, by contrast, lets the caller read the reduced rule
                    // and its tokens.
                    case Grammar.LalrActionType.Reduce:
                    {
                        Grammar.Rule rule = grammar.Rules[action.Target];
                        for (int i = 0; i < rule.Symbols.Length; i++)
                        {
                            stack.Pop();
                        }
                        int top = stack.Peek().Key;
                        if (!grammar.LalrStates[top].TryGetValue(rule.Head.Index, out Grammar.LalrAction jump) || jump.Type != Grammar.LalrActionType.Goto)
                        {
                            return ParseMessage.InternalError;
                        }
                        stack.Push(new KeyValuePair<int, Symbol>(jump.Target, rule.Head));
                        bool trimmed = TrimReductions && rule.Symbols.Length == 1 && rule.Symbols[0].SymbolType == SymbolType.NonTerminal;
                        if (trimmed)
                        {
                            continue;
                        }
                        return ParseMessage.Reduction;
                    }
                    default:
                        return ParseMessage.InternalError;
                }
            }
        }

        /// <summary>
        /// Reads up to the matching comment end; block comments may nest.
        /// </summary>
        private ParseMessage ReadBlockComment(Token start)
        {
            int depth = 1;
            while (depth > 0)
            {
                Token token = NextToken();
                switch (token.Symbol.SymbolType)
                {
                    case SymbolType.End:
                        return ParseMessage.CommentError;
                    case SymbolType.CommentStart:
                        depth++;
                        break;
                    case SymbolType.CommentEnd:
                        depth--;
                        break;
                }
            }
            CommentText = text.Substring(start.Position, position - start.Position);
            return ParseMessage.CommentBlockRead;
        }

        /// <summary>
        /// The longest text from the current position that the DFA accepts; one character of the Error symbol when it
        /// accepts none; the End symbol at the end of the text.
        /// </summary>
        private Token NextToken()
        {
            int start = position;
            if (start >= text.Length)
            {
                return new Token { Symbol = grammar.EndSymbol, Text = string.Empty, Position = start };
            }
            int state = grammar.InitialDfaState;
            Symbol accepted = null;
            int acceptedLength = 0;
            for (int i = start; i < text.Length; i++)
            {
                int target = Edge(grammar.DfaStates[state], text[i]);
                if (target < 0)
                {
                    break;
                }
                state = target;
                if (grammar.DfaStates[state].Accept != null)
                {
                    accepted = grammar.DfaStates[state].Accept;
                    acceptedLength = i + 1 - start;
                }
            }
            if (accepted == null)
            {
                accepted = grammar.ErrorSymbol;
                acceptedLength = 1;
            }
            position = start + acceptedLength;
            return new Token { Symbol = accepted, Text = text.Substring(start, acceptedLength), Position = start };
        }

        /// <summary>
        /// The edge whose character set holds the character; for a grammar that ignores case, the other case is
        /// tried when no set holds the character as written.
        /// </summary>
        private int Edge(Grammar.DfaState state, char c)
        {
            int target = FindEdge(state, c);
            if (target < 0 && !grammar.CaseSensitive)
            {
                char other = char.IsUpper(c) ? char.ToLowerInvariant(c) : char.ToUpperInvariant(c);
                if (other != c)
                {
                    target = FindEdge(state, other);
                }
            }
            return target;
        }

        private int FindEdge(Grammar.DfaState state, char c)
        {
            foreach (var edge in state.Edges)
            {
                if (grammar.CharSets[edge.Key].IndexOf(c) >= 0)
                {
                    return edge.Value;
                }
            }
            return -1;
        }
    }
}
