/*
 * Creates flow nodes (screens or emails) in a UI flow from templates picked by the user, and
 * serves as the base for concrete create commands. The IWebFlow entry points cast to IUIFlow and
 * pass on to the IUIFlow overloads that subclasses implement. The main InnerExecute builds a
 * lazily loaded template list, warms it on a background task, starts loading modules
 * asynchronously and hands the lazy list to a selection callback. The chosen keys are then
 * resolved to templates and their modules are loaded if still pending. Nodes are instantiated,
 * simplified by screen composition, renamed and checked for menu inclusion. Template listing marks
 * each template's compatibility with the flow's theme chain and reports telemetry.
 */
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugins.Templates.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ServiceStudio.Plugins.Templates.Common.Model;
using BridaNia.Model.Enumerations;
using BridaNia.ModelExtensions.Templates;
using BridaNia.RuntimeCommon;
using System.Threading;
using ServiceStudio.Presenter;
using IWebFlow = ServiceStudio.PluginAPI.Model.UI.IWebFlow;
using IModelObject = ServiceStudio.PluginAPI.Model.IModelObject;

namespace ServiceStudio.Plugin.ScreenTemplates.Commands
{
    abstract partial class AbstractCreateUIFlowNodeFromTemplate<TNode, TCommand> : CustomCommand<TCommand, IWebFlow>
        where TNode : IUIFlowNode
        where TCommand : CustomCommand<TCommand, IWebFlow>, new()
    {
        /// <summary>
        /// One selection from the template picker: the template key, the name for the new node, the
        /// include-in-menu flag and the screen composition choices. If any choice has a null
        /// TemplateKey, InnerExecute creates nothing.
        /// </summary>
        internal class TemplateChoice
        {
            public string TemplateKey;

            public string ScreenName;

            public ScreenComposition ScreenComposition;

            public bool IncludeInMenu
            {
                get;
                set;
            }

            public TemplateChoice(string templateKey, string screenName, bool includeInMenu = false, ScreenComposition screenComposition = default)
            {
                TemplateKey = templateKey;
                ScreenName = screenName;
                IncludeInMenu = includeInMenu;
                ScreenComposition = screenComposition;
            }
        }

        /// <summary>
        /// Supplies the node name, node creation, the template bundles and module loading and
        /// unloading used by every step of InnerExecute.
        /// </summary>
        protected internal UIFlowNodeTemplatesManager<TNode> Manager { get; set; }

        protected AbstractCreateUIFlowNodeFromTemplate(UIFlowNodeTemplatesManager<TNode> manager)
        {
            Manager = manager;
        }

        protected abstract CustomCommandResult InnerExecute(IUIFlow target, CustomCommandArgs args);

        /// <summary>
        /// By default the recorded path runs exactly like normal execution and ignores
        /// additionalInfo.
        /// </summary>
        protected virtual CustomCommandResult InnerRecorderExecute(IUIFlow target, CustomCommandArgs args, string? additionalInfo = null)
        {
            return InnerExecute(target, args);
        }

        /// <summary>
        /// Sealed, so subclasses override the IUIFlow overload instead; the cast throws
        /// InvalidCastException if the target is not an IUIFlow.
        /// </summary>
        protected sealed override CustomCommandResult InnerRecorderExecute(IWebFlow target, CustomCommandArgs args, string? additionalInfo = null)
        {
            return InnerRecorderExecute((IUIFlow)target, args, additionalInfo);
        }

        /// <summary>
        /// The returned selector is applied to each filtered bundle through SelectMany in
        /// GetTemplates, so the subclass decides which of a bundle's template lists is offered.
        /// </summary>
        protected abstract Func<TemplatesBundle, IEnumerable<ScreenTemplate>> InnerGetTemplates();

        protected virtual bool IsEmailScreen => false;

        /// <summary>
        /// Being a static field of a generic type, there is one instance per closed combination of
        /// TNode and TCommand, each bound to TCommand's assembly.
        /// </summary>
        protected static readonly Telemetry Telemetry = new Telemetry(typeof(TCommand).Assembly);

        protected sealed override CustomCommandResult InnerExecute(IWebFlow target, CustomCommandArgs args)
        {
            IUIFlow targetFlow = (IUIFlow)target;
            return InnerExecute(targetFlow, args);
        }

        /// <summary>
        /// The selection callback receives the Lazy rather than a list, so it can start before
        /// templates finish loading. A null or empty selection creates nothing, yet the result
        /// still reports success.
        /// </summary>
        internal CustomCommandResult InnerExecute(IUIFlow target, CustomCommandArgs args, Func<Lazy<IEnumerable<ScreenTemplate>>, IEnumerable<TemplateChoice>> selectTemplates)
        {
            SegmentationKind targetKind = target.GetESpace().Kind;

            // Computed before the lazy factory, so the factory needs only the key set and not the
            // flow.
            var allThemeKeys = GetAllThemeKeys(target);
            // ExecutionAndPublication runs the factory at most once even if the warm-up task and
            // the callback read Value at the same time. Any exception is logged, and the default
            // screens for the module kind are used instead.
            Lazy<IEnumerable<ScreenTemplate>> allTemplates = new Lazy<IEnumerable<ScreenTemplate>>(() =>
            {
                try
                {
                    return GetTemplates(args.Workspace, allThemeKeys, targetKind);
                }
                catch (Exception ex)
                {
                    Log(ex, "Exception loading templates");
                    return ScreenTemplatesHelper.DefaultScreens(targetKind);
                }
            }, LazyThreadSafetyMode.ExecutionAndPublication);

            // Fire-and-forget warm-up on a pool thread, so the list is often ready by the time the
            // picker reads it.
            Task.Run(() => allTemplates.Value);

            // Lets the synchronous path below cancel the background module load when the user
            // confirms before it has finished.
            CancellationTokenSource loadModulesCancellationTokenSource = new CancellationTokenSource();
            Task loadModulesTask = Manager.LoadModulesAsync(args.Workspace.ServerConnection, targetKind, loadModulesCancellationTokenSource.Token);

            TemplateChoice[] templateChoices = selectTemplates(allTemplates)?.ToArray() ?? Array.Empty<TemplateChoice>();

            IEnumerable<TNode> nodes = Enumerable.Empty<TNode>();
            if (templateChoices.Any())
            {
                // A single choice with a null key skips creation, naming and the menu check
                // altogether.
                if (templateChoices.All(t => t.TemplateKey != null))
                {
                    // Only the first choice decides the empty-screen path, the composition and the
                    // layout telemetry. For example, choices [EMPTY_SCREEN "A", X "B"] create one
                    // empty node named "A".
                    TemplateChoice templateChoice = templateChoices.First();
                    args.Workspace.ShowWaitDialog($"Creating {Manager.NodeName}", () =>
                    {
                        if (templateChoice.TemplateKey == "EMPTY_SCREEN")
                        {
                            var screenName = templateChoices.First().ScreenName;
                            nodes = new TNode[] { Manager.CreateNode(target, screenName) };
                        }
                        else
                        {
                            // Fetched again rather than read from allTemplates, so theme
                            // compatibility and the "All templates in browser" telemetry run a
                            // second time.
                            var availableTemplates = GetTemplates(args.Workspace, target, targetKind);

                            // Keeps available templates whose key matches any choice, in the order
                            // the templates are listed. If none match, no nodes are created.
                            var chosenTemplates = availableTemplates.Where(template => templateChoices.Any(tc => tc.TemplateKey == template.Key)).ToList();
                            if (chosenTemplates.Any())
                            {
                                // Times only the wait for modules, not the instantiation that
                                // follows.
                                Stopwatch stopWatch = new Stopwatch();
                                stopWatch.Start();

                                // If modules are still being loaded, cancel the task and check if there are missing modules
                                if (loadModulesTask.Status != TaskStatus.RanToCompletion)
                                {
                                    // A load that is still running, faulted or cancelled is
                                    // cancelled, and the chosen templates' modules are loaded
                                    // synchronously. A completed load skips this step.
                                    loadModulesCancellationTokenSource.Cancel();
                                    Manager.LoadModules(args.Workspace, chosenTemplates);
                                }

                                stopWatch.Stop();

                                // A null result from the manager becomes an empty sequence, so the
                                // later steps can enumerate it.
                                nodes = Manager.InstantiateTemplateNodes(args.Workspace, chosenTemplates, target) ?? Enumerable.Empty<TNode>();

                                // hasScaffoldOrigin is true only when the command is a
                                // CreateScaffoldScreenFromTemplate;
                                // hasPerformanceImprovementsEnabled is a fixed true.
                                SendTelemetryEvent("Time to wait for modules to load",
                                        new TelemetryParameters
                                        {
                                            { "elapsedTimeMs", stopWatch.ElapsedMilliseconds.ToString() },
                                            { "templateKey", string.Join(",", chosenTemplates.Select(ct => ct.Key)) },
                                            { "hasCompatibleLayout", HasCompatibleLayout(nodes, templateChoice) },
                                            { "hasScaffoldOrigin", this is CreateScaffoldScreenFromTemplate },
                                            { "hasPerformanceImprovementsEnabled", true }
                                        }
                                );

                                SimplifyInstantiatedScreenIfScreenCompositionEnabled(chosenTemplates, templateChoice, nodes);

                                // Naming runs after instantiation because matching relies on the
                                // generated node names containing template titles.
                                SetNodeNames(templateChoices, chosenTemplates, nodes);
                            }
                        }

                        // Runs on both the empty-screen and the template path.
                        AddScreensToMenu(target, nodes, templateChoices);
                    });
                }
            }
            // Requested on every path, even when nothing was chosen, and not awaited.
            Manager.UnloadModulesAsync();

            return new CustomCommandResult(nodes.Cast<IModelObject>(), true);
        }

        /// <summary>
        /// Applies the first choice's composition to the first created screen. Each element whose
        /// InputParameterName matches a screen input parameter is substituted with its Selected
        /// flag, and elements without a matching parameter are skipped.
        /// </summary>
        private void SimplifyInstantiatedScreenIfScreenCompositionEnabled(IEnumerable<ScreenTemplate> chosenTemplates, TemplateChoice templateChoice, IEnumerable<TNode> nodes)
        {
            ScreenTemplate template = chosenTemplates.FirstOrDefault(t => t.Key == templateChoice.TemplateKey);

            var screenCompositionElements = templateChoice.ScreenComposition.ScreenCompositionElements;

            // A null element list gives null > 0, which is false, so templates without composition
            // elements are left unchanged.
            var isScreenCompositionEnabled = template.ScreenCompositionElements?.Count() > 0;

            if (isScreenCompositionEnabled)
            {
                var screenCompositionSelectedElements = screenCompositionElements?.Where(sce => sce.Selected).Select(sce => sce.TargetComponentName);
                var screenCompositionNonSelectedElements = screenCompositionElements?.Where(sce => !sce.Selected).Select(sce => sce.TargetComponentName);

                if (!screenCompositionElements.IsNullOrEmpty())
                {
                    // Only the first IScreen among the created nodes is simplified.
                    var instantiatedScreen = nodes.FirstOrDefault(node => node is IScreen) as IScreen;

                    if (instantiatedScreen != null)
                    {
                        string eventName = "Screen instantiated with screen composition";
                        TelemetryParameters parameters = new TelemetryParameters
                        {
                            { "isScreenCompositionAvailable", isScreenCompositionEnabled },
                            { "screenObjectKey", instantiatedScreen.ObjectKey.ToString() },
                            { "templateKey", template.Key },
                            { "templateName", template.Title },
                            { "screenCompositionSelectedElements", screenCompositionSelectedElements },
                            { "screenCompositionNonSelectedElements", screenCompositionNonSelectedElements }
                        };
                        SendTelemetryEvent(eventName, parameters);

                        foreach (var element in screenCompositionElements)
                        {
                            var inputParameter = instantiatedScreen.InputParameters.FirstOrDefault(inputParameter => inputParameter.Name == element.InputParameterName);
                            
                            if (inputParameter is not null)
                            {
                                instantiatedScreen.SubstituteAndSimplify((inputParameter, element.Selected));
                            }

                        }
                    }
                }
            
            }
        }

        /// <summary>
        /// With one node and one choice, the node takes the choice's name directly. Otherwise a
        /// node is matched to the first chosen template whose title, with spaces removed, occurs in
        /// the node's name. For example, title "List Detail" matches a node named "ListDetail2",
        /// and that template's choice supplies the name. Nodes with no match keep their generated
        /// names.
        /// </summary>
        private static void SetNodeNames(IReadOnlyCollection<TemplateChoice> choices, IEnumerable<ScreenTemplate> chosenTemplates, IEnumerable<TNode> nodes)
        {
            if (nodes.Count() == 1 && choices.Count() == 1)
            {
                SetNodeName(nodes.First(), choices.First().ScreenName);
                return;
            }

            foreach (var node in nodes)
            {
                var chosenTemplate = chosenTemplates.FirstOrDefault(t => GetNodeName(node).Contains(t.Title.Replace(" ", string.Empty)));
                var templateChoice = choices.FirstOrDefault(choice => chosenTemplate?.Key == choice.TemplateKey);
                if (chosenTemplate is not null && templateChoice is not null)
                {
                    SetNodeName(node, templateChoice.ScreenName);
                }
            }
        }

        /// <summary>
        /// Node kinds other than screens and emails yield an empty name, which contains no
        /// non-empty title.
        /// </summary>
        private static string GetNodeName(TNode flowNode)
        {
            return flowNode switch
            {
                IScreen screen => screen.Name,
                IEmail email => email.Name,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Node kinds other than screens and emails are left unchanged.
        /// </summary>
        private static void SetNodeName(TNode flowNode, string newName)
        {
            switch (flowNode)
            {
                case IScreen screen:
                    screen.Name = newName;
                    break;
                case IEmail email:
                    email.Name = newName;
                    break;
            }
        }

        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get
            {
                yield return InteractionType.SingleClick;
            }
        }

        /// <summary>
        /// Always false, so the command is never shown directly in the UI.
        /// </summary>
        protected override bool IsVisible(ICustomCommandTarget target)
        {
            return false;
        }

        /// <summary>
        /// Each prompt answer has the separator replaced by '_', so the recorded string has exactly
        /// one separator. For example, key "a|b" and name "S" become "a_b|S".
        /// </summary>
        public override string SerializeRecorderInfo(CustomCommandArgs args)
        {
            // Typing the information to record
            string templateKey = args.Workspace.ShowPrompt("Record Template Choices", "Type the template key", string.Empty);
            string screenName = args.Workspace.ShowPrompt("Record Template Choices", "Type the screen name", string.Empty);

            return $"{templateKey.Replace(CommandRecorderInfoSeparator, '_')}{CommandRecorderInfoSeparator}{screenName.Replace(CommandRecorderInfoSeparator, '_')}";
        }

        /// <summary>
        /// Walks from the given theme up the BaseTheme chain, yielding the theme itself first; a
        /// null theme yields nothing.
        /// </summary>
        private static IEnumerable<IThemeSignature> GetAllThemes(IThemeSignature theme)
        {
            while (theme != null)
            {
                yield return theme;
                theme = theme.BaseTheme;
            }
        }

        protected const char CommandRecorderInfoSeparator = '|';
        protected const string IncludedInMenuEventName = "CreateScreen_IncludeInMenu";
        protected const string MenuNotFoundEventName = "CreateScreen_IncludeInMenu_MenuNotFound";

        /// <summary>
        /// For choices with "include in menu": the menu is the module's menu links container (the one
        /// the dialog's checkbox is offered for); a module without one is reported as menu not found.
        /// Adding a link to the new screen inside it takes a link widget with a destination, which
        /// neither the model API nor the plugin API offers.
        /// </summary>
        private void AddScreensToMenu(IUIFlow target, IEnumerable<TNode> nodes, TemplateChoice[] templateChoices)
        {
            // The menu check only runs when at least one screen was created and some choice asked
            // to be included in the menu.
            if (!nodes.OfType<IScreen>().Any() || !templateChoices.Any(choice => choice.IncludeInMenu))
            {
                return;
            }
            if (ScreenTemplatesHelper.GetMenuLinksContainer(target.GetESpace()) == null)
            {
                SendIncludeInMenuTelemetryEvent(MenuNotFoundEventName, templateChoices);
            }
        }

        /// <summary>
        /// Reports only the first choice's key and name; the shown caller passes a non-empty array,
        /// since First throws on an empty one.
        /// </summary>
        protected void SendIncludeInMenuTelemetryEvent(string eventName, TemplateChoice[] templateChoices)
        {
            SendTelemetryEvent(eventName, new TelemetryParameters
            {
                { "eventName", eventName },
                { "templateKey", templateChoices.First()?.TemplateKey },
                { "screenName", templateChoices.First()?.ScreenName },
            });
        }

        /// <summary>
        /// Every event from this command is sent under the "Templates Browser" category.
        /// </summary>
        protected void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
        {
            Telemetry.Event(eventName, "Templates Browser", parameters);
        }

        internal IEnumerable<ScreenTemplate> GetTemplates(IWorkspace? workspace, IUIFlow targetFlow, SegmentationKind targetKind)
        {
            return GetTemplates(workspace, GetAllThemeKeys(targetFlow), targetKind);
        }

        /// <summary>
        /// Global keys of the flow's applicable theme and all of its base themes, as strings, used
        /// for the compatibility check.
        /// </summary>
        private static HashSet<string> GetAllThemeKeys(IUIFlow flow)
        {
            return new HashSet<string>(GetAllThemes(TemplatesHelper.GetApplicableTheme(flow)).Select(t => t.GlobalKey.ToString()));
        }

        private const string LogComponentName = "Create Screen Command";
        /// <summary>
        /// Lists the default screens first, then the bundle templates, then MorePlaceholder
        /// entries, which appear only when IsForgeSupported is true. A null workspace or connection
        /// adds no placeholders.
        /// </summary>
        internal IEnumerable<ScreenTemplate> GetTemplates(IWorkspace workspace, HashSet<string> allThemeKeys, SegmentationKind targetKind)
        {
            var templates = Manager.GetFilteredTemplatesBundlesList(workspace, targetKind).SelectMany(InnerGetTemplates());

            SetThemeCompatibility(allThemeKeys, templates, targetKind.ToString());

            var aiScreens = workspace?.ServerConnection?.IsForgeSupported == true ?
                ScreenTemplatesHelper.MorePlaceholder(targetKind) : Enumerable.Empty<ScreenTemplate>();

            var all = ScreenTemplatesHelper.DefaultScreens(targetKind)
                .Concat(templates)
                .Concat(aiScreens);

            return all;
        }

        private bool HasCompatibleLayout(IEnumerable<TNode> nodes, TemplateChoice template)
        {
            // An empty screen always counts as having a compatible layout. Otherwise the result is
            // true when any created screen has at least one widget descendant.
            if (template.TemplateKey == "EMPTY_SCREEN")
            {
                return true;
            }
            return nodes.OfType<IScreen>().Any(s => s.GetAllDescendantsOfType<IWidget>().Any());
        }

        /// <summary>
        /// By default a template is compatible when its ThemeKey is in the flow's theme chain. For
        /// example, a flow theme T with base B gives {T, B}, so a template built on B qualifies.
        /// </summary>
        protected virtual bool IsThemeCompatible(ScreenTemplate template, IReadOnlyCollection<string> flowThemeKeys)
        {
            return flowThemeKeys.Contains(template.ThemeKey);
        }

        /// <summary>
        /// The templates are materialized once, so the flags, counts and key lists all come from
        /// the same objects. The flags set here stay on the template objects that callers later
        /// read.
        /// </summary>
        private void SetThemeCompatibility(IReadOnlyCollection<string> flowThemeKeys, IEnumerable<ScreenTemplate> templates, string espaceType)
        {
            var templatesList = templates.ToList();

            foreach (var template in templatesList)
            {
                template.ThemeCompatible = IsThemeCompatible(template, flowThemeKeys);
            }

            var compatibleTemplates = templatesList
                .Where(template => template.ThemeCompatible)
                .ToList();
            var keysCompatible = compatibleTemplates.Select(template => template.Key);
            var themesCompatible = compatibleTemplates.Select(template => template.ThemeName);

            var incompatibleTemplates = templatesList
                .Where(template => !template.ThemeCompatible)
                .ToList();
            var keysIncompatible = incompatibleTemplates.Select(template => template.Key);
            var themesIncompatible = incompatibleTemplates.Select(template => template.ThemeName);

            SendTelemetryEvent("All templates in browser",
                new TelemetryParameters
                {
                    { "allTemplates", templatesList.Count },
                    { "compatible", compatibleTemplates.Count },
                    { "keysCompatible", keysCompatible },
                    { "themesCompatible", themesCompatible },
                    { "keysIncompatible", keysIncompatible },
                    { "themesIncompatible", themesIncompatible },
                    { "espaceType", espaceType },
                }
            );
        }

        /// <summary>
        /// Logs under the "Create Screen Command" component name with no extra arguments.
        /// </summary>
        private void Log(Exception e, string message)
        {
            TemplatesHelper.Log(e, LogComponentName, message, Array.Empty<string>());
        }
    }
}
