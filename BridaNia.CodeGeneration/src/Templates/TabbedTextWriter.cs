/*
 * Reformats code text on its way to innerWriter. It scans character by character and splits the
 * text into tokens at whitespace and punctuation. Tokens are written out again with single spaces
 * and a line break after braces, and long lines are wrapped at MaxLineLen. Scanner state (the
 * token in sb, the comment, string and escape flags, lastToken and outputLineLen) survives between
 * calls, so consecutive Write calls act as one continuous text. Parse and ParseLine split on '\n'
 * and run InnerWrite per line, which ends in AddToken.
 */
using System;
using System.IO;
using System.Text;

namespace BridaNia.CodeGeneration.Templates {
    public class TabbedTextWriter : BaseTabbedTextWriter {

        /// <summary>
        /// Holds the token being scanned; it is emitted and cleared at a separator, punctuation,
        /// string boundary or line end.
        /// </summary>
        protected StringBuilder sb = new StringBuilder(BUFFER_INITIAL_SIZE);

        /// <summary>
        /// Characters on the current output line, not counting indentation; doWriteLine resets it
        /// to 0, and willOverflow and the spacing rules read it.
        /// </summary>
        protected int outputLineLen = 0;
        /// <summary>
        /// Last non-empty Normal token written; string and comment-area tokens leave it unchanged.
        /// It decides whether the next token gets a space or a new line.
        /// </summary>
        protected string lastToken = "";

        /// <summary>
        /// Overflow limit in characters; the two-argument constructor replaces the default of 1500.
        /// </summary>
        protected readonly int MaxLineLen = 1500;

        public TabbedTextWriter(TextWriter tw) {
            innerWriter = tw;
        }

        public TabbedTextWriter(TextWriter tw, int maxLineLen) : this(tw) {
            this.MaxLineLen = maxLineLen;
        }

        /// <summary>
        /// Indentation hooks: here nothing is written and indentation counts as width 0. A derived
        /// class overriding writeIndent should also override getIndentLen so overflow checks match.
        /// </summary>
        protected virtual void incIndent() { }
        protected virtual void decIndent() { }
        protected virtual void setIndent(int newIndent) { }
        protected virtual int getIndentLen() { return 0; }
        protected virtual void writeIndent() { }

        /// <summary>
        /// The pending token in sb is emitted before the inner writer is flushed, so text from an
        /// unfinished Write is not lost; Close reaches this through its Flush call.
        /// </summary>
        public override void Flush() {
            doDumpSB();
            base.Flush();
        }

        /// <summary>
        /// Clearing inLineComment here ends a // comment: the comment text stays in sb until this
        /// dump at a line end or Flush.
        /// </summary>
        protected void doDumpSB()  {
            if (sb.Length > 0) {
                inLineComment = false;
                AddToken(sb.ToString());
                sb.Length = 0;
            }
        }

        protected void doWrite() {
            doWrite("");
        }

        protected void doWriteLine() {
            doWriteLine("");
        }

        /// <summary>
        /// Indentation is written only before the first non-empty text of a line.
        /// </summary>
        protected void doWrite(string s) {
            if (outputLineLen == 0 && s.Length > 0) {
                writeIndent();
            }
            innerWriter.Write(s);
            outputLineLen += s.Length;
        }

        protected void doWriteLine(string s){
            doWrite(s);
            innerWriter.WriteLine();
            outputLineLen = 0;
        }

        /// <summary>
        /// Example with MaxLineLen 1500 and no indent: 1490 characters on the line plus a
        /// 20-character token gives 1510 &gt; 1500, so it overflows.
        /// </summary>
        protected bool willOverflow(String token) {
            return (getIndentLen() + outputLineLen + token.Length) > MaxLineLen;
        }

