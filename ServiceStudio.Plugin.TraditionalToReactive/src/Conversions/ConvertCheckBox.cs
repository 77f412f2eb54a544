/*
 * Turns a Web CheckBox into a Native Reactive Checkbox. After the base conversion, it copies the
 * key, variable, enabled expression and style onto the inherited widget.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using BridaNia.RuntimeCommon;
using Checkbox = ServiceStudio.Plugin.NRWidgets.Checkbox;

namespace ServiceStudio.Conversions
{
    // This widget converts a Web Checkbox into a Native Reactive Checkbox (NRWidgets.Checkbox).
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Checkbox.Kind)
    internal sealed class ConvertCheckBox : CustomWidgetAbstractConverter<ConvertCheckBox, Model.WebWidgets.CheckBox>
    {
        public override AbstractObjectKind SourceKind => AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Model.WebWidgets.CheckBox.Kind>.Instance;
        public override AbstractObjectKind TargetKind => Checkbox.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var widget = this.widget as Checkbox;
            ICheckbox reactiveWidget = widget;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());

            // Variable and Enabled are copied as expression text only when present. A null source
            // leaves the target as the base conversion left it.
            if (originalObject.Variable is not null)
            {
                reactiveWidget.SetVariable(originalObject.Variable.GetText());
            }

            if (originalObject.Enabled is not null)
            {
                reactiveWidget.SetEnabled(originalObject.Enabled.GetText());
            }

            // Visibility is set to the literal True regardless of the source.
            widget.SetVisible("True");

            // Style is quoted as a text literal, so a class list such as MyCheck becomes the
            // expression "MyCheck". An empty style sets nothing.
            if (!originalObject.Style.IsNullOrEmpty())
            {
                widget.SetStyle(originalObject.Style.SurroundedInQuotes());
            }
        }
    }
}
