/*
 * Provides the module-level commands of the editor: converting a module to another kind, creating
 * blank modules of each kind, opening module or application files, saving and cloning, and closing
 * module tabs. Each nested class is a command registered through its Command attribute.
 * InnerAppliesTo decides whether a command is offered, InnerCanExecute decides whether it is
 * enabled, and InnerExecute acts on the target presenter. The conversion commands also override
 * hooks of their base classes. One hook builds a report that counts, per ReportElementKind, the
 * elements the new kind will not allow. Another changes the ESpace in place before conversion.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.MetaModel.Enumerations;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model;
using Avalonia.LogicalTree;
using ServiceStudio.Model.HtmlModel;
using BridaNia.ObjectKeys;
using BridaNia.Communication.Identity;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Properties;
using SegmentationKind = BridaNia.MetaModel.Enumerations.SegmentationKind;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Static container only; every command is a nested sealed class, and the nested names are what
    /// other code uses to refer to them.
    /// </summary>
    public static class ESpaceCommands
    {
        /// <summary>
        /// Shares its menu text with the other library conversions, so the InnerAppliesTo
        /// conditions decide which of them shows up for a given module.
        /// </summary>
        [Command(InteractionType.ModuleMenu, "Convert to Library Module...", ParentDisplayName = "Convert", BypassCommandExecutionLogic = true)]
        public sealed class ConvertServiceModuleToLibrary : AbstractConvertToLibraryModuleCommand<ConvertServiceModuleToLibrary>
        {
            /// <summary>
            /// The target kind is a reactive library, which is also what TargetModuleKind reports
            /// to PrepareForConversion.
            /// </summary>
            public ConvertServiceModuleToLibrary() : base(SegmentationKind.NativeReactiveLibrary)
            {
            }

            internal override bool OverrideServerVersion => true;

            protected override bool ShouldMoveToIndependentModulesOnPublish => true;

            /// <summary>
            /// The conditions use &amp;&amp;, so they are checked left to right. When the feature
            /// flag is off, nothing after it runs, including the base check and the ActiveESpace
            /// access.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target) =>
                Common.FeatureManagement.FeaturesProvider.Values.Migrations_AllowConvertingServiceToLibrary
                    && base.InnerAppliesTo(target)
                    && target.ActiveESpace.IsServiceEspace
                    && ModelFeatures.ModelFeatures.CrossDeviceKind.CanBeUsedInServiceStudio(target)
                    && ModelFeatures.ModelFeatures.LibraryModules.CanBeUsedInServiceStudio(target);

            /// <summary>
            /// Uses the overload that also receives the presenter, which is passed on to the
            /// service API conversion.
            /// </summary>
            internal override void PrepareForConversion(ESpace eSpace, IPresenter subject)
            {
                // The base preparation runs first; the two steps that follow only add to the
                // ESpace it leaves.
                base.PrepareForConversion(eSpace, subject);
                // Replaces the invisible web style sheet with the basic style sheet. IsNewRuntime
                // on the target kind selects which basic sheet is used.
                new InvisibleWebStyleSheet(eSpace).Value = HtmlModelConstants.GetBasicStyleSheet(TargetModuleKind.IsNewRuntime());
                //Convert ServiceAPI Methods to ServerActions
                ConvertServiceApiMethodsToServerActions(eSpace, subject);
            }
        }

        /// <summary>
        /// Offered only for web modules (see InnerAppliesTo), whereas the service variant needs a
        /// feature flag and a service module.
        /// </summary>
        [Command(InteractionType.ModuleMenu, "Convert to Library Module...", ParentDisplayName = "Convert", BypassCommandExecutionLogic = true)]
        public sealed class ConvertTraditionalModuleToLibrary : AbstractConvertToLibraryModuleCommand<ConvertTraditionalModuleToLibrary>
        {
            public ConvertTraditionalModuleToLibrary() : base(SegmentationKind.NativeReactiveLibrary)
            {
            }

            /// <summary>
            /// Set to true because ConvertStaticEntitiesWithAutoNumberIdentifierToText gives such
            /// entities explicit identifier values during preparation.
            /// </summary>
            protected override bool AllowStaticEntitiesWithAutoNumber => true;
            protected override bool ShouldMoveToIndependentModulesOnPublish => true;

            protected override bool InnerAppliesTo(IAggregatorPresenter target) =>
                base.InnerAppliesTo(target)
                    && target.ActiveESpace.IsWebEspace
                    && ModelFeatures.ModelFeatures.CrossDeviceKind.CanBeUsedInServiceStudio(target)
                    && ModelFeatures.ModelFeatures.LibraryModules.CanBeUsedInServiceStudio(target);

            /// <summary>
            /// Starts from the base report and adds to the same dictionary, so counts from both
            /// sources add up per element kind.
            /// </summary>
            public override Dictionary<ReportElementKind, int> GetElementsNotAllowedForModuleKind(ESpace eSpace)
            {
                var instances = base.GetElementsNotAllowedForModuleKind(eSpace);
                var themes = eSpace.Themes;

                CollectInstances(themes, instances);
                CollectInstances(eSpace.WebFlows, instances);
                // Read-only session variables are left out of the report because PrepareForConversion
                // deletes them without asking.
                CollectInstances(eSpace.SessionVariables.Where(variable => !variable.IsReadOnlySessionVariable), instances);

                // Each system action is wrapped as a one-element sequence and collected
                // separately.
                eSpace.SystemActions.ToList().Apply(systemAction => CollectInstances(systemAction.ToEnumerable(), instances));

                return instances;
            }

            /// <summary>
            /// Order matters: the base preparation runs first, then static identifiers are
            /// rewritten, then read-only session variables are removed.
            /// </summary>
            internal override void PrepareForConversion(ESpace eSpace)
            {
                base.PrepareForConversion(eSpace);
                ConvertStaticEntitiesWithAutoNumberIdentifierToText(eSpace);
                ConvertSessionVariablesForAssetsToReadOnly(eSpace);
            }

            /// <summary>
            /// Turns off auto-number on every static entity whose identifier is auto-number. It
            /// then writes each record's identifier value as its 1-based position as text, so
            /// records A, B, C get "1", "2", "3". Entities with a null Identifier are skipped by
            /// the ?. check.
            /// </summary>
            void ConvertStaticEntitiesWithAutoNumberIdentifierToText(ESpace eSpace)
            {
                // ToList fixes the set of entities before any of them is changed.
                eSpace.Entities.Where(entity => entity.IsStaticEntity
                    && entity.Identifier?.IsAutoNumber == AutoNumber.Yes)
                    .ToList().Apply(entity =>
                    {
                        // Auto-number is switched off before the values are written, so the
                        // records carry plain values from then on.
                        entity.Identifier.IsAutoNumber = AutoNumber.No;
                        // Pairs each record with its zero-based index, and the value written is
                        // index + 1. A record with no identifier attribute value is left alone
                        // because of the ?. before SetValue.
                        entity.StaticRecords.Select((x, ix) => (Index: ix, Record: x)).ToList().ForEach((u) =>
                            u.Record.AttributeValues.FirstOrDefault(x => x.Attribute.IsIdentifierAttribute)?.SetValue((int.Parse(u.Index.ToString()) + 1).ToString()));
                    });
            }

            /// <summary>
            /// Deletes every session variable that is read-only. This is why the report above
            /// leaves those variables out.
            /// </summary>
            void ConvertSessionVariablesForAssetsToReadOnly(ESpace eSpace)
            {
                // ToList copies the matches first, so deleting them does not change the sequence
                // being enumerated.
                eSpace.SessionVariables.Where(variable => variable.IsReadOnlySessionVariable).
               ToList().Apply(variable => variable.Delete());
            }
        }

        /// <summary>
        /// Hidden command; the six blank-module commands below differ only in the template resource
        /// and the SegmentationKind passed to ESpace.Create.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankWebESpace : AutoRegistryCommand<NewBlankWebESpace, IAggregatorPresenter>
        {
            /// <summary>
            /// ESpace.Create runs inside a callback handed to the loader, which decides when to
            /// build it. The last argument is the negated AllowMultipleESpaces user setting.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankWeb,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.None
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                // No CommandResult is produced; the loader opens the new module.
                return null;
            }
        }

        /// <summary>
        /// Unlike the web variant, this one also passes a target platform to ESpace.Create.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankMobileESpace : AutoRegistryCommand<NewBlankMobileESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Read from the server provider before the loader runs, so the callback captures a
                // value that is already fixed.
                var platformVersion = target.Aggregator.ServerCommunicationsProvider.GetTargetPlatformVersion();
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankMobile,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.Mobile, targetPlatform: platformVersion
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                return null;
            }
        }

        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankReactiveESpace : AutoRegistryCommand<NewBlankReactiveESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Same eager read of the platform version as the mobile variant, here for a
                // reactive mobile template.
                var platformVersion = target.Aggregator.ServerCommunicationsProvider.GetTargetPlatformVersion();
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankReactive,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.NativeReactiveMobile,
                    targetPlatform: platformVersion
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                
                return null;
            }
        }

        /// <summary>
        /// Creates a blank service module; like the web variant, no target platform is passed.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankServiceESpace : AutoRegistryCommand<NewBlankServiceESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankService,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.Service
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                return null;
            }
        }

        /// <summary>
        /// Creates a blank mobile library from its own template resource.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankMobileLibraryESpace : AutoRegistryCommand<NewBlankMobileLibraryESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankMobileLibrary,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.MobileLibrary
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                return null;
            }
        }

        /// <summary>
        /// Creates a blank reactive library, the same kind the library conversions target.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankReactiveLibraryESpace : AutoRegistryCommand<NewBlankReactiveLibraryESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankReactiveLibrary,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.NativeReactiveLibrary
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                return null;
            }
        }

        /// <summary>
        /// Creates a blank web library with the WebResponsiveLibrary segmentation.
        /// </summary>
        [Command(IsVisible = false, BypassCommandExecutionLogic = true)]
        public sealed class NewBlankWebLibraryESpace : AutoRegistryCommand<NewBlankWebLibraryESpace, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpaceLoader.OpenNewESpaceFromCallback(ref target, () => ESpace.Create(
                    Resources.BlankWebLibrary,
                    new UpgradeInfoProvider(target.Aggregator.ServerCommunicationsProvider, null),
                    SegmentationKind.WebResponsiveLibrary
                ), !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces);
                return null;
            }
        }

        /// <summary>
        /// Works on any top-level presenter, not only on a module aggregator, so it can run with no
        /// module open.
        /// </summary>
        [Command(InteractionType.ModuleMenu, "Open _Files...", ShortcutKey = ShortcutKey.CtrlSpace, ShortcutDescription = "Open module from file", ShortcutGroup = ShortcutGroup.BasicShortcuts, ShortcutPosition = 8)]
        public sealed class ServerFileOpen : AutoRegistryCommand<ServerFileOpen, ITopLevelPresenter>
        {
            /// <summary>
            /// Static so other code can open files without going through command execution.
            /// </summary>
            public static void Open(ITopLevelPresenter target)
            {
                // Lets the user pick several files at once. A null result means nothing was chosen
                // and nothing happens.
                string[] tabPaths = Runtime.Instance.ShowOpenMultipleFileDialog(target, Resources.OpenFileTitle, Runtime.LastUsedFolder.SScenter, null, Runtime.FileDialogFilter.OmlOap);
                if (tabPaths != null)
                {
                    // Paths are handled one at a time in the order returned, so a mix of .oap and
                    // module files is split per file.
                    foreach (var aPath in tabPaths)
                    {
                        // Files with the .oap extension (compared without regard to case) are
                        // published as applications instead of being opened as modules. Every
                        // other path is loaded as a module.
                        if (Path.GetExtension(aPath).ToLower() == ".oap")
                        {
                            // Publishes the application file from this path; it is not loaded into
                            // an editor tab.
                            ApplicationCommands.PublishApplication(target, aPath, ApplicationInstallationSource.FromOpenFile);
                        }
                        else if (ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces)
                        {
                            // The legacy loader takes the presenter by ref. AllowMultipleESpaces
                            // is true in this branch, so the negated-setting argument is false.
                            ESpaceLoader.LoadAndOpenESpaceLegacy(ref target, aPath, aPath, false, false, !ServiceStudio.UserSettings.Settings.Instance.AllowMultipleESpaces, null, null, "", false, true, false, null, false);
                        }
                        else
                        {
                            // When multiple modules are not allowed, the asynchronous loader is
                            // used instead, with the same remaining arguments minus the
                            // negated-setting flag.
                            ESpaceLoader.LoadAndOpenESpaceAsync(target, aPath, aPath, false, false, null, null, "", false, true, false, null, false);
                        }
                    }
                }
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                Open(target);
                return null;
            }

            /// <summary>
            /// When the target has no interaction items of this interaction type, the item is
            /// placed at the MRU position.
            /// </summary>
            protected override void CustomizeInteractionItem(InteractionItem interactionItem, ITopLevelPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                if (PresenterExtensions2.EnumerateInteractionItems(target, interactionType).IsEmpty())
                {
                    interactionItem.Order = CommandsOrder.MRU;
                }
            }
        }

        /// <summary>
        /// Shares the Export parent with Save As, and Ctrl+S is bound here.
        /// </summary>
        [Command(InteractionType.ModuleMenu, "_Save", "ServiceStudio.Common/Images/Save.png", ShortcutKey = ShortcutKey.CtrlS, ParentDisplayName = "E_xport", ShortcutDescription = "Save or export module", ShortcutGroup = ShortcutGroup.BasicShortcuts, ShortcutPosition = 9)]
        public sealed class Save : AutoRegistryCommand<Save, IAggregatorPresenter>
        {
            /// <summary>
            /// Disabled when no module is active, which also keeps InnerExecute from dereferencing
            /// a null ActiveESpace.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target) =>
                target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Passes the last save path, so a module saved before is written back to the same
                // file; Save As passes null instead.
                target.TrySaveESpaceCopy(target.ActiveESpace, target.ActiveESpace.LastSavePath, false);

                return null;
            }
        }

        [Command(InteractionType.ModuleMenu, "Save _As...", "ServiceStudio.Common/Images/Save.png", ParentDisplayName = "E_xport", ShortcutKey = ShortcutKey.CtrlShiftS, ShortcutDescription = "Save As", ShortcutGroup = ShortcutGroup.BasicShortcuts, ShortcutPosition = 10)]
        public sealed class SaveAs : AutoRegistryCommand<SaveAs, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) =>
                target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // The null path is the only difference from Save.
                target.TrySaveESpaceCopy(target.ActiveESpace, null, false);

                return null;
            }
        }

        /// <summary>
        /// Bypasses the usual command execution logic, like the conversion and blank-module
        /// commands.
        /// </summary>
        [Command(InteractionType.ModuleMenu | InteractionType.ModuleTabContextMenu, BypassCommandExecutionLogic = true)]
        public sealed class Clone : AutoRegistryCommand<Clone, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) =>
                target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                target.CloneESpace(target.ActiveESpace, null);

                return null;
            }

            /// <summary>
            /// The label depends on whether the active module has a non-empty LastSavePath; with no
            /// active module it reads as unsaved.
            /// </summary>
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                if (target.ActiveESpace != null && !StringUtils.IsEmpty(target.ActiveESpace.LastSavePath))
                {
                    return "Clone Saved Module...";
                }

                return "Clone Unsaved Module...";
            }
        }

        [Command(InteractionType.ModuleMenu, "Cl_ose", ShortcutDescription = "Close module", ShortcutGroup = ShortcutGroup.BasicShortcuts, ShortcutPosition = 16)]
        public sealed class Close : AutoRegistryCommand<Close, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                target.Close();
                return null;
            }

            /// <summary>
            /// The shortcut comes from the user's key mappings at run time, since the attribute
            /// declares no ShortcutKey.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CloseModuleShortcutKey;
            }
        }

        /// <summary>
        /// Converts a web or new-runtime module into a service module; the false passed to the base
        /// differs from the reactive conversion, which passes true.
        /// </summary>
        [Command(InteractionType.ModuleMenu, "Convert to Service Module...", ParentDisplayName = "Convert", BypassCommandExecutionLogic = true)]
        public sealed class ConvertModuleToService : AbstractConvertModuleCommand<ConvertModuleToService>
        {
            public ConvertModuleToService() : base(SegmentationKind.Service, false)
            {
            }

            /// <summary>
            /// Offered for web modules and for new-runtime modules alike; other kinds are excluded
            /// even if the base check passes.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target) =>
                base.InnerAppliesTo(target)
                    && (target.ActiveESpace.IsWebEspace || target.ActiveESpace.IsNewRuntime);

            /// <summary>
            /// Opens the Reactive tree tab after conversion.
            /// </summary>
            internal override ESpaceTreeTab? GetInitialTreeTab() => ESpaceTreeTab.Reactive;

            /// <summary>
            /// Builds a new dictionary rather than extending the base report, so only the kinds
            /// collected here are counted.
            /// </summary>
            public override Dictionary<ReportElementKind, int> GetElementsNotAllowedForModuleKind(ESpace espace)
            {
                var instances = new Dictionary<ReportElementKind, int>();
                var webFlows = espace.WebFlows;
                var images = espace.Images;
                var themes = espace.Themes;

                CollectInstances(webFlows, instances);
                CollectInstances(images, instances);
                CollectInstances(themes, instances);
                // Only session variables the user could delete are counted, although
                // DeleteNonServiceArtifacts later removes all of them.
                CollectInstances(espace.SessionVariables.Where(variable => variable.CanBeUserDeleted), instances);
                // Counts human activity nodes across all processes together.
                CollectInstances(espace.Processes.SelectMany(process => process.Nodes.OfType<Model.ProcessNodes.HumanActivity>()), instances);

                foreach (var systemAction in espace.SystemActions)
                {
                    CollectInstances(systemAction.ToEnumerable(), instances);
                }

                // The module JavaScript is reported as a property value, not as an element
                // instance.
                CollectProperty(espace.JavaScript, JavaScript.ValuePropertyDescriptor, instances);

                CollectInstances(espace.NRWebFlows, instances);
                CollectInstances(espace.NRThemes, instances);
                CollectInstances(espace.Scripts, instances);
                CollectInstances(espace.ClientActionFlows, instances);
                CollectInstances(espace.ClientVariables.Where(variable => variable.CanBeUserDeleted), instances);
                // Client entities are collected under a ReportEntityKind built with true, which
                // keeps them apart from other entity counts.
                CollectInstances(new ReportEntityKind(true), espace.Entities.Where(entity => entity.IsClientEntity), instances);

                foreach (var systemAction in espace.SystemClientActions)
                {
                    CollectInstances(systemAction.ToEnumerable(), instances);
                }

                return instances;
            }

            /// <summary>
            /// Does not call the base preparation. Defaults are cleared first, then the module's
            /// own artifacts are deleted, then items from referenced modules.
            /// </summary>
            internal override void PrepareForConversion(ESpace eSpace)
            {
                ResetEspaceDefaults(eSpace);
                DeleteNonServiceArtifacts(eSpace);
                DeleteReferencedObjects(eSpace);
            }

            /// <summary>
            /// Clears the default theme and the global error handler, and pins the jQuery version
            /// to the 1.4.2 value of the enum.
            /// </summary>
            internal void ResetEspaceDefaults(ESpace eSpace)
            {
                eSpace.DefaultTheme = null;
                eSpace.GlobalErrorHandler = null;
                eSpace.JQueryVersion = JQueryVersion.Version142;
            }

            /// <summary>
            /// Removes the module JavaScript, the invisible style sheet and every session variable,
            /// read-only ones included. In new-runtime modules it also removes client action
            /// folders.
            /// </summary>
            internal void DeleteNonServiceArtifacts(ESpace eSpace)
            {
                var js = eSpace.JavaScript;

                js.Delete();
                eSpace.InvisibleStyleSheet.Delete();

                // ToList snapshots the variables so each Delete does not disturb the loop.
                foreach (var variable in eSpace.SessionVariables.ToList())
                {
                    variable.Delete();
                }

                if (eSpace.IsNewRuntime)
                {
                    foreach (var folder in eSpace.Folders.Where(folder => folder.IsAClientActionsFolder).ToList())
                    {
                        folder.Delete();
                    }
                }
            }

            /// <summary>
            /// Deletes only the referenced items of UI and client kinds; the reference entries
            /// themselves remain in eSpace.References.
            /// </summary>
            internal void DeleteReferencedObjects(ESpace eSpace)
            {
                foreach (var module in eSpace.References.ToList())
                {
                    module.ReferenceWebFlows.ToList().Apply(x => x.Delete());
                    module.ReferenceImages.ToList().Apply(x => x.Delete());
                    module.ReferenceThemes.ToList().Apply(x => x.Delete());
                    module.ReferenceClientActions.ToList().Apply(x => x.Delete());
                    module.ReferenceFolders.Where(x => x.IsAClientActionsFolder).ToList().Apply(x => x.Delete());
                    module.NRReferenceThemes.ToList().Apply(x => x.Delete());
                    module.ReferenceNRWebFlows.ToList().Apply(x => x.Delete());
                    // Of the referenced entities, only client entities are deleted; server
                    // entities stay referenced.
                    module.ReferenceEntities.Where(x => x.IsClientEntity).ToList().Apply(x => x.Delete());
                    module.ReferenceScripts.ToList().Apply(x => x.Delete());
                }
            }
        }

        /// <summary>
        /// Convert module command
        /// </summary>
        [Command(InteractionType.ModuleMenu, BypassCommandExecutionLogic = true, ParentDisplayName = "Convert", ModelFeature = "ModelFeature_CrossDeviceKind")]
        public sealed class ConvertToReactive : AbstractConvertModuleCommand<ConvertToReactive>
        {
            /// <summary>
            /// Holds the "Convert to " prefix text.
            /// </summary>
            const string convertToPrefix = "Convert to ";
            /// <summary>
            /// Passes true to the base, unlike the service conversion, and targets the reactive
            /// mobile kind.
            /// </summary>
            public ConvertToReactive() : base(SegmentationKind.NativeReactiveMobile, true)
            {
            }

            /// <summary>
            /// Offered only for mobile modules.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target) =>
                base.InnerAppliesTo(target)
                    && target.ActiveESpace.IsMobileEspace;

            /// <summary>
            /// The label comes from a resource string instead of the attribute, which sets no
            /// display name.
            /// </summary>
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter) =>
                ServiceStudio.Properties.Resources.ConvertToBridaNiaUI;

            /// <summary>
            /// Checks whether the owning application can be converted to reactive mobile. If it
            /// cannot, it sends a telemetry event and shows a message, and appCanBeConverted stays
            /// false.
            /// </summary>
            internal override void PrepareApplicationInfo(IAggregatorPresenter aggregator, IPresenter subject, out ApplicationInfo applicationInfo, out bool appCanBeConverted)
            {              
                // The check and the message use the aggregator that owns the subject, not the
                // aggregator passed in.
                IAggregatorPresenter globalAggregator = subject.Aggregator();

                //Validation
                appCanBeConverted = AppCanBeConvertedTo(globalAggregator, aggregator.ActiveESpace.ESpaceType, SegmentationKind.NativeReactiveMobile, 1, out applicationInfo);
                // Telemetry and the message happen only when the check fails; on success this
                // method has no further effect.
                if (!appCanBeConverted)
                {
                    //Telemetry
                    var telemetryEvent = "Ask questions";
                    // applicationInfo may be null when validation fails, so every field is read
                    // with ?. and some telemetry values can be null.
                    Telemetry.Data.TelemetryParameters par = new Telemetry.Data.TelemetryParameters
                    {
                        { "with_this_module", applicationInfo?.Name ?? globalAggregator.PublishInfoProvider.OwnerApplicationName },
                        { "that_contains", applicationInfo?.Key?.DatabaseValue() },
                        { "type", applicationInfo?.ApplicationKind },
                        { "deployed_to", SegmentationHelper.GetDeployedSegmentation(applicationInfo?.Key, null) },
                        { "contains_mobile_modules", applicationInfo?.Modules.Any(m => m.Kind == ModuleKind.ActiveModule && m.ESpaceKind != SegmentationKind.NativeReactiveMobile) }
                    };
                    Telemetry.SSTelemetry.SystemEvent.Change(telemetryEvent, null, null, null, par);

                    Runtime.Instance.ShowMessage(
                        globalAggregator,
                        PresenterMessageId.ConvertApplicationToReactive_NotConvertible
                    );
                }
            }

            /// <summary>
            /// Converts the whole application, using the subject's owning aggregator and the
            /// application info from PrepareApplicationInfo.
            /// </summary>
            internal override void OnConverted(IAggregatorPresenter aggregator, IPresenter subject, ApplicationInfo applicationInfo, ESpace mainEspace)
            {
                IAggregatorPresenter globalAggregator = subject.Aggregator();
                ConvertAppTo(globalAggregator, SegmentationKind.NativeReactiveMobile, applicationInfo);
            }
            /// <summary>
            /// Counts client entities, mobile plugin references, the configuration value, system
            /// client actions other than OnApplicationReady, and elements taken from referenced
            /// mobile modules.
            /// </summary>
            public override Dictionary<ReportElementKind, int> GetElementsNotAllowedForModuleKind(ESpace espace)
            {
                var instances = new Dictionary<ReportElementKind, int>();

                //Entities
                CollectInstances(new ReportEntityKind(true), espace.Entities.Where(entity => entity.IsClientEntity), instances);

                // Each reference marked as a mobile plugin counts as one element.
                CollectInstances(espace.References.Where(reference => reference.IsMobilePlugin), instances);

                //Properties
                CollectProperty(espace.EspaceConfigurations, EspaceConfigurations.ValuePropertyDescriptor, instances);

                //Actions
                foreach (var systemAction in espace.SystemClientActions)
                {
                    //We can remove OnApplicationReady
                    if (systemAction is Model.SystemClientActions.OnApplicationReady)
                    {
                        continue;
                    }
                    CollectInstances(systemAction.ToEnumerable(), instances);
                }

                // Only references that are themselves mobile modules contribute, namely their
                // client actions and the web blocks of their reactive web flows.
                foreach (var reference in espace.References.ToList())
                {
                    if (reference.IsMobileEspace)
                    {
                        CollectInstances(reference.ReferenceClientActions, instances);
                        CollectInstances(reference.ReferenceNRWebFlows.SelectMany(x => x.ReferenceWebBlocks), instances);
                    }
                }

                return instances;
            }
        }

        /// <summary>
        /// Convert module to library command
        /// </summary>
        [Command(InteractionType.ModuleMenu, "Convert to Library Module...", ParentDisplayName = "Convert", BypassCommandExecutionLogic = true)]
        public sealed class ConvertModuleToLibrary : AbstractConvertToLibraryModuleCommand<ConvertModuleToLibrary>
        {
            /// <summary>
            /// Same target kind as the other library conversions, but it adds no preparation steps
            /// of its own.
            /// </summary>
            public ConvertModuleToLibrary() : base(SegmentationKind.NativeReactiveLibrary)
            {
            }

            /// <summary>
            /// Offered only for new-runtime modules, and both model features must be usable.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target) =>
                base.InnerAppliesTo(target)
                    && target.ActiveESpace.IsNewRuntime
                    && ModelFeatures.ModelFeatures.CrossDeviceKind.CanBeUsedInServiceStudio(target)
                    && ModelFeatures.ModelFeatures.LibraryModules.CanBeUsedInServiceStudio(target);
        }

        /// <summary>
        /// Tab context menu version of Close; the module menu version is the Close command above.
        /// </summary>
        [Command(InteractionType.ModuleTabContextMenu, "Close")]
        public sealed class CloseModule : AutoRegistryCommand<CloseModule, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                target.Close();
                return null;
            }

            /// <summary>
            /// Not offered on a fixed tab, so a pinned module cannot be closed from its own menu.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return !target.IsFixed;
            }
        }

        [Command(InteractionType.ModuleTabContextMenu)]
        public sealed class CloseOtherModules : AutoRegistryCommand<CloseOtherModules, IAggregatorPresenter>
        {	
            /// <summary>
            /// Closes every module picked by GetModulesToClose, one after another.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                GetModulesToClose(target).Apply(subject => subject.Close());
                return null;
            }

            /// <summary>
            /// Enabled only when at least one other non-fixed module is open in the same window.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target) => 
                GetModulesToClose(target).Any();

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return !target.IsFixed;
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return "_Other Modules";
            }

            /// <summary>
            /// Takes the window's aggregators except the target and any fixed ones; the array is
            /// built before any module is closed.
            /// </summary>
            private static IAggregatorPresenter[] GetModulesToClose(IAggregatorPresenter target) =>
                target.GetOwnerAggregatorWindow().Aggregators.Where(aggregator => aggregator != target && !aggregator.IsFixed).ToArray();
        }

        [Command(InteractionType.ModuleTabContextMenu)]
        public sealed class CloseModulesToTheRight : AutoRegistryCommand<CloseModulesToTheRight, IAggregatorPresenter>
        {
            /// <summary>
            /// Closes the modules whose tabs sit after the target's tab.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                GetModulesToClose(target).Apply(subject => subject.Close());
                return null;
            }

            protected override bool InnerCanExecute(IAggregatorPresenter target) => 
                GetModulesToClose(target).Any();

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return !target.IsFixed;
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return "Modules to the _Right";
            }

            /// <summary>
            /// Compares tab positions in the owning window. With tabs 0 to 3 and the target at 1,
            /// tabs 2 and 3 are chosen.
            /// </summary>
            private static IAggregatorPresenter[] GetModulesToClose(IAggregatorPresenter target)
            {
                var aggregatorWindow = target.GetOwnerAggregatorWindow();
                var currentModuleTabIndex = aggregatorWindow.View.GetTopLevelViewTabIndex(target.View);

                return aggregatorWindow.Aggregators.Where(aggregator => aggregatorWindow.View.GetTopLevelViewTabIndex(aggregator.View) > currentModuleTabIndex).ToArray();
            }

        }

        /// <summary>
        /// Mirrors the right-hand variant, using tab positions before the target's instead.
        /// </summary>
        [Command(InteractionType.ModuleTabContextMenu)]
        public sealed class CloseModulesToTheLeft : AutoRegistryCommand<CloseModulesToTheLeft, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) => 
                GetModulesToClose(target).Any();

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return !target.IsFixed;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                GetModulesToClose(target).Apply(subject => subject.Close());
                return null;
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return "Modules to the _Left";
            }

            /// <summary>
            /// With tabs 0 to 3 and the target at 2, tabs 0 and 1 are chosen.
            /// </summary>
            private static IAggregatorPresenter[] GetModulesToClose(IAggregatorPresenter target)
            {
                var aggregatorWindow = target.GetOwnerAggregatorWindow();
                var currentModuleTabIndex = aggregatorWindow.View.GetTopLevelViewTabIndex(target.View);

                return aggregatorWindow.Aggregators.Where(aggregator => aggregatorWindow.View.GetTopLevelViewTabIndex(aggregator.View) < currentModuleTabIndex).ToArray();
            }

        }

        /// <summary>
        /// Closes every non-fixed module in the window, the target included.
        /// </summary>
        [Command(InteractionType.ModuleTabContextMenu)]
        public sealed class CloseAllModules : AutoRegistryCommand<CloseAllModules, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                GetModulesToClose(target).Apply(subject => subject.Close());
                return null;
            }

            /// <summary>
            /// Requires more than one closable module. With a single non-fixed tab the command is
            /// disabled and that tab is closed through Close instead.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                return GetModulesToClose(target).Count() > 1;
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return !target.IsFixed;
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return "_All Modules";
            }

            /// <summary>
            /// Filters only on IsFixed, so the target itself is closed along with the others.
            /// </summary>
            private static IAggregatorPresenter[] GetModulesToClose(IAggregatorPresenter target) =>
                target.GetOwnerAggregatorWindow().Aggregators.Where(aggregator => !aggregator.IsFixed).ToArray();
        }
    }
}
