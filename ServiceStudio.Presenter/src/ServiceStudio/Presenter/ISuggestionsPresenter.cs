/*
 * Declares the two events a suggestions presenter raises, both typed by T: one when a suggestion
 * is confirmed and one when a search is requested.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface ISuggestionsPresenter<T>
    {
        event SuggestionConfirmedEventHandler<T> SuggestionConfirmed;
        event SearchRequestedEventHandler<T> SearchRequested;
    }
}
