/*
 * Converts a plugin Label widget into a reactive Label whose text lives as an Expression inside
 * its "content" placeholder. Convert copies the style only when it is present, forces visibility,
 * and finds or creates the content placeholder. It then places the source label's value text into
 * a new Expression there. Unlike the input converters, it records no original key metadata.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using Widgets = ServiceStudio.Plugin.NRWidgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions {
    
    internal sealed class ConvertLabel : CustomWidgetAbstractConverter<ConvertLabel, ServiceStudio.Plugin.Widgets.Label> {
        
        public override AbstractObjectKind SourceKind {
            get {
                return ServiceStudio.Plugin.Widgets.Label.Kind.Instance;
            }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind {
            get {
                return ServiceStudio.Plugin.NRWidgets.Label.Kind.Instance;
            }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var originalLabel = originalObject as ServiceStudio.Plugin.Widgets.Label;
            var newLabel = widget as ServiceStudio.Plugin.NRWidgets.Label;

            if (!originalLabel.Style.IsNullOrEmpty())
            {
                newLabel.SetStyle(originalLabel.Style.SurroundedInQuotes());
            }
            newLabel.SetVisible("True");

            // FirstIfSingleOrDefault is applied to the placeholders named "content". When it
            // yields null, a fresh "content" placeholder is created on the new label, so the
            // expression always has a parent.
            NRWebWidgets.CustomPlaceholderWidget childPlaceholder =
                    newLabel.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            childPlaceholder ??= new NRWebWidgets.CustomPlaceholderWidget(newLabel) {TemplateName = "content"};

            // Set placeholder text as the expression
            if (((ServiceStudio.Plugin.Widgets.ILabel)originalLabel).Value != null) {
                ((Widgets.IExpression)new Widgets.Expression(childPlaceholder, string.Empty)).SetValue(((ServiceStudio.Plugin.Widgets.ILabel)originalLabel).Value.Text);
            }
        }
    }
}
