/*
 * Builds the step list for a guided tutorial that starts from an app use case. The constructor
 * settles the use case and app type, reads a JSON array of per-use-case settings from the
 * workspace features, and picks the matching use-case entry and then its tutorial for the app
 * type. CreateSteps turns that choice into a fixed step sequence and adds a detail-screen step
 * only when a screen template is configured. Steps are built once, and the same array is returned
 * on every read. Each instance gets its own journey id.
 */
using Newtonsoft.Json;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Workspace;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial
{
    internal class StartFromAppUseCaseTutorial : IGuidedTour, ITutorial
    {
        private readonly UseCaseTutorialParameter? useCaseTutorialParameters;
        private readonly TutorialParameters? tutorialParameters;
        private readonly UseCaseAppType useCaseAppType;
        private readonly IGuidedTourStep[] steps;
        public StartFromAppUseCaseTutorial(IWorkspace workspace, GuidedTourParameters? tourParameters)
        {
            // This must run first, because the use case and app type drive both JSON lookups below
            // and are handed to the CreateApp step.
            useCaseAppType = GetUseCaseAppTypeOrDefault(workspace, tourParameters);

            // The settings arrive as one JSON string stored under a fixed feature key and are
            // deserialized into an array of use-case entries.
            var useCaseTutorialRaw = WorkspaceProvider.Features.GetValue<string>("cbafc1da-9484-5bed-9f70-f0e19bea7c8c");
            var useCaseTutorial = JsonConvert.DeserializeObject<UseCaseTutorialParameter[]>(useCaseTutorialRaw);

            // The first entry whose UseCase equals the resolved use case is kept. With no match
            // the field stays null.
            useCaseTutorialParameters = useCaseTutorial
                    .Where(t => t.UseCase == useCaseAppType.UseCase)
                    .FirstOrDefault();

            // This is null when no use-case entry matched or when none of its tutorials has the
            // resolved app type. Step creation relies on a match being found.
            tutorialParameters = useCaseTutorialParameters?.TutorialParameters.FirstOrDefault(t => t.AppType == useCaseAppType.AppType);

            steps = CreateSteps().ToArray();
            TutorialJourneyId = Guid.NewGuid();
        }
        public IGuidedTourStep[] Steps => steps;

        public bool CanGoBackInSteps => false;

        public bool ShowOnCloseConfirmationDialog => true;

        public bool IsDialogAlwaysOnTop => true;

        public bool IsDialogSticky => true;

        public Guid TutorialJourneyId { get; }

        private static UseCaseAppType GetUseCaseAppTypeOrDefault(IWorkspace workspace, GuidedTourParameters? tourParameters)
        {
            // Without tour parameters the workspace supplies its default pairing. Otherwise the
            // "usecase" and "apptype" entries are both read and turned into strings, so a caller
            // must provide both.
            if (tourParameters is null) return workspace.GetDefaultUseCaseAppType();
            var parameters = tourParameters.Parameters;
            string useCase = parameters["usecase"].ToString();
            string appType = parameters["apptype"].ToString();
            return new UseCaseAppType(useCase, appType);
        }

        private List<IGuidedTourStep> CreateSteps()
        {
            var guidedTourSteps = new List<IGuidedTourStep>{
                                            new CreateApp(useCaseAppType),
                                            new SetLayout(),
                                            new UsingAccelerators(tutorialParameters!.AcceleratorParams),
                                            new OneClickPublish(),
                                            new AfterOneClickPublish(),
                                            new OpenInBrowser()
                                        };

            if (tutorialParameters!.ScreenTemplateParam is not null)
            {
                // The detail screen links from the last configured accelerator, so a screen
                // template needs at least one accelerator; Last throws on an empty array.
                var acceleratorParameter = tutorialParameters.AcceleratorParams.Last();
                var widgetParameter = tutorialParameters.WidgetParams?.FirstOrDefault(); // In case of no Widget on use case tutorial
                var createDetailScreen = new CreateDetailScreen(acceleratorParameter, widgetParameter, tutorialParameters.ScreenTemplateParam, useCaseTutorialParameters!.DetailLinkCopy);
                // Index 3 places the detail screen right after UsingAccelerators, giving
                // CreateApp, SetLayout, UsingAccelerators, CreateDetailScreen, OneClickPublish,
                // AfterOneClickPublish, OpenInBrowser: seven steps instead of six.
                guidedTourSteps.Insert(3, createDetailScreen);
            }
            return guidedTourSteps;
        }
    }

    [Serializable]
    internal class UseCaseTutorialParameter
    {
        public string UseCase { get; set; }
        /// <summary>
        /// The JSON uses the keys "tutorials", "accelerators", "widgets" and "screenTemplate" for
        /// these members. Properties without an attribute are matched by their own names.
        /// </summary>
        [JsonProperty("tutorials")]
        public TutorialParameters[] TutorialParameters { get; set; }
        public string DetailLinkCopy { get; set; }
    }
    [Serializable]
    internal class TutorialParameters
    {
        public string AppType { get; set; }
        [JsonProperty("accelerators")]
        public AcceleratorParameter[] AcceleratorParams { get; set; }
        [JsonProperty("widgets")]
        public WidgetParameter[]? WidgetParams { get; set; }
        [JsonProperty("screenTemplate")]
        public ScreenTemplateParameter? ScreenTemplateParam { get; set; }
    }

    [Serializable]
    public class AcceleratorParameter
    {
        public string Name { get; set; }
        public string ContainerName { get; set; }
        public string ContainerKind { get; set; }
        public string WidgetType { get; set; }
        public string DetailLinkField { get; set; }
        public int DragPointerPositionLeftOffset { get; set; }
        public int DragPointerPositionTopOffset { get; set; }
        public int DropPointerPositionLeftOffset { get; set; }
        public int DropPointerPositionTopOffset { get; set; }
    }

    [Serializable]
    public class WidgetParameter : AcceleratorParameter
    {
        public string Text { get; set; }
    }
    [Serializable]
    public class ScreenTemplateParameter
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string ValidatePropertyValue { get; set; }
    }
}
