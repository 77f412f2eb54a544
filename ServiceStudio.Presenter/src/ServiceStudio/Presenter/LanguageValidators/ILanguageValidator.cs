/*
 * Single check that accepts or rejects a piece of text, returning a bool.
 */
namespace ServiceStudio.Presenter.LanguageValidators
{
    public interface ILanguageValidator
    {
        bool Validate(string text);
    }
}
