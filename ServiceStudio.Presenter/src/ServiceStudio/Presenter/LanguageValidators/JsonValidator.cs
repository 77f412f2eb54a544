/*
 * Checks text for JSON syntax through the node service hub. The constructor is private, so callers
 * use the one shared Instance.
 */
namespace ServiceStudio.Presenter.LanguageValidators
{
    using static ServiceStudio.NodeServices.NodeHub;

    public class JsonValidator : ILanguageValidator
    {
        public static ILanguageValidator Instance = new JsonValidator();

        private JsonValidator()
        {
        }

        public bool Validate(string text)
        {
            return NodeAPI.SyntaxCheckJSON(text);
        }
    }
}
