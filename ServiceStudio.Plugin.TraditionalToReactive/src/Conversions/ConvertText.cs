/*
 * Converts a traditional Text widget into a reactive Text widget and carries over its style name
 * as a quoted literal.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using Text = ServiceStudio.Model.WebWidgets.Text;

namespace ServiceStudio.Conversions {
    sealed class ConvertText : CustomAutoRegistryKindConversion<ConvertText> {
        public override AbstractObjectKind SourceKind => ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<Text.Kind>.Instance;
        public override AbstractObjectKind TargetKind => Model.NRWebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.NRWebWidgets.Text.Kind>.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            // The source Text is taken from the origin additional data, because obj is already
            // treated as the new reactive Text.
            var sourceObject = ObjectOriginAdditionalData.Get(sourceAdditionalData).GetSourceObject() as Text;
            var newText = obj as ServiceStudio.Model.NRWebWidgets.Text;
            // A null or empty style leaves the new text's style untouched. Otherwise the name is
            // wrapped by SurroundedInQuotes, unlike the data cell converter, which uses
            // ToSourceCode.
            if (!sourceObject.Style.IsNullOrEmpty()) {
                newText.SetStyle(StringUtils.SurroundedInQuotes(sourceObject.Style));
            }
        }
    }
}
