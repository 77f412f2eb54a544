/*
 * Declares what a text template asks of its host: template text by name, an output writer for a
 * target file, a callback for template errors, and a switch that turns off indentation of file
 * output.
 */
using System.IO;

namespace BridaNia.CodeGeneration.Templates
{
    public interface ITemplateContext
    {
        string GetTemplateContent(string templateName);
        TextWriter OpenFileStream(string targetFileName);
        void OnTemplateError(TemplateErrorType eventType, string templateName, string varName);
        bool DisableIndentation { get; }
    }
}
