/*
 * Builds autocomplete suggestions for expressions by walking the scope tree of the object being
 * edited. GetCompletionItemsForIdentifier resolves the typed identifier to a scope entry, or uses
 * the object's own scope when nothing was typed, then filters and orders that entry's children. It
 * splits each child's scope-tree text at the child's cursor position to get the text to insert.
 * Each suggestion then passes through GetCompletionItemFromCompletionItem, which adds an icon from
 * the supplied converter and a tooltip from the optional presenter. With an empty identifier, five
 * fixed items are appended after the scope entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using System.Text.RegularExpressions;
using ScopeEntry = ServiceStudio.Scope.ScopeEntry;

namespace ServiceStudio.Presenter
{
  public class BridaNiaExpressionsAutoCompleteService : AbstractAutoCompleteService
    {
        private readonly IScopeService scopeService;
        private readonly IPresenter _presenter;

        public BridaNiaExpressionsAutoCompleteService(AbstractObject objectInEdition, Func<Icon, object, View.ViewIcon> viewIconConverter, IPresenter presenter = null)
            : base(objectInEdition, viewIconConverter)
        {
            this.scopeService = new ScopeService();
            this._presenter = presenter;
        }

        protected override View.LanguageType LanguageType => View.LanguageType.BridaNiaExpression;

        protected override IEnumerable<View.LanguageCompletionItem> GetCompletionItemsForIdentifier(string identifier, bool endsWithFunctionCall)
        {
            int relativePositionInText;
            ScopeEntry scopeEntry;

            if (StringUtils.IsEmpty(identifier))
            {
                // Nothing has been typed yet, so each child's full text is offered from index 0.
                relativePositionInText = 0;
                scopeEntry = this.objectInEdition.Scope;
            }
            else
            {
                // A non-empty identifier followed by a function call yields no suggestions. With
                // an empty identifier, the flag instead limits the results to functions.
                if (endsWithFunctionCall)
                {
                    return Enumerable.Empty<View.LanguageCompletionItem>();
                }
                scopeEntry = ScopeUtils.GetScopeEntryFromIdentifier(this.objectInEdition.Scope, identifier);
                if (scopeEntry == null)
                {
                    // An identifier that does not resolve in the object's scope yields an empty
                    // list rather than an error.
                    return Enumerable.Empty<View.LanguageCompletionItem>();
                }
                // The typed prefix is skipped: the parent's text length plus one separator
                // character. For example, a parent text of length 3 gives 4, so each child's
                // insert text starts at index 4 of its own text.
                relativePositionInText = this.scopeService.GetScopeTreeEntryText(scopeEntry).First.Length + 1;
            }

            // Hidden entries and aggregators with no children are dropped. Results sort first by
            // folder and then by runtime-property order. Aggregators name their own folder, and
            // built-in functions share one fixed folder. Property order is keyed by the owner's
            // tag name when the parent has an owner object.
            IEnumerable<View.LanguageCompletionItem> completionItems =
                from entry in scopeEntry.Children
                where !entry.IsHidden && (!entry.IsAggregatorScopeEntry || entry.Children.Any())
                where !endsWithFunctionCall || entry.IsFunction
                let folderName = entry.IsAggregatorScopeEntry
                    ? entry.DisplayName
                    : entry is BuiltinFunction ? StringResources.LookupString(50945) : this.scopeService.GetScopeEntryFolderName(entry)
                let folderOrder = StringUtils.IsEmpty(folderName) ? default(InteractionItemOrder) : ScopeTreeFoldersOrder.GetOrder(folderName)
                let propertyOrder = entry is RuntimeProperty
                    ? (entry.Parent.OwnerObject == null
                        ? RuntimePropertiesOrder.GetOrder(entry.DisplayName)
                        : RuntimePropertiesOrder.GetOrder(entry.Parent.OwnerObject.TagName, entry.DisplayName))
                    : default(InteractionItemOrder)
                orderby folderOrder, propertyOrder, entry
                let entryText = this.scopeService.GetScopeTreeEntryText(entry)
                let text = entryText.First
                let cursorPosition = entryText.Second
                let textBeforeCursor = text.Substring(relativePositionInText, cursorPosition - relativePositionInText)
                let textAfterCursor = text.Substring(cursorPosition)
                select this.GetCompletionItemFromCompletionItem(new View.CompletionItem(
                    entry.Name + (entry.IsFunction && !endsWithFunctionCall ? StringResources.LookupString(50966) : string.Empty),
                    entry.Icon,
                    new View.Token(entry),
                    endsWithFunctionCall ? Regex.Replace(textBeforeCursor, StringResources.LookupString(50987), string.Empty) : textBeforeCursor,
                    endsWithFunctionCall ? string.Empty : textAfterCursor));

            // These entries reuse one resource string for both label and insert text. Only the
            // first two carry an icon.
            if (StringUtils.IsEmpty(identifier))
            {
                completionItems = completionItems.Concat(new View.LanguageCompletionItem[]
                        {
                    new() { label = StringResources.LookupString(50344), insertText = StringResources.LookupString(50344), documentation = string.Empty, icon = ModelExtensions.ToIcon(StringResources.LookupString(50339)).ConvertToViewIcon() },
                    new() { label = StringResources.LookupString(50395), insertText = StringResources.LookupString(50395), documentation = string.Empty, icon = ModelExtensions.ToIcon(StringResources.LookupString(50397)).ConvertToViewIcon() },
                    new() { label = StringResources.LookupString(50420), insertText = StringResources.LookupString(50420), documentation = string.Empty },
                    new() { label = StringResources.LookupString(50952), insertText = StringResources.LookupString(50952), documentation = string.Empty },
                    new() { label = StringResources.LookupString(50957), insertText = StringResources.LookupString(50957), documentation = string.Empty }
                        });
            }

            return completionItems;
        }

        /// <summary>
        /// Turns an internal completion item into the view model. The before-cursor and
        /// after-cursor pieces are joined into a single insert text.
        /// </summary>
        private View.LanguageCompletionItem GetCompletionItemFromCompletionItem(View.CompletionItem completionItem)
        {
            var label = completionItem.DisplayName;
            var insertText = completionItem.CompletionTextBeforeCursor + completionItem.CompletionTextAfterCursor;

            var insertTextAsSnippet = GetInsertTextAsSnippet(completionItem);

            // The icon converter receives the entry's owner object along with the icon, so the
            // shown icon can depend on that object.
            var icon = this.viewIconConverter(completionItem.Icon.ToIcon(), completionItem.Token.ScopeEntry.OwnerObject);
            // The tooltip is built with the presenter given to the constructor, which may be null.
            var docs = completionItem.Token.ScopeEntry.GetToolTip(this._presenter);

            return new View.LanguageCompletionItem
            {
                label = label,
                insertText = insertText,
                insertTextAsSnippet = insertTextAsSnippet,
                icon = icon,
                documentation = docs
            };
        }

        /// <summary>
        /// Returns true only for a function entry with at least one parameter. Null checks on the
        /// item, token and entry make it return false instead of throwing.
        /// </summary>
        private static bool GetInsertTextAsSnippet(View.CompletionItem completionItem)
        {
            return completionItem?.Token?.ScopeEntry != null
              && completionItem.Token.ScopeEntry.IsFunction
              && completionItem.Token.ScopeEntry.FunctionScopeEntry.Parameters.Any();
        }
    }
}
