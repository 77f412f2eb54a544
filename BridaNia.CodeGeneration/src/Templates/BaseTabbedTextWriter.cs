/*
 * Turns every string and char write into one of two abstract hooks: Write overloads reach Parse
 * and WriteLine overloads reach ParseLine. Null text becomes empty, and format overloads are
 * formatted first. A derived class must assign innerWriter before use, because it supplies
 * Encoding and receives Flush and Close.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BridaNia.CodeGeneration.Templates {

    /// <summary>
    /// A base class for tabbed text writers.
    /// </summary>
    public abstract class BaseTabbedTextWriter : TextWriter {

        // This is the initial capacity of the internal StringBuilder
        protected const int BUFFER_INITIAL_SIZE = 256;

        protected TextWriter innerWriter;

        public override System.Text.Encoding Encoding {
            get { return innerWriter.Encoding; }
        }

        protected abstract void Parse(string s);
        protected abstract void ParseLine(string s);

        protected BaseTabbedTextWriter() { }

        public override void Write(string s) {
            Parse(s ?? String.Empty);
        }

        public override void Write(string s, params object[] o) {
            Write(String.Format(s ?? String.Empty, o));
        }


        public override void WriteLine() {
            // Goes through WriteLine(string), so an empty line still reaches ParseLine and ends
            // the current line.
            WriteLine("");
        }

        public override void WriteLine(string s) {
            ParseLine(s ?? String.Empty);
        }

        public override void WriteLine(string s, params object[] o) {
            WriteLine(String.Format(s ?? String.Empty, o));
        }

        public override void Write(char c) {
            Write(c.ToString());
        }

        public override void WriteLine(char c) {
            WriteLine(c.ToString());
        }


        public void AddRange(IEnumerable<String> list) {
            foreach (string s in list) {
                WriteLine(s);
            }
        }

        public override void Flush() {
            innerWriter.Flush();
        }

        protected override void Dispose(bool disposing) {
            Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes Close run only once. Dispose calls Close, so disposing after an explicit Close
        /// neither flushes nor closes innerWriter again.
        /// </summary>
        private bool closed;

        public override void Close() {
            if (closed) {
                return;
            }
            closed = true;
            // Flush is virtual, so a derived class that buffers text writes it out before
            // innerWriter is closed.
            Flush();
            innerWriter.Close();
        }

        public override string ToString() {
            throw new InvalidOperationException("ToString() not supported in template writers");
        }

        protected TextWriter InnerWriter {
            get { return innerWriter; }
        }
    }
}
