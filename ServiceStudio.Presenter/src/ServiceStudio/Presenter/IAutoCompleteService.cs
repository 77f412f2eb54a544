/*
 * Computes language completion data for text, given the selection start.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IAutoCompleteService
    {
        LanguageCompletionData GetCompletionData(string text, int selectionStart);
    }
}
