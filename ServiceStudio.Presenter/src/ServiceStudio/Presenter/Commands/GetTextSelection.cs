/*
 * Delegate that finds a text selection matching a regex in an object's property, starting from a
 * given index, or returns null.
 */
using System.Text.RegularExpressions;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands
{
    public delegate TextSelection? GetTextSelection(AbstractObject? propertyOwner, int indexInsideProperty, Regex findTextRegex, AbstractObject? referedObj);
}
