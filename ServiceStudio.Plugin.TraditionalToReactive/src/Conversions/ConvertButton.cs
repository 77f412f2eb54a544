/*
 * Turns a Web Button into a Native Reactive Button. After the base conversion runs, it reads the
 * inherited widget and originalObject and copies the enabled expression. It builds one style class
 * string, adds a height style, and puts a Text holding the label into a content placeholder. Last,
 * it carries over the click confirmation message. The style string collects the source style, an
 * Is_Default marker and grid width and margin classes, in that order, and is set only when
 * something remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.RuntimeCommon;
using ButtonWidget = ServiceStudio.Plugin.NRWidgets.Button;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    // Handles conversion of Web Button widgets into Native Reactive Button widgets.
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Button.Kind)
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Text.Kind)
    // @DependsOn(ServiceStudio.Model.WebWidgets.Button.Kind)
    // @RequiredContent(ServiceStudio.Plugin.NRWidgets.Text.Kind, 1)
    internal sealed class ConvertButton : CustomWidgetAbstractConverter<ConvertButton, Model.WebWidgets.Button>
    {
        public override AbstractObjectKind SourceKind => AbstractSubmitWidgetKind<Model.WebWidgets.Button.Kind>.Instance;
        public override AbstractObjectKind TargetKind => ButtonWidget.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            // The same widget is held both as the concrete Button, for style and placeholders, and
            // as the IButton interface, for the reactive setters.
            var button = widget as ButtonWidget;
            IButton reactiveButton = button;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());

            if (originalObject.Enabled != null)
            {
                reactiveButton.SetEnabled(originalObject.Enabled.GetText());
            }

            // Style is seeded from the source, or empty when null, so the appends below never see
            // null. Example: with Style null and IsDefault true, the string is Is_Default after
            // the trim.
            string roundedCss = originalObject.Style ?? string.Empty;

            if (originalObject.IsDefault)
            {
                roundedCss = (roundedCss + " Is_Default").Trim();
            }

            roundedCss =
                WidgetHtmlStyleConverter.AppendGridWidthAndMarginLeftClasses(
                    roundedCss,
                    originalObject.EffectiveWidth,
                    originalObject.Width,
                    originalObject.EffectiveMarginLeft,
                    originalObject.MarginLeft);

            if (!roundedCss.IsNullOrEmpty())
            {
                button.SetStyle(roundedCss.Trim().SurroundedInQuotes());
            }

            string height = originalObject.Height;

            if (!height.IsNullOrEmpty())
            {
                // A source height of 40px becomes the inline style entry height: 40px on the
                // button.
                WidgetHtmlStyleConverter.UpsertExtendedProperty(button, "style", $"height: {height}", true);
            }

            var contentPlaceholder = button.ChildPlaceholders
                ?.Where(p => p.TemplateName == "content")
                .FirstIfSingleOrDefault();

            // When no content placeholder comes back, including when ChildPlaceholders is null,
            // one is created so the label Text has a parent.
            if (contentPlaceholder == null)
            {
                contentPlaceholder = new CustomPlaceholderWidget(button)
                {
                    TemplateName = "content"
                };
            }

            var textExpression = new Model.NRWebWidgets.Text(contentPlaceholder, "dummy")
            {
                Value = originalObject.Label.GetText().WithoutSurroundingQuotes()
            };

            // A confirmation message is carried over only when the click also has a destination. A
            // message on a click with no destination is dropped.
            if (originalObject.OnClick?.Destination != null && originalObject.OnClick.ConfirmationMessage != null)
            {
                reactiveButton
                    .SetConfirmationMessage(originalObject.OnClick.ConfirmationMessage.DisplayName);
            }
        }
    }
}
