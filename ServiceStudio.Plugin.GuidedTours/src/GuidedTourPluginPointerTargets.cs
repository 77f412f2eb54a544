/*
 * Maps elements of the plugin's dialog window to pointer targets that guided tour steps can aim
 * at. Each target pairs an element name with the same wrapper path, so every element is looked up
 * inside that one window class. Fixed elements are reached through the Elements dictionary, keyed
 * by the public constants. Screen templates, whose keys vary, get a new target built on each
 * request.
 */
using BridaNia.GuidedTour.Framework;
using System.Collections.Generic;


namespace ServiceStudio.Plugin.GuidedTours
{
    public static class GuidedTourPluginPointerTargets
    {

        #region Plugin View

        /// <summary>
        /// Shared ElementPath of every target here; changing it moves all of them to a different
        /// window.
        /// </summary>
        private const string PluginViewWrapperClassName = "ServiceStudio.WebViewImplementation.DialogWindow";

        /// <summary>
        /// The public constants are dictionary keys and not always the element names. For example,
        /// CreateAppButton resolves to the element named NextButton, and
        /// ScreenTemplateDialogCreateScreenButton resolves to CreateScreenButton.
        /// </summary>
        public const string ApplicationCreationExperienceFromScratch = "ApplicationCreationExperience|FromScratch";
        public const string ApplicationNameInput = "ApplicationNameInput";
        public const string CreateAppButton = "CreateAppButton";
        public const string ScreenTemplateDialogCreateScreenButton = "ScreenTemplateDialogCreateScreenButton";

        public const string ScreenTemplateDialogTemplatesListScrollBar = "ScreenTemplateDialogTemplatesListScrollBar";
        public const string ScreenTemplateDialogSelectedTemplate = "ScreenTemplateDialogSelectedTemplate";

        /// <summary>
        /// Builds a new target on each call by prefixing the key, so templateKey "X" gives the
        /// element name "Template|X". Interpolating a null key yields "Template|".
        /// </summary>
        public static GuidedTourStepTarget GetScreenTemplateTarget(string templateKey) => new GuidedTourStepTarget
        {
            ElementName = $"Template|{templateKey}",
            ElementPath = PluginViewWrapperClassName
        };

        /// <summary>
        /// Has one entry for each of the six constants above. Template targets have no entry here
        /// and come from GetScreenTemplateTarget instead.
        /// </summary>
        public static readonly Dictionary<string, GuidedTourStepTarget> Elements = new Dictionary<string, GuidedTourStepTarget>
        {
            {
                ApplicationCreationExperienceFromScratch,
                new GuidedTourStepTarget
                {
                    ElementName = "ApplicationCreationExperience|FromScratch",
                    ElementPath = PluginViewWrapperClassName
                }
            },
            {
                ScreenTemplateDialogCreateScreenButton,
                new GuidedTourStepTarget
                {
                    ElementName = "CreateScreenButton",
                    ElementPath = PluginViewWrapperClassName
                }
            },
            {
                ApplicationNameInput,
                new GuidedTourStepTarget
                {
                    ElementName = "ApplicationNameInput",
                    ElementPath = PluginViewWrapperClassName
                }
            },
            {
                CreateAppButton,
                new GuidedTourStepTarget
                {
                    ElementName = "NextButton",
                    ElementPath = PluginViewWrapperClassName
                }
            },
            {
                ScreenTemplateDialogTemplatesListScrollBar,
                new GuidedTourStepTarget
                {
                    ElementName = "TemplateListScroll",
                    ElementPath = PluginViewWrapperClassName
                }
            },
            {
                ScreenTemplateDialogSelectedTemplate,
                new GuidedTourStepTarget
                {
                    ElementName = "SelectedTemplate",
                    ElementPath = PluginViewWrapperClassName
                }
            }
        };

        #endregion
    }
}
