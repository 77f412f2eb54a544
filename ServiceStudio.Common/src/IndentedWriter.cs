using System;
using System.Collections.Generic;
using System.IO;

namespace ServiceStudio.Common {
    /// <summary>
    /// Adds the current indent before the first write on each line. Indent levels stack, so each
    /// level is the whole prefix.
    /// </summary>
    public class IndentedWriter : IDisposable {
        private TextWriter innerWriter;
        private Stack<string> indents = new Stack<string>();
        private bool inLineBeginning = true;

        public IndentedWriter(TextWriter innerWriter) {
            this.innerWriter = innerWriter;
        }

        public void IncrIndent() {
            IncrIndent("  ");
        }

        public void IncrIndent(string indent) {
            if (indents.Count == 0) {
                indents.Push(indent);
            } else {
                // Each level stores the full prefix: pushing "  " twice gives "    " on top.
                indents.Push(indents.Peek() + indent);
            }
        }

        public void DecrIndent() {
            // Extra decrements are ignored, so unbalanced calls never throw.
            if (indents.Count != 0) {
                indents.Pop();
            }
        }

        public void Write(string str, params object[] args) {
            // Write does not end a line, so following writes on the same line get no extra indent.
            WriteIndent();
            // Without arguments the text is written as it is, not read as a format.
            if (args.Length == 0) innerWriter.Write(str); else innerWriter.Write(str, args);
        }

        public void WriteLine(string str, params object[] args) {
            WriteIndent();
            // The inner writer's newline ends the line. The flag makes the next write start with
            // an indent again. Without arguments the text is written as it is, not read as a
            // format.
            if (args.Length == 0) innerWriter.WriteLine(str); else innerWriter.WriteLine(str, args);
            inLineBeginning = true;
        }

        public void WriteLine() {
            WriteLine(String.Empty);
        }

        public void WriteLine(object obj) {
            WriteLine("{0}", obj == null ? String.Empty : obj.ToString());
        }

        private void WriteIndent() {
            if (inLineBeginning) {
                if (indents.Count != 0) {
                    innerWriter.Write(indents.Peek());
                }
                inLineBeginning = false;
            }
        }

        /// <summary>
        /// Disposing this writer also disposes the inner writer it wraps.
        /// </summary>
        public void Dispose() {
            innerWriter.Dispose();
        }
    }
}
