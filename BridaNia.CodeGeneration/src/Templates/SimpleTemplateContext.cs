using System;
using System.IO;

namespace BridaNia.CodeGeneration.Templates {

    /// <summary>
    /// A simple template context with basic functionality, to be extended by specific generator implementations.
    /// </summary>
    public abstract class SimpleTemplateContext : BaseTemplateContext {

        private readonly string outputDir;

        protected SimpleTemplateContext() : this(null) {
        }

        protected SimpleTemplateContext(string outputDir) {
            this.outputDir = outputDir;
        }

        /// <summary>
        /// A context built without an output directory can fill templates but cannot create files.
        /// </summary>
        public override TextWriter OpenFileStream(string targetFileName) {
            if (this.outputDir == null) {
                throw new InvalidOperationException("No output directory was set, cannot dump files...");
            }
            // CreateText overwrites any existing file at that path.
            return File.CreateText(Path.Combine(this.outputDir, targetFileName));
        }
    }
}
