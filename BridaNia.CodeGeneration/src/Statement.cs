using System;
using System.IO;

namespace BridaNia.CodeGeneration {

    /// <summary>
    /// <p>
    /// Represents <a href="http://en.wikipedia.org/wiki/Statement_(programming)">statements</a> in the AST for a given language.
    /// </p>
    /// <p>
    /// Ideally represents only legal statements in the target language (for example, in JavaScript an instance of this class
    /// represents either a <a href="http://en.wikipedia.org/wiki/Programming_idiom#Simple_statement_or_block">simple</a>
    /// or <a href="http://en.wikipedia.org/wiki/Programming_idiom#Compound_statement">compound</a> statement).
    /// </p>
    /// <p>
    /// Although it's the intention that statements represent a valid statement in the AST, this is not checked/ensured by this class.
    /// Each language specific factory is responsible for using only valid code fragments when creating new instances.
    /// It will typically also be a good practice to make the individual <code>ToString()</code> methods return only valid code
    /// of the given type.
    /// </p>
    /// </summary>
    public class Statement : AbstractCodeFragment {


        /// <summary>
        /// This is the <a href="http://en.wikipedia.org/wiki/NOP">NOP</a> (a no-op) statement.
        /// A no-op is a statement that is guaranteed to produce no code when printed.
        /// </summary>
        public static readonly Statement NOP = new Statement((Action<TextWriter> )null);


        private readonly bool appendTerminator;

        internal Statement(Action<TextWriter> writeCode) : this(writeCode, true) { }

        internal Statement(Action<TextWriter> writeCode, bool appendTerminator) : base(writeCode) {
            this.appendTerminator = appendTerminator;
        }

        /// <summary>
        /// A NOP statement writes nothing at all, not even the newline, so it can be dropped into
        /// any statement list without leaving blank lines.
        /// </summary>
        public override void Flush(TextWriter writer) {
            if (IsNop) {
                return;
            }
            base.Flush(writer);
            // Statements built from a writer or string carry their own terminator, so only
            // factory-built statements get the ';' appended here.
            if (appendTerminator) {
                writer.Write(';');
            }
            // Every non-NOP statement ends its own line, so callers must not add a newline after
            // flushing.
            writer.WriteLine();
        }

        /// <summary>
        /// Transforms a statement in an expression. The opposite of <see cref="StatementFactory.FromExpression(Expression)"/>
        /// </summary>
        /// <returns>the freshly-constructed <see cref="Expression"/> object</returns>
        public Expression ToExpression() {
            // Reuses the same writer delegate, so the expression carries neither the terminator
            // nor the trailing newline.
            return new Expression(writeCode);
        }

        /// <summary>
        /// Creates a statement from a function that writes code directly into a writer
        /// </summary>
        /// <param name="writeCode">the function used to write the code</param>
        /// <returns>the freshly-constructed statement object</returns>
        public static Statement FromWriter(Action<TextWriter> writeCode) {
            // The writer is expected to emit any ';' itself; none is appended.
            return new Statement(writeCode, false);
        }

        [Obsolete("Do not use this method for new constructions. This is used only for legacy code that was not converted yet. Use the appropriate method from the code factory." )]
        public static Statement FromString(String statementCode) {
            return new Statement(delegate(TextWriter writer) {
                writer.Write(statementCode);
            }, false);
        }
    }
}
