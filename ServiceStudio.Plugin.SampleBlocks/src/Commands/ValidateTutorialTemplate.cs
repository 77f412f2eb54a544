/*
 * Adds a context-menu command on a module that runs tutorial template validation on it and opens
 * the resulting message in a text editor. IsVisible hides the command unless debug mode or the
 * protected module commands setting is on. Even then, it shows the command only for modules that
 * the validator reports as tutorial template bundles.
 */
using System;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;

using OSModel = BridaNia.Model;

using ServiceStudio.Plugins.Templates.Common;

namespace ServiceStudio.Plugin.SampleBlocks.Commands
{
	[CustomCommand(DisplayName = "(Debug) Validate template bundle for tutorial")]
	public class ValidateTutorialTemplate : CustomCommand<ValidateTutorialTemplate, IEspace>
	{
		protected override CustomCommandResult InnerExecute(IEspace target, CustomCommandArgs args)
		{
			// The cast assumes every IEspace target is also an BridaNia.Model IESpace.
			OSModel.IESpace eSpace = (OSModel.IESpace)target;
			String message = ServiceStudio.Plugins.Templates.Common.TutorialTemplateValidation.Instance.ValidateTempateBundle(eSpace).Message;
			// A null or empty validation message counts as a pass, so a fixed success text is
			// shown instead.
			if (message.IsNullOrEmpty())
            {
				message = "The template passed tutorial validation";
            }
			Runtime.Instance.OpenTextinEditor(message);
			return null;
		}

		public override IEnumerable<InteractionType> AllowedInteractionTypes
		{
			get { yield return InteractionType.ContextMenu; }
		}

		protected override Boolean IsVisible(ICustomCommandTarget target)
		{
			if (!Runtime.Instance.DebugMode && !WorkspaceProvider.Settings.AllowProtectedModuleCommands)
			{
				return false;
			}
			// A target that is not an IESpace makes this cast throw InvalidCastException.
			OSModel.IESpace eSpace = (OSModel.IESpace)target;
			return ServiceStudio.Plugins.Templates.Common.TutorialTemplateValidation.Instance.IsTutorialTemplateBundle(eSpace);
		}
	}
}
