/*
 * Converts a traditional web Input widget into a reactive Input widget. Convert lets the base
 * converter run first and then works on its widget and originalObject members. It records the
 * original key as metadata, forces visibility on, and copies the variable, prompt, maximum length,
 * enabled and mandatory settings as expression text. It then hands off to CopyInputCssClasses to
 * merge the style classes.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Expressions;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using Widgets = ServiceStudio.Plugin.NRWidgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertInput : CustomWidgetAbstractConverter<ConvertInput, ServiceStudio.Model.WebWidgets.Input>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.WebWidgets.AbstractInputKind<ServiceStudio.Model.WebWidgets.Input.Kind>.Instance; }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Plugin.NRWidgets.Input.Kind.Instance; }
        }

        /// <summary>
        /// The ?. before GetText passes null on for any unset source expression, so unset
        /// properties stay unset on the new input instead of becoming empty text.
        /// </summary>
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            ServiceStudio.Plugin.NRWidgets.Input newInput = widget as ServiceStudio.Plugin.NRWidgets.Input;
            ICustomWidget newInputWidget = newInput;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());

            // true.ToString() yields "True", the expression text that makes the converted input
            // always visible.
            newInput.SetVisible(true.ToString());
            ((Widgets.IInput)newInput).SetVariable(originalObject.Variable?.GetText());
            ((Widgets.IInput)newInput).SetPrompt(originalObject.Prompt?.GetText());
            ((Widgets.IInput)newInput).MaxLength = originalObject.MaxLength;
            ((Widgets.IInput)newInput).SetEnabled(originalObject.Enabled?.GetText());
            ((Widgets.IInput)newInput).SetMandatory(originalObject.Mandatory?.GetText());
            CopyInputCssClasses(originalObject, newInputWidget);
        }

        /// <summary>
        /// Builds one class string: the target's existing style text comes first, followed by the
        /// source style with the grid width and left margin classes derived from the source. For
        /// example, an existing style "a" and a source style " b " with no added grid classes give
        /// "a b", which is stored quoted.
        /// </summary>
        private static void CopyInputCssClasses(ServiceStudio.Model.WebWidgets.Input originalObject, ICustomWidget inputWidget)
        {
            ServiceStudio.Plugin.NRWidgets.Input input = inputWidget as ServiceStudio.Plugin.NRWidgets.Input;
            var inputClass = input.Style?.TryGetPreviewText(true)?.Trim() ?? string.Empty;
            string classFromWebWidget = originalObject.Style ?? string.Empty;
            classFromWebWidget = ServiceStudio.Plugin.TraditionalToReactive.Helpers.WidgetHtmlStyleConverter.AppendGridWidthAndMarginLeftClasses(
                classFromWebWidget,
                originalObject.EffectiveWidth,
                originalObject.Width,
                originalObject.EffectiveMarginLeft,
                originalObject.MarginLeft);
            string combinedStyles = string.IsNullOrWhiteSpace(inputClass)
                ? classFromWebWidget.Trim()
                : inputClass + " " + classFromWebWidget.Trim();
            // When both parts are blank, the target style is left as it was instead of being set
            // to an empty quoted string.
            if (!string.IsNullOrWhiteSpace(combinedStyles))
            {
                input.SetStyle(combinedStyles.Trim().SurroundedInQuotes());
            }
        }
    }
}
