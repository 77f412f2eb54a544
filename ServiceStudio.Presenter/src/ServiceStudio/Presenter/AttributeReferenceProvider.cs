/*
 * Builds and opens an element picker for choosing an attribute of a data table. GetRootElements
 * turns the table's preview attributes, or its AttributeReference children when the preview list
 * is empty, into picker elements sorted by name. CallPicker passes those elements to
 * ElementPickerProvider and casts the chosen value back to an AttributeReference. Both paths rely
 * on ToPredefinedValue, which wraps each attribute so the picker shows its name and icon and hands
 * the attribute itself back as the value's Object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Provides element picker behavior for attribute references.
    /// </summary>
    public static class AttributeReferenceProvider {
        private const string Label = "Select Attribute";
        private const string SearchPlaceholder = "Search attributes";
        private const string AllTabLabel = "attributes";
        private const string TargetName = nameof(AttributeReference);

        /// <summary>
        /// Gets the root elements for displaying all attributes.
        /// </summary>
        public static IEnumerable<IPickerElement> GetRootElements(DataTable table) {
            if (table != null) {
                List<PropertyDescriptor.PredefinedValue> previewAttributes = table.PreviewAttributes
                    .Select(attribute => attribute.ToPredefinedValue()).ToList();

                // Preview attributes take priority, and the full child list below is built only
                // when the preview list comes out empty.
                if (!previewAttributes.IsEmpty())
                    return ElementPickerProvider.CreatePickerElements(previewAttributes.OrderBy(value => value.StringRepresentation));
            }

            List<PropertyDescriptor.PredefinedValue> sortedAttributes = table.GetAllChildrenOfType<AttributeReference>()
                .Select(attribute => attribute.ToPredefinedValue()).ToList();

            // StringRepresentation comes from FullNameInScope, so "Customer.Id" sorts before
            // "Customer.Name".
            return ElementPickerProvider.CreatePickerElements(sortedAttributes.OrderBy(value => value.StringRepresentation));
        }

        /// <summary>
        /// Opens an element picker with all attributes.
        /// </summary>
        public static AttributeReference CallPicker(this IEnumerable<IPickerElement> rootElements, IAggregatorPresenter aggregator, DataTable table) {
            // A fresh GUID gives each opening its own id, and the empty second list means only
            // rootElements are offered.
            IPickerElement picker = ElementPickerProvider.PickElement(aggregator, Guid.NewGuid().ToString(), TargetName, false,
                Label, rootElements, Enumerable.Empty<IPickerElement>(), new ElementPickerProvider.TelemetryData {
                    CommandTarget = TargetName, Label = AllTabLabel, ObjectInEdition = table.AsAbstractObject()
                }, SearchPlaceholder);

            // A null picker result, or a value with no Object, yields null instead of throwing.
            return (AttributeReference)((PropertyDescriptor.PredefinedValue)picker?.Value)?.Object;
        }

        private static PropertyDescriptor.PredefinedValue ToPredefinedValue(this AttributeReference attribute) {
            // The attribute itself is stored as the value's Object, which is what CallPicker reads
            // back.
            return new PropertyDescriptor.PredefinedValue(attribute.FullNameInScope, attribute.Icon, attribute, true,
                Enumerable.Empty<Pair<CssProperty, string>>(), false, null);
        }

    }
}
