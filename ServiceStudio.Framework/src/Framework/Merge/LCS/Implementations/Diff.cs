using System;

namespace ServiceStudio.Framework.Merge.LCS.Implementations
{
    /// <summary>
    /// Class representing one diff operation.
    /// </summary>
    public class Diff
    {
        /// <summary>
        /// One of: INSERT, DELETE or EQUAL.
        /// </summary>
        public Operation operation;

        /// <summary>
        /// The text associated with this diff operation.
        /// </summary>
        public String text;

        /// <summary>
        /// Constructor.  Initializes the diff with the provided values.
        /// </summary>
        /// <param name="operation">One of INSERT, DELETE or EQUAL.</param>
        /// <param name="text">The text being applied.</param>
        public Diff(Operation operation, String text)
        {
            // Construct a diff with the specified operation and text.
            this.operation = operation;
            // The text is stored as passed; a null text makes ToString and GetHashCode throw.
            this.text = text;
        }


        /// <summary>
        /// Display a human-readable version of this Diff.
        /// </summary>
        /// <returns>A string representation.</returns>
        public override string ToString()
        {
            // Newlines are shown as pilcrows so a diff reads on one line.
            string prettyText = this.text.Replace('\n', '\u00b6');
            return "Diff(" + this.operation + ",\"" + prettyText + "\")";
        }


        /// <summary>
        /// Equality is by value: two diffs with the same operation and text are equal even when
        /// they are different instances.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to Diff return false.
            Diff p = obj as Diff;
            if ((System.Object)p == null)
            {
                return false;
            }

            // Return true if the fields match.
            return (p.operation == this.operation) && (p.text == this.text);
        }

        public bool Equals(Diff obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // Return true if the fields match.
            return (obj.operation == this.operation) && (obj.text == this.text);
        }

        /// <summary>
        /// XOR of the text and operation hashes, so diffs equal by Equals share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.text.GetHashCode() ^ this.operation.GetHashCode();
        }
    }
}
