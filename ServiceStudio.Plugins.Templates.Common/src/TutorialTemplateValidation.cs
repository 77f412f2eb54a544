/*
 * Checks whether a template bundle module matches the tutorial it is meant to support. Tutorial
 * expectations come from a JSON feature value, which is deserialized into per-use-case lists of
 * tutorials keyed by app type. Each tutorial names accelerators and an optional screen template.
 * IsTutorialTemplateBundle only asks whether such a tutorial exists. ValidateTempateBundle looks
 * up the same entry and checks the bundle's accelerator blocks and screens against it. Each failed
 * check appends a message with a leading newline and a trailing carriage return, and passing
 * checks add no text.
 */
namespace ServiceStudio.Plugins.Templates.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Templates;

    /// <summary>
    /// Each object is one entry of the JSON array: its use case selects the entry, and its
    /// tutorials are then matched by app type.
    /// </summary>
    [Serializable]
    internal class UseCaseTutorialParameter
    {
        public string UseCase { get; set; }

        [JsonProperty("tutorials")]
        public TutorialParameter[] TutorialParameters { get; set; }
    }

    [Serializable]
    internal class TutorialParameter
    {
        public string AppType { set; get; }

        [JsonProperty("accelerators")]
        public AcceleratorParameter[] AcceleratorParams { set; get; }

        [JsonProperty("screenTemplate")]
        public ScreenTemplateParameter ScreenTemplateParam { set; get; }
    }

    /// <summary>
    /// Name is matched against an accelerator's template title and ContainerName against a widget
    /// name inside it. ContainerKind, when set, is a type name resolved with Type.GetType.
    /// </summary>
    [Serializable]
    public class AcceleratorParameter
    {
        public string Name { set; get; }
        public string ContainerName { set; get; }
        public string ContainerKind { set; get; }
        public string WidgetType { set; get; }
        public string DetailLinkField { set; get; }
    }

    /// <summary>
    /// The second '*'-separated segment of Key must equal the screen's ObjectKey text, and
    /// ValidatePropertyValue is compared with widget names.
    /// </summary>
    [Serializable]
    public class ScreenTemplateParameter
    {
        public string Key { set; get; }
        public string Name { set; get; }
        public string Category { set; get; }
        public string ValidatePropertyValue { set; get; }
    }

    public class TutorialTemplateValidation 
    {
        /// <summary>
        /// Single shared instance, created by the static constructor.
        /// </summary>
        internal static TutorialTemplateValidation Instance { get; }
        static TutorialTemplateValidation()
        {
            Instance = new TutorialTemplateValidation();
        }
        
        /// <summary>
        /// Reads the app type from the bundle and runs the full validation for that type.
        /// </summary>
        public ValidationResult ValidateTempateBundle(IESpace templateBundle)
        {
            string appType = TemplatesHelper.AppType(templateBundle);

            return ValidateTempateBundle(templateBundle, appType);
        }

        /// <summary>
        /// Returns false for modules that are not template bundles or have no use case, before the
        /// JSON feature value is read.
        /// </summary>
        public bool IsTutorialTemplateBundle(IESpace templateBundle)
        {
            if(!templateBundle.IsTemplateBundle)
            {
                return false;
            }

            string templateUseCase = TemplatesHelper.GetTemplateUseCase(templateBundle);

            if (templateUseCase.IsNullOrEmpty())
            {
                return false;
            }
            string appType = TemplatesHelper.AppType(templateBundle);
            var useCaseAppType = new UseCaseAppType(templateUseCase, appType);
            var tutorialParam = this.GetTutorialParameter(useCaseAppType);

            return tutorialParam != null;
        }

#region private
        /// <summary>
        /// Stops at the first blocking problem: no tutorial entry, or neither accelerators nor
        /// screens. Otherwise the accelerator and screen checks both run and their messages are
        /// concatenated.
        /// </summary>
        private ValidationResult ValidateTempateBundle(IESpace templateBundle, string appType)
        {
            ValidationResult validationResult = new ValidationResult();
            var templateUseCase = TemplatesHelper.GetTemplateUseCase(templateBundle);
            var useCaseAppType = new UseCaseAppType(templateUseCase, appType);

            var tutorialParam =  this.GetTutorialParameter(useCaseAppType);

            if (tutorialParam == null)
            {
                validationResult.Message += $"\nThere is no {appType} tutorial for use case {templateUseCase}.\r";

                return validationResult;
            }

            // Only blocks marked as accelerators in their metadata count, while every screen in
            // the module is a candidate screen template.
            var accelerators = templateBundle.GetAllDescendantsOfType<IBlock>().
            Where(block => block.GetMetadataIsAccelerator()).ToList();

            var screenTemplates = templateBundle.GetAllDescendantsOfType<IScreen>().ToList();

            if (!accelerators.Any() && !screenTemplates.Any())
            {
                validationResult.Message += $"\nThere are no accelerators or screen templates in module {templateBundle.Name}.\r";

                return validationResult;
            }

            // When the bundle has screens but no accelerators, the tutorial's accelerator list is
            // not checked at all.
            if (accelerators.Any())
            {
                validationResult.Message += this.ValidateAccelerators(accelerators, templateBundle.Name, tutorialParam.AcceleratorParams);
            }

            // A tutorial without a screen template entry skips the screen check.
            if (screenTemplates.Any() && tutorialParam.ScreenTemplateParam != null)
            {
                validationResult.Message += this.ValidateScreenTemplate(screenTemplates, templateBundle.Name, tutorialParam.ScreenTemplateParam);
            }

            return validationResult;
        }

        /// <summary>
        /// Runs one check per expected accelerator and joins the results, so two missing
        /// accelerators produce two message lines.
        /// </summary>
        private string ValidateAccelerators(IEnumerable<IBlock> accelerators, string moduleName, IEnumerable<AcceleratorParameter> acceleratorParameters)
        {
            string rtn = string.Empty;

            acceleratorParameters.Apply(param => rtn += ValidateAccelerator(accelerators, moduleName, param));

            return rtn;
        }

        private static string ValidateAccelerator(IEnumerable<IBlock> accelerators, string moduleName, AcceleratorParameter acceleratorParam)
        {
            // The first block whose template title equals the expected name is used, and any later
            // duplicates are ignored.
            var accelerator = accelerators.FirstOrDefault(accel => TemplatesHelper.GetTemplateTitle(accel) == acceleratorParam.Name);
            if (accelerator == null)
            {
                return $"\nNo accelerator of metadata title '{acceleratorParam.Name}' found in module {moduleName}.\r";
            }

            return ValidateAcceleratorContent(accelerator, acceleratorParam);
        }

        private static string ValidateAcceleratorContent(IBlock accel, AcceleratorParameter acceleratorParam)
        {
            string error = string.Empty;
            string acceleratorName = acceleratorParam.Name;

            // The container is the first widget anywhere inside the block whose name equals
            // ContainerName.
            var accelerator = accel.GetAllDescendantsOfType<ServiceStudio.PluginAPI.Model.UI.IWidget>().FirstOrDefault(c => c.Name == acceleratorParam.ContainerName);

            if (accelerator == null)
            {
                error += $"\naccelerator '{acceleratorName}' does not have a container '{acceleratorParam.ContainerName}'.\r";
                return error;
            }

            //First test for the specific ContainerKind
            Type containerKindInterface = acceleratorParam.ContainerKind == null ? null : Type.GetType(acceleratorParam.ContainerKind);

            // Type.GetType returns null for a name it cannot resolve, so such a ContainerKind
            // falls back to the generic ICustomWidget check instead of failing.
            if(containerKindInterface != null)
            {
                if (accelerator.GetType().GetInterfaces().Contains(containerKindInterface) == false)
                {
                    error += $"\naccelerator '{acceleratorName}' does not have a container of type '{acceleratorParam.ContainerKind}'.\r";
                }
            }
            else
            {
                //If no specific type, then we need to check for any custom widget
                if (accelerator.GetType().GetInterfaces().Contains(typeof(ICustomWidget)) == false)
                {
                    error += $"\naccelerator '{acceleratorName}' does not have a container of type 'ICustomWidget'.\r";
                }
            }
            
            

            // A WidgetType other than List or Table maps to an empty string, which skips both the
            // list search and the detail-link check.
            string listStyleClasses = GetRecordsListWidgeType(acceleratorParam);

            if (listStyleClasses.IsNullOrEmpty() == false)
            {
                // Matching is by substring after double quotes are removed. For example, a Style
                // expression of "list list-group" becomes list list-group and matches a List.
                var list = accelerator.GetAllDescendantsOfType<ICustomWidget>().FirstOrDefault(w => GetExpressionPropertyValue(w, "Style").Replace("\"", string.Empty).Contains(listStyleClasses));

                if (list == null)
                {
                    error += $"\naccelerator '{acceleratorName}' does not have a '{acceleratorParam.WidgetType}'.\r";

                    return error;
                }

                // The detail-link field is searched for only among widgets inside the found list,
                // as a substring of their Value expression.
                if(acceleratorParam.DetailLinkField.IsNullOrEmpty() == false
                     && list.GetAllDescendantsOfType<ICustomWidget>().FirstOrDefault(w => GetExpressionPropertyValue(w, "Value").Contains(acceleratorParam.DetailLinkField)) == null)
                {
                    error += $"\n'{acceleratorParam.WidgetType}' does not have a child with Value '{acceleratorParam.DetailLinkField}'.\r";
                }
            }

            return error;
        }

        private static string GetRecordsListWidgeType(AcceleratorParameter acceleratorParam)
        {
            // Maps the tutorial's widget type to the style classes that identify it: List to "list
            // list-group", Table to "table", and anything else to empty.
            if (acceleratorParam.WidgetType == "List")
            {
                return "list list-group";
            }
            if (acceleratorParam.WidgetType == "Table")
            {
                return "table";
            }

            return string.Empty;
        }

        private static string GetExpressionPropertyValue(ICustomWidget widget, string propertyName)
        {
            // Evaluates the first string expression property with the given name against the
            // widget. A missing property yields an empty string, which never contains a non-empty
            // search text.
            return widget.CustomWidgetDescriptor.Properties.OfType<ExpressionProperty<string>>().Where(exp => exp.Name == propertyName).FirstOrDefault()?.GetExpressionValue(widget) ?? string.Empty;
        }

        private string ValidateScreenTemplate(IEnumerable<IScreen> screenTemplates, string moduleName, 
                                            ScreenTemplateParameter param)
        {
            // Uses the first screen whose template title equals the expected name.
            var screenTemplate = screenTemplates.FirstOrDefault(screen => screen.GetTemplateTitle() == param.Name);

            if (screenTemplate == null)
            {
                return $"\nNo screen template of metadata title '{param.Name}' found in module {moduleName}.\r";
            }

            return ValidateScreenTemplateProperties (screenTemplate, param);
        }

        private string ValidateScreenTemplateProperties(IScreen screenTemplate, ScreenTemplateParameter param)
        {
            string error = string.Empty;
            // Takes the segment after the first '*', so a key of "abc*42" gives "42". A key
            // without '*' makes the index throw.
            var keyNR = param.Key.Split('*')[1];

            // The three checks run independently, so one screen can collect up to three messages.
            if(screenTemplate.ObjectKey.ToString() != keyNR)
            {
                error += $"\nScreem template '{param.Name}' does not match key '{keyNR}'.\r";
            }

            if (screenTemplate.GetTemplateCategory() != param.Category)
            {
                error += $"\nScreen template '{param.Name}' is not in category '{param.Category}'.\r";
            }

            // Passes when any widget in the screen has a name equal to ValidatePropertyValue.
            if (screenTemplate.GetAllDescendantsOfType<ICustomWidget>().Any(c => c.Name == param.ValidatePropertyValue) == false)
            {
                error += $"\nScreen template '{param.Name}' does not have element '{param.ValidatePropertyValue}'.\r";
            }

            return error;
        }

        private TutorialParameter GetTutorialParameter(UseCaseAppType useCaseAppType)
        {
            // The feature value is read and deserialized again on every call, so each lookup sees
            // its current content.
            var jsonValue = WorkspaceProvider.Features.GetValue<string>("cbafc1da-9484-5bed-9f70-f0e19bea7c8c");
            var tutorialParameters = JsonConvert.DeserializeObject<UseCaseTutorialParameter[]>(jsonValue);

            // Entries sharing a use case are merged before the first tutorial with a matching app
            // type is chosen. The result is null when none matches.
            return tutorialParameters.Where(t => t.UseCase == useCaseAppType.UseCase).
            SelectMany(t => t.TutorialParameters).FirstOrDefault(t => t.AppType == useCaseAppType.AppType);
        }

        #endregion
    }

    /// <summary>
    /// Immutable pair used as the lookup key into the tutorial configuration.
    /// </summary>
    public class UseCaseAppType
    {
        public UseCaseAppType(string useCase, string appType)
        {
            this.UseCase = useCase;
            this.AppType = appType;
        }

        public string UseCase { get; }

        public string AppType { get; }
    }
}
