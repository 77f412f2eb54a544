/*
 * Defines one property command that deletes an item from a list literal and then selects a
 * neighbouring item. When the list becomes empty, the whole literal is deleted instead.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands;


public static class ListLiteralCommands
{

    #region From Property

    /// <summary>
    /// Command used to delete list literals from a property.
    /// </summary>
    [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/Delete.ico", ShortcutDescription = "Delete List Element", ShortcutGroup = ShortcutGroup.ExpressionElement, ShortcutPosition = 3)]
    public sealed class DeleteListLiteralItemFromProperty : PropertyCommand<DeleteListLiteralItemFromProperty, ListLiteralItem>
    {
        /// <summary>
        /// The loop body runs once, since every branch returns or breaks. For items [a,b,c],
        /// deleting b (index 1) leaves 2 items and selects Items[1], which is c. Deleting c (index
        /// 2) leaves 2 items, hits the end and selects b. Deleting a sole item deletes the list and
        /// returns null.
        /// </summary>
        protected override CommandResult InnerExecute(ListLiteralItem obj, PropertyDescriptor prop, IPresenter targetPresenter)
        {
            ListLiteralExpression listLiteral = obj.Parent;
            while (true)
            {
                // The index is read before Delete, so it is the item's position before removal and
                // points at the next item afterwards.
                int index = listLiteral.Items.FindIndex(oin => (oin == obj));
                obj.Delete();

                int itemsRemainingCount = listLiteral.Items.Count;
                bool isAtEndOfList = index == itemsRemainingCount;

                if (itemsRemainingCount == 0)
                {
                    listLiteral.Delete();

                    return null;
                }
                else if (isAtEndOfList)
                {
                    obj = listLiteral.Items.Last;
                    break;
                }
                else
                {
                    obj = listLiteral.Items[index];
                    break;
                }
            }
            return CommandResult.Select(obj, prop);
        }

        /// <summary>
        /// Gets the shortcut key for this command.
        /// </summary>
        /// <param name="mappings">An object containing all the possible shortcuts for the application.</param>
        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.DeleteAssignmentOrPropertyOrElementShortcutKey;
        }

        protected override string GetDisplayName(ListLiteralItem obj, PropertyDescriptor prop)
        {
            // Appends the delete shortcut's description directly after "Delete", with no separator
            // added here.
            return "Delete" + (BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeyExtensions.GetDescription(ShortcutKeysMappings.Current.DeleteAssignmentOrPropertyOrElementShortcutKey));
        }
    }

    #endregion
}
