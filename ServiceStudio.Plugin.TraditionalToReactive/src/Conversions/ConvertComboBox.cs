/*
 * Turns a Web ComboBox into a Native Reactive Dropdown in Text mode. It reads the source from the
 * import additional data and the target from the obj argument. It then copies variable, mandatory,
 * labels, values, name, style, layout, empty value and record list. Labels and values are written
 * as parent.attribute paths. When no identifier attribute is set, the values fall back to the
 * parent entity's identifier. Each copy is skipped when its source is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using BridaNia.RuntimeCommon;
using DropdownWidget = ServiceStudio.Plugin.NRWidgets.Dropdown;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    // This widget converts a Web ComboBox into a Native Reactive Dropdown widget (NRWidgets.Dropdown).
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Dropdown.Kind)
    internal sealed class ConvertComboBox : CustomWidgetAbstractConverter<ConvertComboBox, ComboBox>
    {
        public override AbstractObjectKind SourceKind => AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Model.WebWidgets.ComboBox.Kind>.Instance;
        public override AbstractObjectKind TargetKind => DropdownWidget.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            // The source comes from the additional data, not the inherited originalObject. Both it
            // and widget are cast with as and then used directly, so this method expects a
            // ComboBox source and a Dropdown obj.
            var source = ObjectOriginAdditionalData.Get(sourceAdditionalData).GetSourceObject() as ComboBox;
            var widget = obj as DropdownWidget;
            AddOriginalKeyMetadata(source.Key.DatabaseValue());
            IDropdown reactiveWidget = widget;

            if (source.Variable is not null)
            {
                reactiveWidget.SetVariable(source.Variable.GetText());
            }

            if (source.Mandatory is not null)
            {
                reactiveWidget.SetMandatory(source.Mandatory.GetText());
            }

            if (source.SourceAttribute is not null)
            {
                // Labels join the parent name and the attribute name, so an attribute Name on
                // entity Customer gives Customer.Name.
                reactiveWidget.SetLabels(source.SourceAttribute.GetParent().Name + "." + source.SourceAttribute.Name);
            }

            if (source.SourceIdentifierAttribute is not null)
            {
                reactiveWidget.SetValues(source.SourceIdentifierAttribute.GetParent().Name + "." + source.SourceIdentifierAttribute.Name);
            }

            if (source.SourceIdentifierAttribute is not null)
            {
                reactiveWidget.SetValues(source.SourceIdentifierAttribute.GetParent().Name + "." + source.SourceIdentifierAttribute.Name);
            }
            else
            {
                // With no identifier attribute, values are derived from the label attribute's
                // parent, and only when that parent has a name.
                var IdAttributeName = source.SourceAttribute?.GetParent().Name;
                if (!IdAttributeName.IsNullOrEmpty()){

                    var entity = source.SourceAttribute?.GetParent();

                    // Entities and reference entities supply their own identifier name. Any other
                    // parent falls back to Id, so such a parent named Order gives Order.Id.
                    var identifier = entity switch
                    {
                        Entity entityConverted => entityConverted.Identifier.Name,
                        ReferenceEntity refEntityConverted => refEntityConverted.Identifier.Name,
                        _ => "Id"
                    };
                 
                    reactiveWidget.SetValues(source.SourceAttribute?.GetParent().Name + "." + identifier);
                }
            }

            if (!source.Name.IsNullOrEmpty())
            {
                widget.SetName(source.Name);
            }

            if(!source.Style.IsNullOrEmpty())
            {
                // The dropdown class is appended before quoting, so style Big becomes "Big
                // dropdown". An empty style gets no dropdown class at all.
                widget.SetStyle((source.Style + " dropdown").SurroundedInQuotes());
            }

            if(!source.Width.IsNullOrEmpty())
            {
                widget.Width = source.Width;
            }

            if(!source.MarginLeft.IsNullOrEmpty())
            {
                widget.MarginLeft = source.MarginLeft;
            }

            if(!source.MarginTop.IsNullOrEmpty())
            {
                widget.MarginTop = source.MarginTop;
            }

            widget.SetVisible("True");

            var specialListEntry = source.SpecialList.FirstOrDefault();

            // Only the first special-list entry counts, and only when it is not empty. Its label,
            // quoted, becomes the dropdown's empty value.
            if (specialListEntry != null && !specialListEntry.IsEmpty)
            {
                reactiveWidget.SetEmptyValue(specialListEntry.Label.SurroundedInQuotes());
            }

            var contentPlaceholder = widget.ChildPlaceholders
                ?.Where(p => p.TemplateName == "content")
                .FirstIfSingleOrDefault();

            // A content placeholder is created on the dropdown when the lookup returns none.
            if (contentPlaceholder == null)
            {
                new CustomPlaceholderWidget(widget)
                {
                    TemplateName = "content"
                };
            }

            if (source.SourceRecordList != null)
            {
                reactiveWidget.SetList(source.SourceRecordList.GetText());
            }

            // The mode is always Text, whatever the source list.
            reactiveWidget.DropdownMode = DropdownMode.Text;
        }
    }
}