        /// <summary>
        /// With MaxLineLen 10, 4 characters on the line and token "abcdefghij", the space left is
        /// 6. So begin plus "abcdef" ends the line, and "ghij" follows after warpedBegin. Only the
        /// token length is checked, not the prefix. With no space left, a line break comes first
        /// and the call repeats.
        /// </summary>
        protected void AddLineWrapped(String token, String begin, string warpedBegin) {
            if (willOverflow(token)) {

                int availableSpace = MaxLineLen - (getIndentLen() + outputLineLen);
                if (availableSpace > 0) {
                    doWrite(begin);
                    doWriteLine(token.Substring(0, availableSpace));
                    AddLineWrapped(token.Substring(availableSpace), warpedBegin, warpedBegin);

                } else {
                    doWriteLine();
                    AddLineWrapped(token, begin, warpedBegin);
                }
            } else {
                doWrite(begin);
                doWrite(token);
            }
        }

        /// <summary>
        /// token is the text after "///". A leading space is kept, otherwise one is inserted, so
        /// "///x" and "/// x" both come out as "/// x". Wrapped lines start with "/// ".
        /// </summary>
        protected void AddNDocLineComment(string token) {
            if (token.StartsWith(" ")) {
                AddLineWrapped(token.TrimEnd(), "///", "/// ");
            } else {
                AddLineWrapped(token.TrimEnd(), "/// ", "/// ");
            }
        }

        protected void AddLineComment(string token) {
            if (token.StartsWith(" ")) {
                AddLineWrapped(token.TrimEnd(), "//", "// ");
            } else {
                AddLineWrapped(token.TrimEnd(), "// ", "// ");
            }
        }

        protected void AddLineCommentArea(string token, bool indentText) {
            token = token.Trim();
            if (token.Length > 0) {
                if (token.StartsWith("*")) {
                    token = " " + token;
                } else {
                    if (!token.StartsWith("/*") & indentText) {
                        token = "   " + token;
                    }
                }
            }
            AddLineWrapped(token, "", "");
        }

        /// <summary>
        /// Tells AddToken how a token may be broken when it overflows; only Normal tokens take part
        /// in the spacing rules.
        /// </summary>
        protected enum BreakType {
            Normal,
            Comment,
            SingleQuotedString,
            VerbatimQuotedString,
            LiteralString
        }

        protected void AddToken(string token) {
            AddToken(token, BreakType.Normal);
        }

        protected virtual void AddToken(string token, BreakType breakType) {
            switch (breakType) {

                case BreakType.Comment:
                    AddLineCommentArea(token, this.inComment);
                    break;

                // Regular strings arrive one character or escape pair at a time. On overflow a
                // piece is closed with " + and reopened with " on the next line, turning the
                // literal into a concatenation. A piece that starts with a quote is written
                // unbroken.
                case BreakType.LiteralString:
                    if (willOverflow(token)) {
                        if (token[0] != '\"') {
                            doWriteLine("\" +");
                            doWrite("\"" + token);
                        } else {
                            doWrite(token);
                        }
                    } else {
                        doWrite(token);
                    }
                    break;

                // Character literals and single-quoted strings are never split.
                case BreakType.SingleQuotedString:
                    doWrite(token);
                    break;

                // Verbatim strings are split the same way but reopen with @"; the first piece,
                // which starts with @, is never split.
                case BreakType.VerbatimQuotedString:
                    if (willOverflow(token)) {
                        if (token[0] != '@') {
                            doWriteLine("\" +");
                            doWrite("@\"" + token);
                        } else {
                            doWrite(token);
                        }
                    } else {
                        doWrite(token);
                    }
                    break;

                // Normal tokens: on overflow a new line starts first; blank tokens are dropped
                // without touching lastToken.
                default:
                    if (willOverflow(token)) {
                        doWriteLine();
                        outputLineLen = 0;
                    }
                    token = token.Trim();
                    if (token != "") {
                        // After ; a space is added, and after {, } or }; the line ends. Nothing is
                        // added at a line start, so a brace followed by an explicit line break
                        // gives no blank line. Example: "a{b}c" comes out as "a {", "b }" and "c"
                        // on three lines.
                        if (outputLineLen != 0) {
                            switch (lastToken) {
                                case ";":
                                    doWrite(" ");
                                    break;
                                case "{":
                                case "}":
                                case "};":
                                    doWriteLine();
                                    break;
                            }
                        }

                        // These three attach to the previous text without a space. Comment tokens
                        // go to the comment writers, and any other token is preceded by a space
                        // unless it starts the line.
                        if (token == ";" || token == "(" || token == ")") {
                            doWrite(token);
                        } else if (token.StartsWith("///")) {
                            AddNDocLineComment(token.Substring(3));
                        } else if (token.StartsWith("//")) {
                            AddLineComment(token.Substring(2));
                        } else {
                            if (outputLineLen != 0) {
                                doWrite(" ");
                            }
                            doWrite(token);
                        }
                        lastToken = token;
                    }
                    break;
            }

        }

