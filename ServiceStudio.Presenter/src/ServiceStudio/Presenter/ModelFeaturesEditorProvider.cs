/*
 * Shows a modal dialog where each model feature's local status and its status in the connected
 * environment can be viewed and edited. When the view loads, it asks for one ModelFeatureInfo per
 * known feature, ordered by name. Each one merges the feature's own status with the matching entry
 * in the server info cached on the common service. On Ok, the edited infos are written back to the
 * features and to that cached list before the dialog closes. Statuses are translated between the
 * view enum and the metamodel enum in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using Status = BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus;

namespace ServiceStudio.Presenter
{
    public static class ModelFeaturesEditorProvider
    {
        public static void ShowDialog(ITopLevelPresenter topLevelPresenter)
        {
            var (dialogPresenter, dialogView, modelFeaturesEditorView) = topLevelPresenter.CreateDialog<IModelFeaturesEditorView>("ModelFeatures", "Model Features");
            dialogView.Type = DialogType.ControlBox;
            modelFeaturesEditorView.GetModelFeatures += () => GetModelFeatureInfos(topLevelPresenter).ToArray();
            // The warning applies only when the presenter is an aggregator whose ActiveESpace is
            // set.
            modelFeaturesEditorView.ShouldShowWarning += () => topLevelPresenter is IAggregatorPresenter aggregatorPresenter && aggregatorPresenter.ActiveESpace != null;
            modelFeaturesEditorView.Ok += (modelFeatures) =>
            {
                UpdateModelFeatures(topLevelPresenter, modelFeatures);
                dialogPresenter.Close();
            };
            // Cancel closes the dialog without touching the features or the cached server list.
            modelFeaturesEditorView.Cancel += dialogPresenter.Close;

            // All handlers are attached before Load, so any of these events that Load raises reach
            // them.
            modelFeaturesEditorView.Load();
            dialogPresenter.DisplayModal(false, null);
        }

        #region Conversor

        /// <summary>
        /// The view's Stable maps to Release, and every other name maps to its namesake; any other
        /// value throws.
        /// </summary>
        private static Status ToModelFeatureStatus(ServiceStudio.View.Status value) => value switch
        {
            ServiceStudio.View.Status.InDevelopment => Status.InDevelopment,
            ServiceStudio.View.Status.EarlyAccess => Status.EarlyAccess,
            ServiceStudio.View.Status.Preview => Status.Preview,
            ServiceStudio.View.Status.Stable => Status.Release,
            ServiceStudio.View.Status.Unknown => Status.Unknown,
            _ => throw new InvalidOperationException("Invalid status")
        };

        /// <summary>
        /// This is the inverse of ToModelFeatureStatus: Release becomes Stable, and unlisted values
        /// throw.
        /// </summary>
        private static ServiceStudio.View.Status ToStatus(Status value) => value switch
        {
            Status.InDevelopment => ServiceStudio.View.Status.InDevelopment,
            Status.EarlyAccess => ServiceStudio.View.Status.EarlyAccess,
            Status.Preview => ServiceStudio.View.Status.Preview,
            Status.Release => ServiceStudio.View.Status.Stable,
            Status.Unknown => ServiceStudio.View.Status.Unknown,
            _ => throw new InvalidOperationException("Invalid status")
        };

        #endregion

        #region Common

        /// <summary>
        /// If the service has no info yet, an empty one is stored on it and returned. Reads and
        /// writes then share that object, so edits persist.
        /// </summary>
        private static ServerModelFeaturesInfo GetServerModelFeaturesInfo(ITopLevelPresenter topLevelPresenter) =>
            topLevelPresenter.ServerCommunicationsProvider.ServerCommonService.ServerModelFeaturesInfo ??
            (topLevelPresenter.ServerCommunicationsProvider.ServerCommonService.ServerModelFeaturesInfo = new ServerModelFeaturesInfo(Array.Empty<FeatureInfo>(), Array.Empty<ServerInfo>()));

        private static void UpdateModelFeatures(ITopLevelPresenter topLevelPresenter, ModelFeatureInfo[] modelFeatureInfos)
        {
            ServerModelFeaturesInfo localServerModelFeaturesInfo = GetServerModelFeaturesInfo(topLevelPresenter);

            foreach (ModelFeatureInfo modelFeatureInfo in modelFeatureInfos)
            {
                // Single throws if the id matches no feature or more than one.
                BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature = ServiceStudio.ModelFeatures.ModelFeatures.All.Single(feature => feature.Id == modelFeatureInfo.id);
                modelFeature.Status = ToModelFeatureStatus(modelFeatureInfo.serviceStudioStatus);

                FeatureInfo localFeatureInfo = localServerModelFeaturesInfo.ConnectedEnvironment.FirstOrDefault(feature => feature.Id == modelFeatureInfo.id);

                // The default enum value means "no server status", which is also what
                // GetModelFeatureInfos yields for a missing or unparsable entry. In that case the
                // server entry is dropped.
                if (modelFeatureInfo.serverStatus == default(ServiceStudio.View.Status))
                {
                    if (localFeatureInfo != null)
                    {
                        // ConnectedEnvironment is replaced with a filtered copy rather than
                        // changed in place.
                        localServerModelFeaturesInfo.ConnectedEnvironment = localServerModelFeaturesInfo.ConnectedEnvironment.Where(feature => feature.Id != modelFeatureInfo.id).ToArray();
                    }
                    continue;
                }
                
                if (localFeatureInfo == null)
                {
                    // The status is stored as the enum's name string, which GetModelFeatureInfos
                    // later reads back with Enum.TryParse.
                    localFeatureInfo = new FeatureInfo(modelFeatureInfo.id, modelFeatureInfo.name, modelFeatureInfo.serverStatus.ToString(), modelFeatureInfo.enabled, modelFeature.PredatesContinuousDelivery);
                    localServerModelFeaturesInfo.ConnectedEnvironment = localServerModelFeaturesInfo.ConnectedEnvironment.Concat(localFeatureInfo.ToEnumerable()).ToArray();
                    continue;
                }

                // An existing entry is updated in place, keeping its name and
                // PredatesContinuousDelivery values.
                localFeatureInfo.Status = modelFeatureInfo.serverStatus.ToString();
                localFeatureInfo.Enabled = modelFeatureInfo.enabled;
            }
        }

        private static IEnumerable<ModelFeatureInfo> GetModelFeatureInfos(ITopLevelPresenter topLevelPresenter)
        {
            FeatureInfo[] connectedEnvironment = GetServerModelFeaturesInfo(topLevelPresenter).ConnectedEnvironment;

            foreach (BridaNia.MetaModel.ModelFeatures.ModelFeature feature in ServiceStudio.ModelFeatures.ModelFeatures.All.OrderBy(feature => feature.Name))
            {
                FeatureInfo featureInfo = connectedEnvironment.FirstOrDefault(x => x.Id == feature.Id);

                // A missing entry or a status string that is not a view enum name both fall back
                // to the default status.
                if (featureInfo == null || !Enum.TryParse(featureInfo.Status, out ServiceStudio.View.Status status))
                {
                    status = default(ServiceStudio.View.Status);
                }

                yield return new ModelFeatureInfo()
                {
                    id = feature.Id,
                    name = feature.Name,
                    serviceStudioStatus = ToStatus(feature.Status),
                    overridenByFeatureToggle = !ServiceStudio.ModelFeatures.ModelFeatures.GetFeatureToggleValue(feature),
                    serverStatus = status,
                    enabled = featureInfo?.Enabled ?? false,
                };
            }
        }

        #endregion
    }
}
