/*
 * Contract for a select-option view module: its view plus two events, one to get the options and
 * one raised when an option is clicked.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ISelectOptionViewModule
    {
        ISelectOptionView View { get; }

        event SelectOptionViewGetOptionsEventHandler GetOptions;
        event SelectOptionViewOptionClickedEventHandler OptionClicked;
    }
}
