/*
 * Defines three commands on SAP connection objects: editing the connection's settings in a dialog,
 * refreshing its remote function information behind a wait dialog, and removing its dynamic login
 * with an Undo option. Edit and Refresh do nothing unless the workspace reports SAP as enabled,
 * while Remove is shown and run only when the connection has dynamic login parameters. Each
 * command returns an empty result.
 */
using ServiceStudio.Plugin.SAP.UI;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.SAP.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

#pragma warning disable CS1591, CS8981, IDE0130

namespace ServiceStudio.Plugin.SAP.Commands
{
	[CustomCommand(DisplayName = "Edit Connection...", InGroupOrder = 101)]
	class EditConnection : CustomClientCommand<EditConnection, SapClientDescriptor>
	{
		/// <summary>
		/// Always shown; whether editing happens is decided only at execution by the SAP-enabled
		/// check.
		/// </summary>
		protected override Boolean IsVisible(ICustomCommandTarget target) {
			return true;
		}

		/// <summary>
		/// When SAP is not enabled the command silently does nothing and still returns an empty
		/// result.
		/// </summary>
		protected override CustomCommandResult InnerExecute(ICustomClient client, CustomCommandArgs args) {

			if (SapApiGateway.CheckSAPEnabled(args.Workspace))
			{
				// The context is stored on the descriptor before the edit call and replaced on
				// every run, so it holds the values of the client currently being edited.
				this.TargetDescriptor.UiContext = GetDialogContext(client);
				ObjectEditor.For<ISapClient>().HandleEdit(args.Workspace, client);
			}

			return new CustomCommandResult();
		}

		/// <summary>
		/// Builds a snapshot with ConfigConnection set to true; string properties are copied as
		/// read, possibly null, while each numeric one falls back to its declared default.
		/// </summary>
		UIContext GetDialogContext(ICustomClient client)
		{
			// An unset numeric property is read as its declared default, which the host applies
			// to an unset value.
			UIContext uiContext = new UIContext
			{
				ConfigConnection = true,
				AppServerHost = SapClientDescriptor.AppServerHostProperty.GetValue(client),
				AliasUser = SapClientDescriptor.AliasUserProperty.GetValue(client),
				Codepage = SapClientDescriptor.CodepageProperty.GetValue(client),
				IdleCheckTime = SapClientDescriptor.IdleCheckTimeProperty.GetValue(client) ?? SapClientDescriptor.IdleCheckTimeProperty.DefaultValue.Value,
				InstanceNumber = SapClientDescriptor.InstanceNumberProperty.GetValue(client),
				Language = SapClientDescriptor.LanguageProperty.GetValue(client),
				MaxPoolWaitTime = SapClientDescriptor.MaxPoolWaitTimeProperty.GetValue(client) ?? SapClientDescriptor.MaxPoolWaitTimeProperty.DefaultValue.Value,
				Password = SapClientDescriptor.PasswordProperty.GetValue(client),
				PeakLimit = SapClientDescriptor.PeakLimitProperty.GetValue(client) ?? SapClientDescriptor.PeakLimitProperty.DefaultValue.Value,
				PoolIdleTimeout = SapClientDescriptor.PoolIdleTimeoutProperty.GetValue(client) ?? SapClientDescriptor.PoolIdleTimeoutProperty.DefaultValue.Value,
				PoolSize = SapClientDescriptor.PoolSizeProperty.GetValue(client) ?? SapClientDescriptor.PoolSizeProperty.DefaultValue.Value,
				SAPRouter = SapClientDescriptor.SAPRouterProperty.GetValue(client),
				SapSSOTicket = SapClientDescriptor.SAPSSOTicketProperty.GetValue(client),
				SystemId = SapClientDescriptor.SystemIdProperty.GetValue(client),
				User = SapClientDescriptor.UserProperty.GetValue(client),
				Client = SapClientDescriptor.ClientProperty.GetValue(client)
			};

			return uiContext;
		}
	}

	[CustomCommand(DisplayName = "Refresh Remote Functions", InGroupOrder = 100)]
	class RefreshFunctions : CustomClientCommand<RefreshFunctions, SapClientDescriptor>
	{
		protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
		{
			try
			{
				if (SapApiGateway.CheckSAPEnabled(args.Workspace))
				{
					args.Workspace.ShowWaitDialog("Refreshing remote functions...", () =>
					{
						// Created inside the callback so every refresh starts from empty
						// collections; GatherFreshActionInformation fills them and
						// RefreshActionInformation then applies them, so the two calls must stay
						// in this order.
						var outOfSynchFunctions = new Dictionary<String, BapiFunction>();
						var outOfSynchStructureFields = new Dictionary<String, List<BapiStructureField>>();

						SapApiGateway.GatherFreshActionInformation(target, args.Workspace, outOfSynchFunctions, outOfSynchStructureFields);

						SapApiGateway.RefreshActionInformation(target, outOfSynchFunctions, outOfSynchStructureFields);
					});
				}
			}
			catch (Exception ex)
			{
				// Any exception that reaches this handler is shown to the user with its message,
				// and the command still returns a normal result instead of propagating the error.
				args.Workspace.ShowMessage("Error refreshing remote functions", "Error refreshing remote functions: " + ex.Message, DialogMessageType.Error,null);
			}

			return new CustomCommandResult();
		}
	}

	[CustomCommand(DisplayName = "Remove Dynamic Login", InGroupOrder = 102)]
	class RemoveDynamicLogin : CustomClientCommand<RemoveDynamicLogin, SapClientDescriptor>
	{
		protected override Boolean IsVisible(ICustomCommandTarget target) {			
			// The cast expects the target to be a client; the command stays hidden when no dynamic
			// login parameters exist.
			return SapApiGateway.HasDynamicLoginParameters((ICustomClient)target);
		}

		protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args) {

			// Checked again at execution, so running the command on a client without dynamic login
			// parameters changes nothing.
			if (SapApiGateway.HasDynamicLoginParameters(target))
			{
				// The parameters are removed before the dialog appears; the dialog only offers to
				// reverse that.
				SapApiGateway.RemoveDynamicLoginParameters(target);

				var buttons = new[]
				{
					new MessageButton(MessageButtonResult.Ok, "Close"),
					new MessageButton(MessageButtonResult.Cancel, "Undo")
				};

				// The Undo button maps to Cancel, which calls AddDynamicLoginParameters; Close
				// leaves the removal in place.
				if (args.Workspace.ShowMessage("SAP dynamic login removed", "Dynamic login is successfully removed from the selected SAP connection.", DialogMessageType.Information, buttons) == MessageButtonResult.Cancel)
				{
					SapApiGateway.AddDynamicLoginParameters(target);
				}
			}
			return new CustomCommandResult();
		}
	}
}
