/*
 * Turns a text widget into a string: the kind override names the source, and Convert supplies the
 * resulting text.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRWebWidgets_TextToText :
        AutoRegistryConversionToText<ConversionFromNRWebWidgets_TextToText, Text> {
        public override AbstractObjectKind SourceKind { get { return AbstractTopLevelWidgetKind<Text.Kind>.Instance; } }

        /// <summary>
        /// Returns Value as is, with no trimming or escaping.
        /// </summary>
        protected override string Convert(Text obj) {
            return obj.Value;
        }
    }
}
