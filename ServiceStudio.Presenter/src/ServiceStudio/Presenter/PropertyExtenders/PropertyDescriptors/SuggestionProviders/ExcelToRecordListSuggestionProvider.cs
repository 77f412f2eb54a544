/*
 * Supplies the suggestion lists for two properties of an ExcelToRecordList node: the file input
 * and the record definition. AppliesTo limits the provider to those two descriptors, and
 * GetPredefinedValues sends each one to its own helper, which receives the default suggestions
 * through a delegate. For the file, spreadsheet-named resources visible in scope replace the
 * defaults when the defaults are just NullBinary. For the record definition, queries and variables
 * in scope whose type reduces to a record are placed before the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using ServiceStudio.Scope;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders
{
    public sealed class ExcelToRecordListSuggestionProvider
        : AutoRegistrySuggestionProvider<ExcelToRecordListSuggestionProvider, ExcelToRecordList, PropertyDescriptor>
    {
        /// <summary>
        /// GetPredefinedValues depends on this check, because its fallback to the defaults only
        /// covers descriptors outside these two.
        /// </summary>
        protected override bool AppliesTo(ExcelToRecordList obj, PropertyDescriptor prop)
        {
            return prop == ExcelToRecordList.FilePropertyDescriptor || prop == ExcelToRecordList.TypeRecordDefinitionPropertyDescriptor;
        }

        protected override bool HasExtraPredefinedValues(ExcelToRecordList obj, PropertyDescriptor prop)
        {
            // Always true, so GetPredefinedValues is asked for every property this provider
            // applies to.
            return true;
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(ExcelToRecordList obj, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            if (prop == ExcelToRecordList.FilePropertyDescriptor)
            {
                return GetPredefinedValuesFile(obj, prop, getDefaultSuggestions);
            }
            else if (prop == ExcelToRecordList.TypeRecordDefinitionPropertyDescriptor)
            {
                return GetPredefinedValuesRecordDefinition(obj, prop, getDefaultSuggestions);
            }

            // Reached only when a descriptor other than the two checked above gets here; the
            // defaults then pass through unchanged.
            return getDefaultSuggestions();
        }

        private IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesFile(ExcelToRecordList excelList, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            // Materialized once because the list is both inspected below and possibly returned as
            // is.
            var defaultPredefinedValues = getDefaultSuggestions().ToList();

            // create a collection which collects only the binary content of resources with .xlsx or .xls names
            var visibleStructures = excelList
                                    .OwnerESpace
                                    .GetAllChildrenOfType<AbstractResource>()
                                    .Where(structure => structure.Name.EndsWith(@".xlsx") || structure.Name.EndsWith(@".xls"))
                                    .VisibleScopeEntries(excelList.Scope.Children.OfType<ResourcesAggregatorScopeEntry>().Single(), excelList)
                                    .SelectMany(scopeEntry => scopeEntry
                                                .Children
                                                .Where(child => child.Type.UnderlyingType == TypeKind.BinaryData)
                                    )
                                    .ToList();

            // Since the only predefined value is NullBinary
            // this exists to support resources as input for file
            if (defaultPredefinedValues.FirstIfSingleOrDefault() == PropertyDescriptor.NullBinary &&
                !visibleStructures.IsEmpty())
            {
                // Produces one suggestion per binary child of a visible spreadsheet resource,
                // labelled with that child's full display name and icon and carrying the child
                // scope entry as its value.
                return visibleStructures.Select(scopeEntry => new PropertyDescriptor.PredefinedValue(scopeEntry.FullDisplayName, scopeEntry.Icon, scopeEntry, true, false));
            }

            // Used when the defaults hold anything other than a single NullBinary, or when no
            // spreadsheet resource is visible.
            return defaultPredefinedValues;
        }

        /// <summary>
        /// A list type is first replaced by its element type, so both a record and a list of
        /// records qualify. Any other type gives null.
        /// </summary>
        private PropertyDescriptor.PredefinedValue? CreatePredefinedValue(AbstractType type, string name, Icon icon)
        {
            if (type is ListType listType)
            {
                type = listType.ElementType;
            }

            if (type is AnonymousStructure anonymousStructure)
            {
                // Swaps a singleton anonymous structure for its record, otherwise keeps the
                // structure itself for the record check below.
                type = anonymousStructure.RecordForWhichThisIsTheSingletonAnonymousStructure ?? type;
            }

            if (type is AbstractRecord)
            {
                // The value shows as "Structure." plus the scope entry name, for example
                // "Structure.GetUsers.List", with a read-only overlay.
                // chosen: the tree holds no value for this (the read-only overlay image path)
                return new PropertyDescriptor.PredefinedValue(string.Concat("Structure.", name), icon.WithOverlay("ServiceStudio.Framework/Images/ReadOnlyOverlay.ico"), type, true, false);
            }

            // Non-record types give no suggestion, and the caller turns null into an empty
            // sequence.
            return null;
        }

        /// <summary>
        /// Walks only the direct children of the node's scope, and the suggestions built from them
        /// come before the defaults.
        /// </summary>
        private IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesRecordDefinition(ExcelToRecordList excelList, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            // Not materialized, so Concat enumerates it lazily when the result is consumed.
            var defaultPredefinedValues = getDefaultSuggestions();
            // Shared empty sequence for entries that give no suggestion, which keeps SelectMany
            // flat.
            var empty = Enumerable.Empty<PropertyDescriptor.PredefinedValue>();
            return excelList
                   .Scope.Children
                   .SelectMany(scopeEntry =>
                   {
                       var ownerObject = scopeEntry.OwnerObject;

                       PropertyDescriptor.PredefinedValue? predefinedValue = null;
                       // Owners other than queries and variables leave predefinedValue null and
                       // are skipped.
                       switch (ownerObject)
                       {
                           case AbstractQuery query:
                               // For example, a query typed as a list of a record gives one
                               // suggestion for that record, named after this scope entry.
                               predefinedValue = CreatePredefinedValue(query.Type, scopeEntry.FullDisplayName, scopeEntry.Icon);
                               break;
                           case AbstractVariable variable:
                               predefinedValue = CreatePredefinedValue(variable.VariableType, scopeEntry.FullDisplayName, scopeEntry.Icon);
                               break;
                       }

                       return predefinedValue != null ? predefinedValue.ToEnumerable() : empty;
                   })
                   .Concat(defaultPredefinedValues);
        }
    }
}
