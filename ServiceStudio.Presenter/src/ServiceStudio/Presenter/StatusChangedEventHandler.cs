/*
 * Reports a status icon with an optional tooltip and title.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public delegate void StatusChangedEventHandler(Icon icon, string? tooltip, string? title);
}
