using System;
using System.IO;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration.Templates {

    public abstract class BaseTemplateContext : ITemplateContext {

        public abstract TextWriter OpenFileStream(string targetFileName);

        /// <summary>
        /// Resource names use dots, so "a/b.js" under namespace N becomes "N.a.b.js"; the namespace
        /// is the runtime type's, not this base class's.
        /// </summary>
        protected virtual string GetTemplateFullName(string templateName) {
            return GetType().Namespace + "." + templateName.Replace("/", ".");
        }

        /// <summary>
        /// Gets the template by loading it from the assembly's embedded resources
        /// </summary>
        /// <param name="templateName">name of the template, it can be a file path</param>
        /// <returns>the template content, or an empty string if no resource was found with the given name</returns>
        public virtual string GetTemplateContent(string templateName) {
            string resourceName = GetTemplateFullName(templateName);

            // A null stream means no such resource; the method then returns an empty string
            // instead of throwing.
            using (Stream s = GetType().Assembly.GetManifestResourceStream(resourceName)) {
                if (s != null) {
                    using (StreamReader sr = new StreamReader(s)) {
                        return sr.ReadToEnd();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Every template error is logged and then thrown, so generation stops on the first one.
        /// </summary>
        public virtual void OnTemplateError(TemplateErrorType eventType, string templateName, string varName) {
            //while we don't have a reasonable response in case of incomplete files,
            //we have to stop the compilation to avoid it from failing later
            var msg = String.Format("Template error [{0}] occured in template '{1}' with variable '{2}'", eventType, templateName, varName);
            OSTrace.Error(msg);
            throw new InvalidOperationException(msg);
        }

        public virtual bool DisableIndentation {
            get { return true; }
        }
    }
}
