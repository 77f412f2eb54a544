/*
 * Wraps a text writer so that writes, flushes, encoding and ToString all go to the inner writer,
 * and its first Close flushes and then reports the associated variable name through a callback.
 * TextTemplate.GetWriter hands these out with its CloseWriter method as the callback, so closing
 * or disposing the writer is what marks a variable's content as finished. The inner writer itself
 * is never closed here. A flag makes later Close and Dispose calls do nothing.
 */
using System;
using System.IO;
using System.Text;

namespace BridaNia.CodeGeneration.Templates
{
    public class TemplateWriter : TextWriter, IDisposable
    {
        /// <summary>
        /// Receives the variable name that was passed to the constructor.
        /// </summary>
        public delegate void CloseWriterDelegate(string var);

        /// <summary>
        /// Set only after the callback returns, so if the callback throws, a later Close tries
        /// again.
        /// </summary>
        private bool _closed;
        private TextWriter _innerWriter;
        private CloseWriterDelegate _closeWriterDelegate;
        private string _associatedVar;

        /// <summary>
        /// Used both over the template's own output writer, when text is streamed in place, and
        /// over a private StringWriter buffer.
        /// </summary>
        public TemplateWriter(TextWriter writer, CloseWriterDelegate closeWriter, string var)
        {
            _innerWriter = writer;
            _closeWriterDelegate = closeWriter;
            _associatedVar = var;
        }

        public override Encoding Encoding => _innerWriter.Encoding;

        public override void Flush() => _innerWriter.Flush();

        /// <summary>
        /// Flushes before calling back so the inner writer holds every written character by the
        /// time the template reacts to the close.
        /// </summary>
        public override void Close()
        {
            if (!_closed)
            {
                Flush();
                _closeWriterDelegate(_associatedVar);
                _closed = true;
            }
        }

        /// <summary>
        /// With a StringWriter inside, this returns the buffered text.
        /// </summary>
        public override string ToString() =>_innerWriter.ToString();

        public override void Write(char c) => _innerWriter.Write(c);

        public override void Write(char[] c) => _innerWriter.Write(c);

        public override void Write(char[] c, int a, int b) => _innerWriter.Write(c, a, b);

        public override void Write(decimal d) => _innerWriter.Write(d);

        public override void Write(double d) => _innerWriter.Write(d);

        public override void Write(float f) => _innerWriter.Write(f);

        public override void Write(int i) => _innerWriter.Write(i);

        public override void Write(long l) => _innerWriter.Write(l);

        public override void Write(object o) => _innerWriter.Write(o);

        public override void Write(string s) => _innerWriter.Write(s);

        public override void Write(string s, object o) => _innerWriter.Write(s, o);

        public override void Write(string s, object o1, object o2) => _innerWriter.Write(s, o1, o2);

        public override void Write(string s, object o1, object o2, object o3) => _innerWriter.Write(s, o1, o2, o3);

        public override void Write(string s, params object[] o) => _innerWriter.Write(s, o);

        public override void Write(uint i) => _innerWriter.Write(i);

        public override void Write(ulong l) => _innerWriter.Write(l);

        public override void WriteLine() => _innerWriter.WriteLine();

        public override void WriteLine(bool b) => _innerWriter.WriteLine(b);

        public override void WriteLine(char c) => _innerWriter.WriteLine(c);

        public override void WriteLine(char[] c) => _innerWriter.WriteLine(c);

        public override void WriteLine(char[] c, int a, int b) => _innerWriter.WriteLine(c, a, b);

        public override void WriteLine(decimal d) => _innerWriter.WriteLine(d);

        public override void WriteLine(double d) => _innerWriter.WriteLine(d);

        public override void WriteLine(float f) => _innerWriter.WriteLine(f);

        public override void WriteLine(int i) => _innerWriter.WriteLine(i);

        public override void WriteLine(long l) => _innerWriter.WriteLine(l);

        public override void WriteLine(object o) => _innerWriter.WriteLine(o);

        public override void WriteLine(string s) => _innerWriter.WriteLine(s);

        public override void WriteLine(string s, object o) => _innerWriter.WriteLine(s, o);

        public override void WriteLine(string s, object o1, object o2) => _innerWriter.WriteLine(s, o1, o2);

        public override void WriteLine(string s, object o1, object o2, object o3) => _innerWriter.WriteLine(s, o1, o2, o3);

        public override void WriteLine(string s, params object[] o) => _innerWriter.WriteLine(s, o);

        public override void WriteLine(uint i) => _innerWriter.WriteLine(i);

        public override void WriteLine(ulong l) => _innerWriter.WriteLine(l);

        #region IDisposable

        /// <summary>
        /// Because the class lists IDisposable again, a using block over a TextWriter reference
        /// calls this method instead of TextWriter.Dispose, so disposal reports the variable
        /// through Close.
        /// </summary>
        void IDisposable.Dispose()
        {
            // This class Close() is safe to call multiple times.
            if (!_closed)
            {
                Close();
            }
        }

        #endregion
    }
}
