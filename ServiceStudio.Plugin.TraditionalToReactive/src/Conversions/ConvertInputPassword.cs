/*
 * Converts a traditional password input into the same reactive Input kind used for ordinary
 * inputs, and sets InputType to Password. After the base conversion it records the original key,
 * forces visibility on, and copies the variable, enabled, mandatory, maximum length and style
 * settings. Unlike the plain input converter, it copies no prompt and adds no grid width or margin
 * classes.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using Widgets = ServiceStudio.Plugin.NRWidgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertInputPassword : CustomWidgetAbstractConverter<ConvertInputPassword, ServiceStudio.Model.WebWidgets.InputPassword>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.WebWidgets.AbstractInputKind<ServiceStudio.Model.WebWidgets.InputPassword.Kind>.Instance; }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Plugin.NRWidgets.Input.Kind.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            ServiceStudio.Plugin.NRWidgets.Input webInputPassword = widget as ServiceStudio.Plugin.NRWidgets.Input;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());

            // true.ToString() gives "True", so the converted field is always visible whatever the
            // source says.
            webInputPassword.SetVisible(true.ToString());
            ((Widgets.IInput)webInputPassword).SetVariable(originalObject.Variable?.GetText());
            ((Widgets.IInput)webInputPassword).SetEnabled(originalObject.Enabled?.GetText());
            ((Widgets.IInput)webInputPassword).SetMandatory(originalObject.Mandatory?.GetText());
            ((Widgets.IInput)webInputPassword).MaxLength = originalObject.MaxLength;
            // The source style is quoted as a whole string; when it is null, the ?. passes null to
            // SetStyle.
            webInputPassword.SetStyle(originalObject.Style?.SurroundedInQuotes());
            ((Widgets.IInput)webInputPassword).InputType = ServiceStudio.Plugin.NRWidgets.Enumerations.InputType.Password;
        }
    }
}
