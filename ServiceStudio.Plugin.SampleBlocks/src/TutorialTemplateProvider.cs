/*
 * Exposes tutorial template checks through the TutorialTemplateValidateProvider base. Both the
 * tutorial-bundle test and full bundle validation are passed straight to the shared
 * TutorialTemplateValidation singleton. That is the same validator the debug validation command
 * calls.
 */
using System;

using BridaNia.Model;

using ServiceStudio.PluginAPI.SampleBlocks;
using ServiceStudio.PluginAPI.Templates;

using ServiceStudio.Plugins.Templates.Common;

namespace ServiceStudio.Plugin.SampleBlocks
{
    public class TutorialTemplateProvider : TutorialTemplateValidateProvider<TutorialTemplateProvider>
    {
        public override Boolean IsTutorialTemplate(IESpace templateBundle)
        {
            return ServiceStudio.Plugins.Templates.Common.TutorialTemplateValidation.Instance.IsTutorialTemplateBundle(templateBundle);
        }

        public override ValidationResult ValidateTemplateBundle(IESpace templateBundle)
        {
            return ServiceStudio.Plugins.Templates.Common.TutorialTemplateValidation.Instance.ValidateTempateBundle(templateBundle);
        }
    }
}
