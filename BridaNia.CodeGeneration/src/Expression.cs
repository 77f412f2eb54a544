using System;
using System.IO;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// Represents an expression and provides the appropriate methods to convert this expression to a statement.
    /// </summary>
    public class Expression : AbstractCodeFragment
    {

        /// <summary>
        /// Built with a null writer, so IsNop is true and FilterEmpty removes it.
        /// </summary>
        public static readonly Expression NOP = new Expression(null);

        internal Expression(Action<TextWriter> writeCode) : base(writeCode) { }

        public Statement ToStatement()
        {
            return ToStatement(true);
        }

        public Statement ToStatement(bool appendTerminator)
        {
            // The statement reuses this expression's writer, so both emit the same code;
            // appendTerminator is only passed through.
            return new Statement(writeCode, appendTerminator);
        }


        /// <summary>
        /// <para>Use this as a standard method of creating NEW custom expressions that cannot be represented in an other way.</para>
        /// <para>This approach is better than writing strings directly since it allows us to have expression based code.</para>
        /// <para>Do not use the '+' positive (or negative) sign when generating expression since we want to prevent possible</para>
        /// <para>conflicts with the expression generation algorithms.</para>
        /// </summary>
        /// <param name="expressionCode"></param>
        /// <returns></returns>
        [System.Obsolete("Do not use this method for new constructions. This is used only for legacy code that was not converted yet. Use the appropriate method from the code factory.")]
        public static Expression FromString(string expressionCode)
        {
            return new Expression(writer => writer.Write(expressionCode));
        }

        public override bool Equals(object obj)
        {
            // Equality is by generated text, so any object whose ToString matches counts as equal,
            // and both sides run their writers on each comparison.
            return obj != null && obj.ToString().Equals(ToString());
        }

        public override int GetHashCode()
        {
            // Hashes the same generated text that Equals compares, so the two stay consistent.
            return ToString().GetHashCode();
        }
    }
}
