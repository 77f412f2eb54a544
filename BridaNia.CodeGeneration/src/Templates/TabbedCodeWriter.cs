using System;
using System.IO;

namespace BridaNia.CodeGeneration.Templates {
    /// <summary>
    /// A <see cref="TabbedTextWriter"/> that also indents the code it lays out: one tab more after each
    /// '{' and one less from each closing '}' on. The indentation given in the template is dropped, so the
    /// output is indented by the braces alone.
    /// </summary>
    public class TabbedCodeWriter : TabbedTextWriter {

        private const string IndentText = "\t";

        private int indent = 0;

        public TabbedCodeWriter(TextWriter tw) : base(tw) {
        }

        protected override void incIndent() {
            indent++;
        }

        protected override void decIndent() {
            if (indent > 0) {
                indent--;
            }
        }

        protected override void setIndent(int newIndent) {
            indent = Math.Max(0, newIndent);
        }

        protected override int getIndentLen() {
            return indent * IndentText.Length;
        }

        protected override void writeIndent() {
            for (int level = 0; level < indent; level++) {
                innerWriter.Write(IndentText);
            }
        }

        protected override void AddToken(string token, BreakType breakType) {
            if (breakType != BreakType.Normal) {
                base.AddToken(token, breakType);
                return;
            }
            string trimmed = token.Trim();
            // "}", "})" and "};" close a block: the line they start is already at the outer level.
            if (trimmed.StartsWith("}")) {
                decIndent();
            }
            base.AddToken(token, breakType);
            if (trimmed == "{") {
                incIndent();
            }
        }
    }
}
