/*
 * Heals a data set's dependants after its sources are replaced. Dynamic sort expressions are
 * rewritten by plain text substitution, using the attribute mapping when it has entries and the
 * entity mapping otherwise. Unmapped attributes, or attributes named inside the list-sort helper
 * action, fall back to the master entity's default sort attribute; sorts whose sources cannot be
 * resolved are collected for removal. Legacy combo box, list box and image widgets get new
 * attribute bindings. Each change is recorded through AddModifiedObjectAndProperties.
 */
using System;
using System.Collections.Generic;
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractDataSet : AbstractQuery, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, IAggregate, IFullAggregate, IDatabaseAggregate, ITreeElementWithTypeHierarchyRoot, ITreeElementWithTypeHierarchy, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectCommandTarget
		{
			public partial class ReplacementPlan
			{
				/// <summary>
				/// Old attribute text to new text; whenever it has entries it is used instead of
				/// the entity mapping, both when healing and in the plan function.
				/// </summary>
				private readonly Dictionary<string, string> attributesMappingByName;
				/// <summary>
				/// Each old name maps to a set of strings; this mapping is consulted only when the
				/// attribute mapping is empty.
				/// </summary>
				private readonly Dictionary<string, System.Collections.Generic.HashSet<string>> entitiesMappingByName;
				/// <summary>
				/// An empty result means there is no fallback: no master entity, no default
				/// order-by attribute among the master and its extended entities, or no source
				/// adding that attribute's entity.
				/// </summary>
				private string GetDefaultSortAttributeName()
				{
					var masterEntity = dataSet.GetMasterEntity();
					if (masterEntity == null)
					{
						return string.Empty;
					}
					var defaultSortAttr = masterEntity.GetSelfAndAllExtendedEntities().GetDefaultOrderByAttribute();
					if (defaultSortAttr == null)
					{
						return string.Empty;
					}
					var attrEntitySources = GetAddSources(defaultSortAttr.GetParent());
					if (attrEntitySources.IsEmpty())
					{
						return string.Empty;
					}
					// One source is used as is; with several, the table's master source wins if it
					// is among them, else the first. Example: the attribute's entity is added by
					// the master and a join source, so the master is chosen.
					var attrSource = attrEntitySources.IsSingle() ? attrEntitySources.Single() : dataSet.Table.MasterSource.IsOneOf(attrEntitySources) ? dataSet.Table.MasterSource : attrEntitySources.First();
					return DynamicSortReplacementHelpers.BuildFullAttributeDynamicString(attrSource.DisplayName, defaultSortAttr.DisplayName);
				}

				/// <summary>
				/// Replacements run in dictionary order on the raw text, not on tokens, so a later
				/// pair can also match text produced by an earlier one.
				/// </summary>
				private string PerformDataSetDynamicSortReplacements(ParsedExpression expr, Dictionary<string, string> replacements)
				{
					var newText = expr.GetText();
					foreach (var replacement in replacements)
					{
						newText = newText.Replace(replacement.Key, replacement.Value);
					}

					return newText;
				}

				/// <summary>
				/// Returns true only when the original attribute is a parsed expression and at
				/// least one replacement was found, in which case the sort text has already been
				/// overwritten.
				/// </summary>
				private bool HealDataSetDynamicSort(AttributeSort sort, Func<ParsedExpression, Dictionary<string, string>> getReplacements)
				{
					if (sort.OriginalAttribute is ParsedExpression expr)
					{
						var replacements = getReplacements(expr);
						if (!replacements.IsEmpty())
						{
							sort.SetOriginalAttribute(PerformDataSetDynamicSortReplacements(expr, replacements));
							return true;
						}
					}

					return false;
				}

				private void HealDynamicSortsByMappings(IEnumerable<AttributeSort> dataSetDynamicSorts, string defaultSortAttrName)
				{
					if (dataSetDynamicSorts.IsEmpty())
					{
						return;
					}

					// With attribute mappings, names listed in attributesWithoutMapping are
					// pointed at the default sort attribute, but only when one exists.
					Func<ParsedExpression, Dictionary<string, string>> getReplacements;
					if (attributesMappingByName.IsEmpty())
					{
						getReplacements = expr => DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(expr, entitiesMappingByName);
					}
					else
					{
						// A copy is used so the shared attribute mapping is not polluted with the
						// default-sort fallbacks.
						var allAttrsMappingsByName = new Dictionary<string, string>(attributesMappingByName);
						if (!defaultSortAttrName.IsEmpty())
						{
							allAttrsMappingsByName.AddRange(attributesWithoutMapping
								.ToDictionary(k => k, v => defaultSortAttrName));
						}

						getReplacements = expr => DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(expr, allAttrsMappingsByName);
					}

					// The Where predicate heals as a side effect; Apply enumerates it, so each
					// sort is healed once and only healed sorts are recorded as modified.
					dataSetDynamicSorts.Where(s => HealDataSetDynamicSort(s, getReplacements)).Apply(s => AddModifiedObjectAndProperties(s, AttributeSort.OriginalAttributePropertyDescriptor));
				}

				private void HealDynamicSortsByDefaultSort(Dictionary<AttributeSort, System.Collections.Generic.HashSet<string>> replacements, string defaultSortAttrName)
				{
					// With no recorded sorts, or no default attribute to map names to, there is
					// nothing to rewrite.
					if (replacements.IsEmpty() || defaultSortAttrName.IsEmpty())
					{
						return;
					}

					// Only sorts in the dictionary are healed, and only the attribute names that
					// were recorded for that sort (GetDynamicSortsToRemove) are mapped to the default
					// sort attribute. Any other references in the same expression stay as they
					// are.
					replacements.Select(r => r.Key)
						.Where(s => HealDataSetDynamicSort(s, expr => DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(expr,
                                replacements[s].ToDictionary(name => name, name => defaultSortAttrName))))
						.Apply(s => AddModifiedObjectAndProperties(s, AttributeSort.OriginalAttributePropertyDescriptor));
				}

				/// <summary>
				/// Succeeds only when the module references the rich widgets module and the
				/// provider resolves the list sort column order-by action; its name is returned
				/// through actionName.
				/// </summary>
				private bool TryGetListSortColumnGetOrderByActionName(out string actionName)
				{
					actionName = null;
					var reference = dataSet.OwnerESpace.References.FirstOrDefault(reference => reference.ReferenceKey == Constants.RichWidgetsESpaceKey);
					AbstractObject widget = dataSet;
					if (widget != null && reference != null)
					{
						return (actionName = widget.GetIntelliWarpProvider().GetListSortColumnGetOrderBy(out var _)?.Name) != null;
					}

					return false;
				}

				/// <summary>
				/// If the helper action is unavailable, both results stay empty. Otherwise each
				/// parsed-expression sort either gets names to map to the default sort, or is
				/// marked for removal when its sources could not be resolved; a sort never lands in
				/// both.
				/// </summary>
				private System.Collections.Generic.HashSet<AttributeSort> GetDynamicSortsToRemove(IEnumerable<string> oldEntityNames, IEnumerable<AttributeSort> dynamicSortsToCheck, out Dictionary<AttributeSort, System.Collections.Generic.HashSet<string>> defaultReplacements)
				{
					var toRemove = new System.Collections.Generic.HashSet<AttributeSort>();
					defaultReplacements = new Dictionary<AttributeSort, System.Collections.Generic.HashSet<string>>();

					if (!TryGetListSortColumnGetOrderByActionName(out var actionName))
					{
						return toRemove;
					}

					foreach (var sort in dynamicSortsToCheck)
					{
						if (sort.OriginalAttribute is ParsedExpression expr)
						{
							if (DynamicSortReplacementHelpers.TryGetReplacementsInListSortColumnGetOrderBy(expr, actionName, oldEntityNames, out var toRemoveByUnresolvedSources, out var replacements))
							{
								defaultReplacements.Add(sort, replacements);
							}
							else if (toRemoveByUnresolvedSources)
							{
								toRemove.Add(sort);
							}
						}
					}

					return toRemove;
				}

				/// <summary>
				/// Gives callers the new text without changing any sort; the function returns null
				/// when the expression is not parsed or nothing matched. It applies no default-sort
				/// fallback for unmapped attributes.
				/// </summary>
				public Func<AbstractExpression, string> GetDynamicSortReplacementPlanFunc()
				{
					return expr =>
					{
						if (expr is ParsedExpression parsedExpr)
						{
							var replacements = attributesMappingByName.IsEmpty() ? DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(parsedExpr, entitiesMappingByName) : DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(parsedExpr, attributesMappingByName);
							if (!replacements.IsEmpty())
							{
								return PerformDataSetDynamicSortReplacements(parsedExpr, replacements);
							}
						}

						return null;
					};
				}

				/// <summary>
				/// False for a missing condition or one referencing no data sources. Example: a
				/// condition using A and B, with only A being removed, returns false because B
				/// survives.
				/// </summary>
				private bool UsesOnlySourcesToBeRemoved(AbstractExpression filterCondition, IEnumerable<DataSource> sourcesToBeRemoved)
				{
					if (filterCondition == null)
					{
						return false;
					}

					// Converting to a set counts each referenced source once.
					var referencedDataSources = filterCondition.ReferedObjects.OfType<DataSource>().LegacyToHashSet();

					return referencedDataSources.Any() && referencedDataSources.All(s => sourcesToBeRemoved.Contains(s));
				}

				/// <summary>
				/// Finds custom properties referring to the data set, then lambda properties on
				/// their owning widgets whose DependsOn is that property, and adds each lambda's
				/// expression to usages as a type-conversion usage.
				/// </summary>
				private void CollectLambdaExpressions()
				{
					var properties = dataSet.Referers.Select(r => r.GetParent()).OfType<CustomProperty>();
					foreach (var prop in properties)
					{
						foreach (var widget in properties.Select(p => p.GetParent()).OfType<IWebCustomWidget>())
						{
							var typeConversionLambdaExpressions = widget.CustomProperties.OfType<CustomProperty>()
								.Where(c => c.PropertyType == PropertyType.Lambda && c.DependsOn == prop)
								.Select(p => p.ValueExpression)
								.OfType<ParsedExpression>();
							usages.AddRange(typeConversionLambdaExpressions.Select(e => new EntityUsageInTypeConversion(e)));
						}
					}
				}

				/// <summary>
				/// The parameter is the set of usages whose parent objects are inspected. Combo
				/// boxes carry two attribute and parent pairs, updated independently; list boxes
				/// carry one pair, images only an attribute. A widget is recorded as modified only
				/// for the properties that actually changed.
				/// </summary>
				private void ReplaceLegacyWidgetsUsages(System.Collections.Generic.HashSet<EntityUsage> usages)
				{
					foreach (var expressionParent in usages.Select(u => u.ExpressionParentForModifiedObjects))
					{
						if (expressionParent is WebWidgets.ComboBox comboBox)
						{
							if (TryGetNewAttributeAssignments(comboBox.SourceAttribute, comboBox.SourceAttributeParent, out var newAttr, out var newAttrParent))
							{
								comboBox.SourceAttribute = newAttr;
								comboBox.SourceAttributeParent = newAttrParent;
								AddModifiedObjectAndProperties(comboBox, WebWidgets.ComboBox.SourceAttributePropertyDescriptor, WebWidgets.ComboBox.SourceAttributeParentPropertyDescriptor);
							}

							if (TryGetNewAttributeAssignments(comboBox.SourceIdentifierAttribute, comboBox.SourceIdentifierAttributeParent, out var newIdentifierAttr, out var newIdentifierAttrParent))
							{
								comboBox.SourceIdentifierAttribute = newIdentifierAttr;
								comboBox.SourceIdentifierAttributeParent = newIdentifierAttrParent;
								AddModifiedObjectAndProperties(comboBox, WebWidgets.ComboBox.SourceIdentifierAttributePropertyDescriptor, WebWidgets.ComboBox.SourceIdentifierAttributeParentPropertyDescriptor);
							}
						}
						else if (expressionParent is WebWidgets.ListBox listBox)
						{
							if (TryGetNewAttributeAssignments(listBox.SourceAttribute, listBox.SourceAttributeParent, out var newAttr, out var newAttrParent))
							{
								listBox.SourceAttribute = newAttr;
								listBox.SourceAttributeParent = newAttrParent;
								AddModifiedObjectAndProperties(listBox, WebWidgets.ListBox.SourceAttributePropertyDescriptor, WebWidgets.ListBox.SourceAttributeParentPropertyDescriptor);
							}
						}
						else if (expressionParent is WebWidgets.Image image)
						{
							if (TryGetNewAttribute(image.Attribute, out var newAttr))
							{
								image.Attribute = newAttr;
								AddModifiedObjectAndProperties(image, WebWidgets.Image.AttributePropertyDescriptor);
							}
						}
					}
				}

				/// <summary>
				/// Example: an entity whose pretty name is Customer gives GetCustomerById; invalid
				/// characters are stripped first.
				/// </summary>
				private string GetStandardDetailScreenDataSetName(AbstractEntity entity)
				{
					return "Get" + entity.GetPrettyNameAllowingInvalidChars().WithoutInvalidChars() + "ById";
				}
			}
		}
	}
}
