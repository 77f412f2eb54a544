/*
 * Reworks the suggestion list of every type property. It picks the Unknown List and Unknown Record
 * placeholders out of the default suggestions. When the element is a JSON deserialize node or has
 * no type-verify errors, chosen entries are turned into actions that change the element's type
 * through TypePickerProvider. Otherwise the two placeholders are removed and all other entries are
 * kept as they are.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using ServiceStudio.Presenter.CompoundDataTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders
{
    public sealed class DataTypeSuggestionProvider :
            AutoRegistrySuggestionProvider<DataTypeSuggestionProvider, AbstractObject, PropertyDescriptor>
    {
        protected override bool AppliesTo(AbstractObject obj, PropertyDescriptor prop)
        {
            return prop is ITypePropertyDescriptor;
        }

        protected override bool HasExtraPredefinedValues(AbstractObject obj, PropertyDescriptor prop)
        {
            // Every element and property this provider applies to reports extra predefined values.
            return true;
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(
            AbstractObject obj, PropertyDescriptor prop,
            Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            // Copied into a list so that entries can be rewritten or removed, and so the default
            // suggestions are produced only once.
            var suggestions = getDefaultSuggestions().ToList();

            // SingleOrDefault yields null when a placeholder is absent, but throws if the list
            // holds more than one placeholder of the same kind.
            var entryUnknownList =
                suggestions.SingleOrDefault(v => v.Object is BasicTypes.UnknownList);
            var entryUnknownRecord =
                suggestions.SingleOrDefault(v => v.Object is BasicTypes.UnknownRecord);

            //instead of replacing arbitrary types, we only replace the ones we know
            if (obj is JSONDeserialize || TypePickerProvider.HasNoTypeVerifyErrors(obj))
            {

                // For anonymous structure attributes, each type entry other than the placeholders
                // becomes an action that calls ChangeToBasicType with that type; entries whose
                // object is not an AbstractType are left unchanged.
                if (CompoundDataTypeHelper.IsAnonymousStructureAttribute(obj))
                {
                    foreach (var e in suggestions.Except(new[] { entryUnknownList, entryUnknownRecord }))
                    {
                        var x = e.Object;
                        if (x is AbstractType type)
                        {
                            // Each loop iteration has its own `type` variable, so each action
                            // keeps the type of its own entry.
                            e.Object = new Action<PresenterContext>(c =>
                            {
                                TypePickerProvider.ChangeToBasicType(obj, prop, type, c);
                            });
                        }
                    }
                }

                if (entryUnknownList != null)
                {
                    // The placeholder's value is swapped for an action, so picking it converts the
                    // property to a list type instead of assigning a placeholder type.
                    entryUnknownList.Object = new Action<PresenterContext>(c =>
                    {
                        TypePickerProvider.ChangeToListType(obj, prop, c);
                    });
                }

                if (entryUnknownRecord != null)
                {
                    entryUnknownRecord.Object = new Action<PresenterContext>(c =>
                    {
                        TypePickerProvider.ChangeToRecordType(obj, prop, c);
                    });
                }
            }
            else
            {
                // With type errors present (and not a JSON deserialize node), the placeholders are
                // dropped rather than offered as plain types.
                if (entryUnknownList != null)
                {
                    suggestions.Remove(entryUnknownList);
                }

                if (entryUnknownRecord != null)
                {
                    suggestions.Remove(entryUnknownRecord);
                }
            }
            return suggestions;
        }
    }
}