        /// <summary>
        /// InnerWrite's loop index, kept as a field so processNonStringChar can consume look-ahead
        /// characters that the loop then skips.
        /// </summary>
        private int i = 0;

        /// <summary>
        /// Scanner state kept between Write calls: an open // comment, an open block comment, and
        /// an open string and its kind.
        /// </summary>
        private bool inLineComment = false;
        private bool inComment = false;
        protected bool inString = false;
        protected bool stringIsVerbatimEscaped = false;
        protected bool stringIsSingleQuoted = false;
        /// <summary>
        /// Set after a backslash outside strings or inside a regular string, so the next character
        /// is taken as is.
        /// </summary>
        private bool literal = false;

        /// <summary>
        /// Handles one character outside strings and comments. Separators and punctuation close the
        /// token, quotes and @" open strings, / may open a comment or regular-expression literal,
        /// and other characters extend the token. line supplies look-ahead.
        /// </summary>
        protected void processNonStringChar(char c, String line) {
            if (!literal) {
                switch (c) {
                    // '\n' never arrives here because Parse and ParseLine split on it; a '\r' left
                    // from "\r\n" acts as a separator.
                    case '\t':
                    case '\r':
                    case ' ':
                        AddToken(sb.ToString());
                        sb.Length = 0;
                        break;

                    case '{':
                    case '}':
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                    case ',':
                    case ';':
                        AddToken(sb.ToString());
                        sb.Length = 0;
                        // "})" and "};" become single tokens, and i++ makes InnerWrite skip the
                        // second character. Only } and }; force a break after them, so "})" keeps
                        // the line going.
                        if (c == '}') {
                            if (line.Length > i + 1 && line[i + 1] == ')') {
                                AddToken("})");
                                i++;
                            } else if (line.Length > i + 1 && line[i + 1] == ';') {
                                AddToken("};");
                                i++;
                            } else {
                                AddToken("}");
                            }
                        } else {
                            AddToken(c.ToString());
                        }
                        break;

                    // The quote starts sb, so it is emitted together with the literal's first
                    // character.
                    case '\'':
                        AddToken(sb.ToString());
                        sb.Length = 0;
                        sb.Append('\'');
                        inString = true;
                        stringIsVerbatimEscaped = false;
                        stringIsSingleQuoted = true; ;
                        break;

                    // The escaped character is appended uninterpreted, so a backslash-quote stays
                    // inside the current token.
                    case '\\':
                        literal = true;
                        sb.Append(c);
                        break;

                    case '"':
                        AddToken(sb.ToString());
                        sb.Length = 0;
                        sb.Append('"');
                        inString = true;
                        stringIsVerbatimEscaped = false;
                        stringIsSingleQuoted = false; ;
                        break;

                    // Only @ followed directly by a double quote opens a verbatim string; i++
                    // skips that quote, which is already in sb.
                    case '@':
                        if (line.Length > i + 1 && line[i + 1] == '"') {
                            AddToken(sb.ToString());
                            sb.Length = 0;
                            sb.Append("@\"");
                            inString = true;
                            stringIsVerbatimEscaped = true;
                            stringIsSingleQuoted = false;
                            i++;
                        } else {
                            sb.Append("@");
                        }
                        break;

                    // Detect C/JS comments
                    case '/':
                        if (line.Length > i + 1) {
                            switch (line[i + 1]) {
                                case '*':
                                    this.inComment = true;
                                    AddToken(sb.ToString());

                                    // check for XMLDoc docstrings
                                    if (line.Length > i + 2 && line[i + 2] == '*') {
                                        AddToken("/**", BreakType.Comment);
                                        i += 2;
                                    } else {
                                        AddToken("/*", BreakType.Comment);
                                        i += 1;
                                    }

                                    sb.Length = 0;
                                    break;

                                // The rest of the line, // included, goes into sb and the loop
                                // ends. While inLineComment is set, later text joins it, until
                                // doDumpSB emits it for the // branch of AddToken.
                                case '/':
                                    if (!inLineComment) {
                                        AddToken(sb.ToString());
                                        sb.Length = 0;
                                    }
                                    inLineComment = true;
                                    sb.Append(line.Substring(i));
                                    i = line.Length;
                                    break;

                                default:
                                    // A / after a letter or digit is division. Otherwise the regex
                                    // looks for a regular-expression literal: characters or
                                    // bracketed classes up to a / not escaped by an odd number of
                                    // backslashes, then flags. On a match the whole literal,
                                    // spaces included, becomes one token, as with /a b/g, and i
                                    // lands on its last character.
                                    if (i <= 0 || !Char.IsLetterOrDigit(line[i - 1])) {
                                        // match regular expression literal according to JS grammar
                                        // not that this still allows for nonsensical constructs such as /[]/[][**/]/
                                        System.Text.RegularExpressions.Match regExpLit = System.Text.RegularExpressions.Regex.Match(line.Substring(i), @"^/([^\[]|(\[[^\]]*\]))*?(?<!\\)((?:\\\\)*)/\w*");
                                        if (regExpLit.Success) {
                                            sb.Append(line, i, regExpLit.Length);
                                            i = i + regExpLit.Length - 1;
                                            AddToken(sb.ToString());
                                            sb.Length = 0;
                                            break;
                                        }
                                    }
                                    sb.Append(c);
                                    break;
                            }

                        } else {
                            sb.Append(c);
                        }

                        break;

                    default:
                        sb.Append(c);
                        break;
                }
            } else { // !literal
                // The character after a backslash is kept as is, which ends the escape.
                sb.Append(c);
                literal = false;
            }
        }


