// Stand-in for the GOLD parsing engine: a terminal or nonterminal of a compiled grammar.
namespace GoldParser
{
    public enum SymbolType
    {
        NonTerminal = 0,
        Terminal = 1,
        WhiteSpace = 2,
        End = 3,
        CommentStart = 4,
        CommentEnd = 5,
        CommentLine = 6,
        Error = 7
    }

    public sealed class Symbol
    {
        internal Symbol(int index, string name, SymbolType type)
        {
            Index = index;
            Name = name;
            SymbolType = type;
        }

        public int Index { get; }
        public string Name { get; }
        public SymbolType SymbolType { get; }

        /// <summary>
        /// The name as grammars write it: &lt;Name&gt; for a nonterminal, a terminal as is when it is a plain word
        /// (SELECT, SimpleId) and in single quotes otherwise ('*'), any other kind in parentheses.
        /// </summary>
        public override string ToString()
        {
            switch (SymbolType)
            {
                case SymbolType.NonTerminal:
                    return "<" + Name + ">";
                case SymbolType.Terminal:
                    return IsPlainWord(Name) ? Name : "'" + Name + "'";
                default:
                    return "(" + Name + ")";
            }
        }

        private static bool IsPlainWord(string name)
        {
            if (name.Length == 0 || !char.IsLetter(name[0]))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '-' && c != '.')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
