/*
 * Converts a traditional web Link into a reactive Link and carries its contents across. After the
 * base conversion and recording the original key, it copies the enabled condition and the click
 * confirmation message when they exist. It copies the style in quotes when it is non-empty and the
 * custom style as is. It then clones every original child widget into the link's "content"
 * placeholder, creating that placeholder if needed.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using Widgets = ServiceStudio.Plugin.NRWidgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions {
    
    internal sealed class ConvertLink : CustomWidgetAbstractConverter<ConvertLink, ServiceStudio.Model.WebWidgets.Link> {
        
        public override AbstractObjectKind SourceKind {
            get {
                return ServiceStudio.Model.WebWidgets.AbstractSubmitWidgetKind<ServiceStudio.Model.WebWidgets.Link.Kind>.Instance;
            }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind {
            get {
                return ServiceStudio.Plugin.NRWidgets.Link.Kind.Instance;
            }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var newLink = widget as Widgets.Link;
            Widgets.ILink newLinkInterface = newLink;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());

            if (originalObject.Enabled != null)
            {
                newLinkInterface.SetEnabled(originalObject.Enabled.GetText());
            }
            // Both OnClick and its ConfirmationMessage must be set; a link with no click handler
            // or no message keeps the target's default.
            if (originalObject.OnClick != null && originalObject.OnClick.ConfirmationMessage != null)
            {
                newLinkInterface.SetConfirmationMessage(originalObject.OnClick.ConfirmationMessage.GetText());
            }
            if (!originalObject.Style.IsNullOrEmpty())
            {
                newLink.SetStyle(originalObject.Style.SurroundedInQuotes());
            }
            // CustomStyle is copied without a check, so an empty or null value on the source is
            // assigned as well.
            newLink.CustomStyle = originalObject.CustomStyle;
            NRWebWidgets.CustomPlaceholderWidget childPlaceholder =
                newLink.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            childPlaceholder ??= new NRWebWidgets.CustomPlaceholderWidget(newLink) {TemplateName = "content"};

            // Copy original children into link
            foreach (var childWidget in originalObject.ChildWidgets.ToArray())
            {
                ObjectCloner.CloneObject(childWidget, childPlaceholder);
            }
        }
    }
}
