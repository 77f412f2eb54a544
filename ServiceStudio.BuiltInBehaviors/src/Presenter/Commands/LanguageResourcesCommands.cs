/*
 * Provides import and export commands for a module's language resources, reachable from the main
 * menu and from the context menu of a module's "Multilingual Locales" folder. Export commands are
 * built one per registered text resources handler, while import picks a handler from the chosen
 * file's path. Each path resolves a module, asks the user for a file or folder, and hands the work
 * to a handler. Every command is gated by AppliesToRuntime, so new-runtime modules without
 * client-side multilingual support do not get these commands.
 */
using ServiceStudio.Commands;
using ServiceStudio.ModelFeatures;
using System;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using Path = System.IO.Path;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStudio.Model;
using System.ComponentModel;
using System.Globalization;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.Model;
using ServiceStudio.CrashAPI;
using BridaNia.Internal.Db;
using IFolder = ServiceStudio.Model.IFolder;

namespace ServiceStudio.Presenter.Commands
{
	public static class LanguageResourcesCommands
	{
		/// <summary>
		/// Asks for a file, looks up the handler that matches its path, and delegates the import to
		/// it. A cancelled or empty selection returns silently. A path that no handler supports
		/// shows an unsupported-format message instead.
		/// </summary>
		private static void Import(IBaseAggregatorPresenter aggregator, ESpace eSpace)
		{
			string text = Runtime.Instance.ShowOpenFileDialog(aggregator, "Select Language Resource File", Runtime.LastUsedFolder.OpenTextResource, null, Runtime.FileDialogFilter.TextResource);
			if (StringUtils.IsEmpty(text))
			{
				return;
			}

			ITextResourcesHandler handler = TextResourcesHandler.GetHandler(text);
			if (handler == null)
			{
				Runtime.Instance.ShowMessage(aggregator, CommandMessageId.LangResources_UnsupportedLanguageResourcesFormat);
				return;
			}

			handler.Import(aggregator, eSpace, text);
		}

		/// <summary>
		/// True for a null module, for a module not on the new runtime, or for a new-runtime module
		/// that can use the client-side multilingual feature. For example, a new-runtime module
		/// without that feature gives false, and the commands do not apply.
		/// </summary>
		private static bool AppliesToRuntime(ESpace eSpace)
		{
			return eSpace == null || !eSpace.IsNewRuntime || ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.MultilingualClientSide, eSpace);
		}

		public sealed class ExportLanguageResourcesCommandProvider : AutoRegistryCommandProvider<LanguageResourcesCommands.ExportLanguageResourcesCommandProvider>
		{
			public override bool AppliesTo(InteractionType interactionType)
			{
				// The Menu test accepts any overlapping bit, while the ModuleMenu test requires
				// every bit of that flag to be present.
				return (interactionType & InteractionType.Menu) != 0 || (interactionType & InteractionType.ModuleMenu) == InteractionType.ModuleMenu;
			}

			/// <summary>
			/// A menu root yields one main-menu export command per handler. A folder yields
			/// context-menu commands only when it is the "Multilingual Locales" folder directly
			/// under a module. Any other target yields nothing.
			/// </summary>
			protected override IEnumerable<ICommand> GetCommands(ICommandTarget commandTarget, IPresenter targetPresenter)
			{
				if (commandTarget is IBaseAggregatorPresenter menuRoot)
				{
					// Sorting by display name keeps the submenu order independent of the order in
					// which handlers are listed.
					foreach (ITextResourcesHandler handler in TextResourcesHandler.AllHandlers.OrderBy(h => h.DisplayName))
					{
						yield return new LanguageResourcesCommands.ExportLanguageResourcesCommandProvider.ExportLanguageResourcesFromMenu(handler);
					}
				}
				else
				{
					IFolder folder = commandTarget as IFolder;
					if (folder != null && (folder.Parent is ESpace eSpace) && (folder.Name == "Multilingual Locales"))
					{
						foreach (ITextResourcesHandler handler in TextResourcesHandler.AllHandlers.OrderBy(h => h.DisplayName))
						{
							yield return new LanguageResourcesCommands.ExportLanguageResourcesCommandProvider.ExportLanguageResourcesFromContextMenu(handler);
						}
					}
				}
			}

			[CommandAttribute(InteractionType.Menu, ParentDisplayName = "E_xport", IsReadOnly = true)]
			public sealed class ExportLanguageResourcesFromMenu : ParameterizedCommand<IBaseAggregatorPresenter>
			{
				private readonly ITextResourcesHandler handler;

				public ExportLanguageResourcesFromMenu(ITextResourcesHandler handler)
				{
					this.handler = handler;
				}

				protected override bool InnerAppliesTo(IBaseAggregatorPresenter menuRoot)
				{
					// The owner module may be null here, which AppliesToRuntime accepts, so the
					// command stays visible; InnerCanExecute then disables it until a module is
					// active.
					return AppliesToRuntime(((ICommandTarget)menuRoot).OwnerESpace);
				}

