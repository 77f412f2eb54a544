/*
 * Supplies SQL autocomplete items for the advanced query being edited. The one override strips an
 * opening delimiter from the end of the typed identifier and a closing one from its start. From
 * what remains it offers query parameters, entities, or the attributes of one named entity.
 * Delimiters the user has already typed are left out of the inserted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.QueryEditors;

public class BridaNiaSQLAutoCompleteService : AbstractAutoCompleteService
{
	public BridaNiaSQLAutoCompleteService(AbstractObject objectInEdition, System.Func<Model.Icon, object, ViewIcon> viewIconConverter) : base(objectInEdition, viewIconConverter)
	{
	}

	protected override LanguageType LanguageType => LanguageType.BridaNiaSQLExpression;
	protected override string DefaultIconPath => ModelFrameworkConstants.Icons.Nodes_AdvancedQuery;

	protected override IEnumerable<LanguageCompletionItem> GetCompletionItemsForIdentifier(string identifier, bool endsWithFunctionCall)
	{
		// No suggestions are offered after a function call.
		if (endsWithFunctionCall)
		{
			return [];
		}

		var outputTableReference = false;
		var inputParameterReference = false;
		var identifierEndsWithReferenceStart = false;
		// '@' marks a parameter reference, and '{' or '[' marks an output table reference. The
		// marker is cut off, and a parameter marker is asserted to be the whole identifier.
		if (!identifier.IsEmpty() && identifier[^1].IsOneOf('{', '[', '@'))
		{
			switch (identifier[^1])
			{
				case '@':
					inputParameterReference = true;
					break;

				default:
					outputTableReference = true;
					break;
			}

			identifier = identifier.RightCut(1);
			if (inputParameterReference)
			{
				identifier.MustBeEmpty();
			}

			identifierEndsWithReferenceStart = true;
		}

		var identifierStartsWithClosingRecordReference = false;
		// A leading closing delimiter also means a table reference, and it keeps the closing
		// delimiter out of the inserted text.
		if (!identifier.IsEmpty() && identifier[0].IsOneOf('}', ']'))
		{
			outputTableReference = true;
			identifier = identifier[1..];
			identifierStartsWithClosingRecordReference = true;
		}

		var advancedQuery = (AdvancedQuery)objectInEdition;
		// Empty input gets names rather than attributes. Table references skip parameters,
		// parameter references skip entities, and plain empty input gets both.
		if (identifier.IsEmpty())
		{
			var completionItems = Enumerable.Empty<LanguageCompletionItem>();
			if (!outputTableReference)
			{
				completionItems = completionItems.Concat(
					advancedQuery.QueryParameters.Select(e => new LanguageCompletionItem
					{
						icon = viewIconConverter(e.Icon, e.Scope.OwnerObject),
						label = e.Name,
						// the IDE has completed the '@', so only we provide the parameter name.
						insertText = (identifierEndsWithReferenceStart ? string.Empty : AdvancedQueryParameter.Prefix) + e.Name
					})
				);
			}

			if (!inputParameterReference)
			{
				var possibleEntities = advancedQuery.GetPossibleEntities();
				var allReferenced = advancedQuery.OutputStructure.Select(e => e.Record).OfType<AbstractEntity>().LegacyToHashSet();
				// Entities already used as records in the output structure come first, then the
				// rest, each group in the entities' own order.
				completionItems = completionItems.Concat(possibleEntities
					.OrderBy(e => allReferenced.Contains(e) ? 0 : 1)
					.ThenBy(e => e)
					.Select(e => new LanguageCompletionItem
					{
						icon = viewIconConverter(e.Icon, e.Scope.OwnerObject),
						label = e.Name,
						// the IDE has completed the "["
						insertText = (identifierEndsWithReferenceStart ? string.Empty : AdvancedQueryOutputVariable.TableReferenceStart) + e.Name + (identifierStartsWithClosingRecordReference ? string.Empty : AdvancedQueryOutputVariable.TableReferenceEnd)
					})
				);
			}

			return completionItems;
		}

		inputParameterReference.MustBeFalse();
		// One delimiter is stripped from each side, so "{Customer}" looks up "Customer" among all
		// entities, not only possible ones. An unknown name yields no items.
		var entity = advancedQuery.GetEntity(identifier[1..^1], lookupOnlyInPossibleEntities: false);
		return entity?.EntityAttributes.Select(a => new LanguageCompletionItem
		{
			icon = viewIconConverter(a.Icon, a.Scope.OwnerObject),
			label = a.Name,
			// the IDE has completed the '[', so only we provide the attribute name.
			insertText = (identifierEndsWithReferenceStart ? string.Empty : AdvancedQueryOutputVariable.RecordReferenceStart) + a.Name + (identifierStartsWithClosingRecordReference ? string.Empty : AdvancedQueryOutputVariable.RecordReferenceEnd)
		}) ?? [];
	}
}
