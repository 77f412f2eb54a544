/*
 * Delegate called with the one suggestion item that was confirmed.
 */
namespace ServiceStudio.Presenter
{
    public delegate void SuggestionConfirmedEventHandler<T>(SuggestionItem<T> suggestion);
}
