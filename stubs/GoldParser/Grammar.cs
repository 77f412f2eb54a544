// Stand-in for the GOLD parsing engine: the tables of a compiled grammar, read from a .cgt file of version 1
// ("GOLD Parser Tables/v1.0"): symbols, character sets, rules, the DFA of the tokenizer and the LALR states.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GoldParser
{
    public sealed class Grammar
    {
        private const string Header = "GOLD Parser Tables/v1";

        internal enum LalrActionType { Shift = 1, Reduce = 2, Goto = 3, Accept = 4 }

        internal struct LalrAction
        {
            public LalrActionType Type;
            public int Target;
        }

        internal sealed class Rule
        {
            public Symbol Head;
            public Symbol[] Symbols;
        }

        internal sealed class DfaState
        {
            public Symbol Accept;
            public readonly List<KeyValuePair<int, int>> Edges = new List<KeyValuePair<int, int>>(); // char set -> state
        }

        internal Symbol[] Symbols = new Symbol[0];
        internal string[] CharSets = new string[0];
        internal Rule[] Rules = new Rule[0];
        internal DfaState[] DfaStates = new DfaState[0];
        internal Dictionary<int, LalrAction>[] LalrStates = new Dictionary<int, LalrAction>[0];
        internal int InitialDfaState;
        internal int InitialLalrState;
        internal bool CaseSensitive;
        internal Symbol EndSymbol;
        internal Symbol ErrorSymbol;

        public Grammar(BinaryReader reader)
        {
            if (!ReadString(reader).StartsWith(Header, StringComparison.Ordinal))
            {
                throw new InvalidDataException("Not a compiled grammar table of version 1.");
            }
            var lalrRows = new List<KeyValuePair<int, Dictionary<int, LalrAction>>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                if (reader.ReadByte() != 'M')
                {
                    throw new InvalidDataException("Bad record in compiled grammar table.");
                }
                var entries = new List<object>();
                int count = reader.ReadUInt16();
                for (int i = 0; i < count; i++)
                {
                    entries.Add(ReadEntry(reader));
                }
                ReadRecord(entries);
            }
            EndSymbol = Array.Find(Symbols, s => s != null && s.SymbolType == SymbolType.End) ?? new Symbol(-1, "EOF", SymbolType.End);
            ErrorSymbol = Array.Find(Symbols, s => s != null && s.SymbolType == SymbolType.Error) ?? new Symbol(-1, "Error", SymbolType.Error);
        }

        public bool IsLoaded => DfaStates.Length > 0 && LalrStates.Length > 0;

        private void ReadRecord(List<object> e)
        {
            switch ((char)(byte)e[0])
            {
                case 'P': // name, version, author, about, case sensitive, start symbol
                    // Only the case flag is kept from the parameter record in this stub. The name,
                    // version, author, about text and start symbol are read and then dropped,
                    // while the GOLD engine keeps them as properties of the grammar.
                    CaseSensitive = (bool)e[5];
                    break;
                case 'T': // counts of symbols, character sets, rules, DFA states, LALR states
                    Symbols = new Symbol[(int)e[1]];
                    CharSets = new string[(int)e[2]];
                    Rules = new Rule[(int)e[3]];
                    DfaStates = new DfaState[(int)e[4]];
                    LalrStates = new Dictionary<int, LalrAction>[(int)e[5]];
                    break;
                case 'I':
                    InitialDfaState = (int)e[1];
                    InitialLalrState = (int)e[2];
                    break;
                case 'S':
                    Symbols[(int)e[1]] = new Symbol((int)e[1], (string)e[2], (SymbolType)(int)e[3]);
                    break;
                case 'C':
                    CharSets[(int)e[1]] = (string)e[2];
                    break;
                case 'R': // index, head, (empty), symbols
                {
                    var rule = new Rule { Head = Symbols[(int)e[2]], Symbols = new Symbol[e.Count - 4] };
                    for (int i = 4; i < e.Count; i++)
                    {
                        rule.Symbols[i - 4] = Symbols[(int)e[i]];
                    }
                    Rules[(int)e[1]] = rule;
                    break;
                }
                case 'D': // index, accepts, accepted symbol, (empty), then (char set, target, (empty))*
                {
                    var state = new DfaState { Accept = (bool)e[2] ? Symbols[(int)e[3]] : null };
                    for (int i = 5; i + 1 < e.Count; i += 3)
                    {
                        state.Edges.Add(new KeyValuePair<int, int>((int)e[i], (int)e[i + 1]));
                    }
                    DfaStates[(int)e[1]] = state;
                    break;
                }
                case 'L': // index, (empty), then (symbol, action, target, (empty))*
                {
                    var actions = new Dictionary<int, LalrAction>();
                    for (int i = 3; i + 2 < e.Count; i += 4)
                    {
                        actions[(int)e[i]] = new LalrAction { Type = (LalrActionType)(int)e[i + 1], Target = (int)e[i + 2] };
                    }
                    LalrStates[(int)e[1]] = actions;
                    break;
                }
            }
        }

        private static object ReadEntry(BinaryReader reader)
        {
            switch ((char)reader.ReadByte())
            {
                case 'E':
                    return null;
                case 'B':
                    return reader.ReadByte() != 0;
                case 'b':
                    return reader.ReadByte();
                case 'I':
                    return (int)reader.ReadUInt16();
                case 'S':
                    return ReadString(reader);
                default:
                    throw new InvalidDataException("Bad entry in compiled grammar table.");
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            var text = new StringBuilder();
            for (char c = (char)reader.ReadUInt16(); c != '\0'; c = (char)reader.ReadUInt16())
            {
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
