/*
 * A template with no text of its own: the whole target file is written through the parameterless
 * GetWriter. Any use of a named variable marks the template invalid and throws.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;

namespace BridaNia.CodeGeneration.Templates {
    public class EmptyTemplate<TContext> : TextTemplate<TContext> where TContext : ITemplateContext {

        /// <summary>
        /// For a target of "out/app.js" the template name becomes "EmptyTemplate$app.js", since
        /// Path.GetFileName drops the directory.
        /// </summary>
        public EmptyTemplate(string targetFile, WriterType type, TContext context) : base("EmptyTemplate$" + Path.GetFileName(targetFile), targetFile, type, context) { }

        /// <summary>
        /// No resource is loaded; the name and writer are only stored for GetWriter and the error
        /// messages.
        /// </summary>
        protected override void CreateTextTemplate(string resourceName, TextWriter writer) {
            _templateName = resourceName;
            _innerWriter = writer;
        }

        public override bool IsAllWritten {
            get { return true; }
        }

        protected override void WriteAll() {
            // no template to write
        }

        /// <summary>
        /// _isValid is cleared before throwing, so the template stays invalid even if the caller
        /// catches the exception.
        /// </summary>
        public override void Set(string var, string text) {
            _isValid = false;
            throw new InvalidOperationException(String.Format("Template variables not supported: {0}/{1}", _templateName, var));
        }

        /// <summary>
        /// returns the same TextWriter
        /// </summary>
        public TextWriter GetWriter() {
            // Each call wraps the same _innerWriter in a new TemplateWriter with an empty variable
            // name.
            return new TemplateWriter(_innerWriter, _closeWriterDelegate, "");
        }

        public override TextWriter GetWriter(string var) {
            _isValid = false;
            throw new InvalidOperationException(String.Format("Template variables not supported: {0}/{1}", _templateName, var));
        }

        /// <summary>
        /// Only flushes; the underlying writer stays open.
        /// </summary>
        protected override void CloseWriter(string var) {
            _innerWriter.Flush();
        }
    }
}