        /// <summary>
        /// Scans one segment without '\n'. An open string, comment or pending token left at its end
        /// carries into the next call.
        /// </summary>
        protected void InnerWrite(string s) {
            String line = s;

            for (i = 0; i < line.Length; i++) {
                char c = line[i];

                if (this.inLineComment) {
                    // if we're in a line comment no modifications are to be made
                    sb.Append(line.Substring(i));
                    i = line.Length;
                } else if (this.inComment) {
                    // inside a comment, only detect comment endings
                    int tokenPos = line.IndexOf("*/", i);

                    if (tokenPos != -1) {
                        this.inComment = false;
                        sb.Append(line.Substring(i, tokenPos - i + 2)); // insert close comment and spaces 

                        if (line.IndexOf("/*") == -1) {
                            AddLineCommentArea(sb.ToString(), true);
                        }
                        else {
                            AddLineCommentArea(sb.ToString(), false);    
                        }
                        sb.Length = 0;
                        i = tokenPos + 1;
                    } else {
                        // No end marker: the rest of the segment is written as a comment line and
                        // comment mode continues into the next segment.
                        String commentLine = line.Substring(i);
                        sb.Append(commentLine);
                            
                        if(line.IndexOf("/*") == -1) {
                            AddLineCommentArea(sb.ToString(), true);
                        }
                        else {
                            AddLineCommentArea(sb.ToString(), false);    
                        }
                        sb.Length = 0;
                        i = line.Length;
                    }
                } else if (!inString) {
                    // if not in a string, we should do string detection and handle the current char
                    processNonStringChar(c, line);
                } else { // we're in a string
                    // Verbatim string: a doubled quote is kept as one pair and a single quote ends
                    // the string; backslashes have no meaning here.
                    if (stringIsVerbatimEscaped) {
                        if (line[i] == '\"') {
                            if (line.Length > i + 1) {
                                if (line[i + 1] == '\"') {
                                    sb.Append("\"\"");
                                    i++;
                                } else {
                                    sb.Append('\"');
                                    this.inString = false;
                                    this.stringIsVerbatimEscaped = false;
                                }
                            } else {
                                sb.Append(line[i]);
                                inString = false;
                                stringIsVerbatimEscaped = false;
                            }
                        } else {
                            sb.Append(line[i]);
                        }

                        // Each character or pair is emitted at once, so the overflow logic can
                        // split the literal between any two of them.
                        AddToken(sb.ToString(), BreakType.VerbatimQuotedString);
                        sb.Length = 0;
                    } else {
                        // regular string - look for end
                        if (stringIsSingleQuoted) {
                            // Single-quoted: '' and backslash escapes are kept as pairs, and a
                            // lone quote ends the literal.
                            switch (line[i]) {
                                case '\'':
                                    if (line.Length > i + 1) {
                                        if (line[i + 1] == '\'') {
                                            sb.Append("''");
                                            i++;
                                        } else {
                                            sb.Append('\'');
                                            this.inString = false;
                                            this.stringIsSingleQuoted = false;
                                        }
                                    } else {
                                        sb.Append(line[i]);
                                        this.inString = false;
                                        this.stringIsSingleQuoted = false;
                                    }
                                    break;

                                case '\\':
                                    if (line.Length > i + 1) {
                                        sb.Append(line[i]);
                                        sb.Append(line[i + 1]);
                                        i++;
                                    } else {
                                        sb.Append(line[i]);
                                    }
                                    break;

                                default:
                                    sb.Append(line[i]);
                                    break;
                            }

                            AddToken(sb.ToString(), BreakType.SingleQuotedString);
                            sb.Length = 0;
                        } else {
                            // Regular string: a backslash sets literal so the escape and its
                            // character are emitted as one piece; the closing quote ends the
                            // string.
                            if (!literal) {
                                switch (line[i]) {
                                    case '"':
                                        sb.Append('\"');
                                        AddToken(sb.ToString(), BreakType.LiteralString);
                                        sb.Length = 0;
                                        this.inString = false;
                                        break;

                                    case '\\':
                                        literal = true;
                                        sb.Append(line[i]);
                                        break;

                                    default:
                                        sb.Append(line[i]);
                                        AddToken(sb.ToString(), BreakType.LiteralString);
                                        sb.Length = 0;
                                        break;
                                }
                            } else {
                                sb.Append(line[i]);
                                AddToken(sb.ToString(), BreakType.LiteralString);
                                sb.Length = 0;
                                literal = false;
                            }
                        }
                    }
                }
            }
            // Only append a whitespace if we don't have anything to joing together with it.
            if ( (!inString && !this.inLineComment && !String.IsNullOrEmpty(s) && !Char.IsLetterOrDigit(s[s.Length - 1]) && s[s.Length - 1] != '.' && s[s.Length - 1]!='_' && s[s.Length-1] != ')' ) ) {
                // If the segment ends in anything but a letter, digit, '.', '_' or ')', a space is
                // fed in to close the pending token. Otherwise the token stays open for the next
                // Write, so Write("ab") then Write("cd") gives the one token "abcd".
                processNonStringChar(' ', line);
            }
        }

        /// <summary>
        /// Each segment but the last is written, its token emitted and the line ended. The last
        /// gets no line break, so a following Write continues it: "a\nb" writes "a" and a line
        /// break and leaves "b" pending.
        /// </summary>
        protected override void Parse(string s) {
            if (s.IndexOf('\n') != -1) {
                string[] lines = s.Split('\n');

                if (lines.Length != 0) {
                    for (int i = 0; i < (lines.Length - 1); i++) {
                        InnerWrite(lines[i]);
                        doDumpSB();
                        doWriteLine();
                    }

                    InnerWrite(lines[lines.Length-1]);
                }
            } else {
                InnerWrite(s);
            }
        }

        /// <summary>
        /// Like Parse, but every segment, including the last, ends with a line break. For an empty
        /// string this just emits the pending token and ends the line.
        /// </summary>
        protected override void ParseLine(string s) {
            if (s.IndexOf('\n') != -1) {

                string[] lines = s.Split('\n');
                foreach (string line in lines) {
                    InnerWrite(line);
                    doDumpSB();
                    doWriteLine();
                }

            } else {
                InnerWrite(s);
                doDumpSB();
                doWriteLine();
            }

        }

    }
}
