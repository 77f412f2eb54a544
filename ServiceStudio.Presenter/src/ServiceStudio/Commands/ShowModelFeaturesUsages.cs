/*
 * Adds a Help menu command that shows a report of model features; it is offered only in debug mode
 * or when a setting allows it, and enabled only while an eSpace is active. GetModelFeaturesReport
 * is public and appends to a caller's builder, so the report can be embedded elsewhere, while the
 * command wraps it in a fresh builder and shows the text as a message. Each feature usable in this
 * aggregator gets its usage count, toggle value and status. When logged in, its status on the
 * connected server and on other environments follows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;

using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Commands
{
	[Command(
		InteractionType.HelpMenu,
		ParentDisplayName = "Model Features",
		DisplayName = "Show Model Features usages",
		IsReadOnly = true
	)]
	public sealed class ShowModelFeaturesUsages : AutoRegistryCommand<ShowModelFeaturesUsages, IAggregatorPresenter>
	{
		protected override bool InnerAppliesTo(IAggregatorPresenter target)
		{
			return Runtime.Instance.DebugMode || Settings.Instance.AllowModelFeaturesCommands;
		}

		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			return target.ActiveESpace != null;
		}

		protected override CommandResult InnerExecute(IAggregatorPresenter target)
		{
			Runtime.Instance.ShowMessage(target, PresenterMessageId.ModelFeaturesUsages, new[] { GetModelFeaturesUsagesReport(target) });
			return null;
		}

		private static string GetModelFeaturesUsagesReport(IAggregatorPresenter aggregator)
		{
			var builder = new StringBuilder();
			GetModelFeaturesReport(aggregator, builder);
			return builder.ToString();
		}

		public static void GetModelFeaturesReport(IAggregatorPresenter aggregator, StringBuilder builder)
		{
			var modelFeatures = ModelFeatures.ModelFeatures.All.Where(mf => mf.CanBeUsedInServiceStudio(aggregator));
			// With no usable features nothing is appended, not even the separator line.
			if (modelFeatures.IsEmpty()) return;

			builder.AppendLine("───────────────────────────────────────────");
			foreach (var modelFeature in modelFeatures)
			{
				builder.AppendLine($"✤ Feature '{modelFeature.Uuid}'{(modelFeature.IsExcludedFromCompiler ? " (Compilation Only)" : "")}");
				if (aggregator.ActiveESpace != null)
					builder.AppendLine($"  Count in current eSpace: {ModelFeatures.ModelFeatures.GetUsages(modelFeature, aggregator.ActiveESpace).Count()}");
				builder.AppendLine($"  Feature Toggle: {ModelFeatures.ModelFeatures.GetFeatureToggleValue(modelFeature)}");
				builder.AppendLine($"  Feature Status: {modelFeature.Status}");

				var serverCommunicationsProvider = aggregator?.ServerCommunicationsProvider;
				// Server lines need a logged-in provider that has feature info; otherwise this
				// feature's entry ends after its local lines.
				if (serverCommunicationsProvider is not { IsLoggedIn: true }) continue;

				var rootFeatureInfo = serverCommunicationsProvider.ServerCommonService?.ServerModelFeaturesInfo;
				if (rootFeatureInfo == null) continue;

				builder.AppendLine($"  Current server: {GetServerStatusDescription(rootFeatureInfo.ConnectedEnvironment, modelFeature.Id)}");

				if (rootFeatureInfo.OtherEnvironments == null) continue;
				foreach (var otherEnvironment in rootFeatureInfo.OtherEnvironments)
				{
					builder.AppendLine($"  Server '{otherEnvironment.Name}': {GetServerStatusDescription(otherEnvironment.Features, modelFeature.Id)}");
				}
			}
		}

		private static string GetServerStatusDescription(IEnumerable<FeatureInfo> features, string modelFeatureId)
		{
			// A null list or an id not in it gives "unavailable". Only the EarlyAccess status gets
			// a suffix, so an enabled one reads "EarlyAccess (active)".
			var featureInfo = features?.FirstOrDefault(f => f.Id == modelFeatureId);

			if (featureInfo is null)
				return "unavailable";

			var status = "";
			if (featureInfo.Status == ModelFeatureStatus.EarlyAccess.ToString())
				status = featureInfo.Enabled ? " (active)" : " (inactive)";
			return featureInfo.Status + status;
		}
	}
}
