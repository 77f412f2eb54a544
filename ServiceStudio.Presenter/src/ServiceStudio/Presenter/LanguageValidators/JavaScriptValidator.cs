/*
 * Checks text for JavaScript syntax through the node service hub. The constructor is private, so
 * callers use the one shared Instance.
 */
using static ServiceStudio.NodeServices.NodeHub;

namespace ServiceStudio.Presenter.LanguageValidators
{
    public class JavaScriptValidator : ILanguageValidator
    {
        public static ILanguageValidator Instance = new JavaScriptValidator();

        private JavaScriptValidator()
        {
        }

        public bool Validate(string text)
        {
            return NodeAPI.SyntaxCheckES(text);
        }
    }
}