				protected override string GetDisplayName(IBaseAggregatorPresenter menuRoot, IPresenter targetPresenter)
				{
					return "Language Resources To " + this.handler.DisplayName + "...";
				}

				protected override bool InnerCanExecute(IBaseAggregatorPresenter menuRoot)
				{
					return menuRoot.ActiveESpace != null;
				}

				protected override CommandResult InnerExecute(IBaseAggregatorPresenter menuRoot)
				{
					ExportLanguageResourcesCommandProvider.Export(menuRoot, menuRoot.ActiveESpace, this.handler);
					return null;
				}
			}

			[CommandAttribute(InteractionType.ModuleMenu, ParentDisplayName = "E_xport Language Resources", IsReadOnly = true)]
			public sealed class ExportLanguageResourcesFromContextMenu : ParameterizedCommand<IFolder>
			{
				private readonly ITextResourcesHandler handler;

				public ExportLanguageResourcesFromContextMenu(ITextResourcesHandler handler)
				{
					this.handler = handler;
				}

				protected override bool InnerAppliesTo(IFolder folder)
				{
					ESpace parent = folder.Parent as ESpace;
					// Repeats the provider's folder test, so the command rejects any folder that
					// is not a module's "Multilingual Locales" folder, and then applies the
					// runtime check to that module.
					return parent != null && folder.Name == "Multilingual Locales" && AppliesToRuntime(parent);
				}

				protected override string GetDisplayName(IFolder folder, IPresenter targetPresenter)
				{
					return "To " + this.handler.DisplayName + "...";
				}

				protected override CommandResult InnerExecute(IFolder folder, IPresenter targetPresenter)
				{
					// The cast relies on InnerAppliesTo accepting only folders whose parent is a
					// module.
					ExportLanguageResourcesCommandProvider.Export(targetPresenter.Aggregator, (ESpace)folder.Parent, this.handler);
					return null;
				}
			}

			/// <summary>
			/// Asks for an output folder and passes the module's cultures to the handler.
			/// Cancelling the folder dialog skips the export entirely.
			/// </summary>
			private static void Export(IBaseAggregatorPresenter aggregator, ESpace eSpace, ITextResourcesHandler handler)
			{
				string folderPath = Runtime.Instance.ShowSelectFolderDialog(aggregator, "Select output folder for language resources files", Runtime.LastUsedFolder.SaveTextResource);
				if (!StringUtils.IsEmpty(folderPath))
				{
					// Cultures are ordered by name, so fr-FR comes before pt-PT. A module with no
					// locales passes an empty array to the handler.
					CultureInfo[] cultures = eSpace.Locales.IsEmpty() ? EmptyArray<CultureInfo>.Instance : eSpace.Locales.Select((Func<Locale, CultureInfo>)((Locale l) => l.Culture)).OrderBy((Func<CultureInfo, string>)((CultureInfo c) => c.Name)).ToArray();
					handler.Export(aggregator, eSpace, cultures, folderPath);
				}
			}
		}

		[CommandAttribute(InteractionType.Menu, "Language Resources...", ParentDisplayName = "_Import")]
		public sealed class ImportLanguageResourcesFromMenu : AutoRegistryCommand<LanguageResourcesCommands.ImportLanguageResourcesFromMenu, IBaseAggregatorPresenter>
		{
			protected override bool InnerAppliesTo(IBaseAggregatorPresenter menuRoot)
			{
				return AppliesToRuntime(((ICommandTarget)menuRoot).OwnerESpace);
			}

			protected override bool InnerCanExecute(IBaseAggregatorPresenter menuRoot)
			{
				// The menu import is disabled while no module is active, even though
				// AppliesToRuntime lets it show for a null owner.
				return menuRoot.ActiveESpace != null;
			}

			protected override CommandResult InnerExecute(IBaseAggregatorPresenter menuRoot)
			{
				Import(menuRoot, menuRoot.ActiveESpace);
				return null;
			}
		}

		[CommandAttribute(InteractionType.ModuleMenu, "_Import Language Resources...")]
		public sealed class ImportLanguageResourcesFromContextMenu : AutoRegistryCommand<LanguageResourcesCommands.ImportLanguageResourcesFromContextMenu, IFolder>
		{
			protected override bool InnerAppliesTo(IFolder folder)
			{
				ESpace parent = folder.Parent as ESpace;
				return parent != null && folder.Name == "Multilingual Locales" && AppliesToRuntime(parent);
			}

			protected override CommandResult InnerExecute(IFolder folder, IPresenter targetPresenter)
			{
				// As with export, the cast depends on InnerAppliesTo having required a module as
				// the folder's parent.
				Import(targetPresenter.Aggregator, (ESpace)folder.Parent);
				return null;
			}
		}
	}
}
