/*
 * Builds the completion list offered while editing a custom JavaScript node, on top of
 * AbstractAutoCompleteService. GetCompletionItemsForIdentifier returns nothing unless the edited
 * object is a JavascriptNode; otherwise it joins two lists. The first holds model entries: node
 * parameters, the module's roles and public API enums. The second holds actions, public API
 * functions and built-in functions. Every entry passes through CreateCompletionItem, which uses
 * the base class's icon converter and turns entries with a parameter list into snippets.
 */
using System;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;
using BridaNia.ServiceStudio.JSAutoCompleteService;

namespace ServiceStudio.Presenter
{
    public class CustomJavascriptAutoCompleteService : AbstractAutoCompleteService
    {
        /// <summary>
        /// Null when the object in edition is not a JavascriptNode; this is checked only in
        /// GetCompletionItemsForIdentifier, which is why the two private builders dereference it
        /// freely.
        /// </summary>
        private readonly JavascriptNode? _javascriptNode;
        /// <summary>
        /// Supplies the public API enums, public API functions and built-in functions; each
        /// instance of this class creates its own.
        /// </summary>
        private JSAutoCompleteService _autoCompleteService = new JSAutoCompleteService();
        protected override LanguageType LanguageType => LanguageType.CustomJavaScript;

        public CustomJavascriptAutoCompleteService(
            AbstractObject objectInEdition,
            Func<Icon, object, ViewIcon> viewIconConverter) : base(objectInEdition, viewIconConverter)
        {
            _javascriptNode = objectInEdition as JavascriptNode;
        }

        /// <summary>
        /// Neither the identifier nor endsWithFunctionCall is used here, so the same full list is
        /// returned for any prefix; model entries come before keyword entries.
        /// </summary>
        protected override IEnumerable<LanguageCompletionItem> GetCompletionItemsForIdentifier(string identifier, bool endsWithFunctionCall)
        {
            if (_javascriptNode == null)
            {
                return Enumerable.Empty<LanguageCompletionItem>();
            }

            return GetCompletionItemsForModel()
                .Concat(GetCompletionItemsForKeywords());

        }

        private IEnumerable<LanguageCompletionItem> GetCompletionItemsForModel()
        {
            var completionItems = new List<LanguageCompletionItem>();

            // Populate Input Parameters
            foreach (var input in _javascriptNode.InputParameters)
            {
                // Inputs and outputs share the "$parameters." prefix, so an input named Count
                // gives the label "$parameters.Count"; the two kinds are told apart only by the
                // looked-up detail text.
                string label = "$parameters." + input.Name;
                completionItems.Add(CreateCompletionItem(label, input.Icon, input, StringResources.LookupString(12397)));
            }

            // Populate Output Parameters
            foreach (var output in _javascriptNode.OutputParameters)
            {

                string label = "$parameters." + output.Name;
                completionItems.Add(CreateCompletionItem(label, output.Icon, output, StringResources.LookupString(12391)));
            }

            // Roles
            foreach (var role in _javascriptNode.OwnerESpace.AllRolesExcludingSystem)
            {
                // Role names are mapped through the JavascriptNode helper, so the label is
                // whatever scope reference that helper builds.
                string label = JavascriptNode.GetScopeObjectRefNameForRole(role.Name);
                completionItems.Add(CreateCompletionItem(label, role.Icon, role, "Role.HasRoles()"));
            }

            // JS API Callable Enums
            foreach (var entry in _autoCompleteService.GetPublicApiAutocompleteEntries_Enums())
            {
                // Enum entries get a "$" prefix and no icon of their own, and are converted
                // against the object in edition.
                string label = "$" + entry.Label;
                completionItems.Add(CreateCompletionItem(label, Icon.Empty, objectInEdition, entry.Meta));
            }

            return completionItems;
        }

        private IEnumerable<LanguageCompletionItem> GetCompletionItemsForKeywords()
        {
            var completionItems = new List<LanguageCompletionItem>();

            // Actions
            foreach (var action in _javascriptNode.GetAvailableActions())
            {
                // The label is the action's scope reference, and its input parameter names are
                // passed on, so the item becomes a snippet.
                string label = JavascriptNode.GetScopeObjectRefNameForAction(action.AsAbstractObject.Name);
                completionItems.Add(CreateCompletionItem(
                    label,
                    action.AsAbstractObject.Icon,
                    action.AsAbstractObject,
                    "Invoke Action",
                    action.InputParameters.Select(p => p.Name).ToArray()));
            }

            // JS API Callable Functions
            foreach (var entry in _autoCompleteService.GetPublicApiAutocompleteEntries_Functions())
            {
                // Public API functions and built-ins both get an "@" prefix; they differ only in
                // the icon.
                string label = "@" + entry.Label;
                completionItems.Add(CreateCompletionItem(label, Icon.Empty, objectInEdition, entry.Meta, entry.Parameters));
            }

            // JS Builtin Functions
            foreach (var entry in _autoCompleteService.GetBuiltinFunctionAutocompleteEntries_Functions())
            {
                string label = "@" + entry.Label;
                string firstCharToUpper = "I";
                completionItems.Add(CreateCompletionItem(label, firstCharToUpper.ToIcon(), objectInEdition, entry.Meta, entry.Parameters));
            }

            return completionItems;
        }

        /// <summary>
        /// Items with a null parameters array are plain text; any non-null array, even an empty
        /// one, turns the item into a snippet. In both cases the label is also the inserted text.
        /// </summary>
        private LanguageCompletionItem CreateCompletionItem(
            string label,
            Icon icon,
            object? modelItemInEdition,
            string? metadata = null,
            string[]? parameters = null)
        {
            LanguageCompletionItem completionItem;

            if (parameters == null)
            {
                completionItem = new LanguageCompletionItem()
                {
                    icon = viewIconConverter(icon, modelItemInEdition),
                    label = label,
                    insertText = label,
                    detail = metadata
                };
            }
            else
            {
                completionItem = new LanguageCompletionItem()
                {
                    icon = viewIconConverter(icon, modelItemInEdition),
                    label = label,
                    insertText = label,
                    detail = metadata,
                    insertTextAsSnippet = true,
                    parameters = parameters
                };
            }

            return completionItem;
        }

    }
}
