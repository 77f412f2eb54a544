using System;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Features {
    /// <summary>
    /// Plugin assembly extension class to check if a feature is enabled on a module dependency
    /// </summary>
    public static class ModelFeaturesExtensions {

        /// <summary>
        /// Returns the ModelFeature associated to a command.
        /// </summary>
        /// <param name="command">The CustomCommand.</param> 
        public static ModelFeature GetModelFeature(this CustomCommand command) {
            var attr = command.GetAttribute();
            // A command with no attribute, or with no feature set on it, maps to no feature.
            if (attr == null || attr.ModelFeature == null) {
                return null;
            }

            // Single throws unless exactly one registered feature matches the id, so a missing or
            // duplicate id fails here.
            return PluginProvider.ModelFeatures.Single(f => f.Id == attr.ModelFeature);
        }

        /// <summary>
        /// Indicates if a feature can be used by the workspace.
        /// </summary>
        /// <param name="feature">The feature to check.</param> 
        public static bool CanBeLoaded(this ModelFeature feature) {
            return WorkspaceProvider.Features.CanBeLoaded(feature);
        }

        /// <summary>
        /// Indicates if a feature can be used by the ServiceStudio in the current context.
        /// </summary>
        /// <param name="feature">The feature to check.</param>
        /// <param name="context">The context being considered.</param>
        public static bool CanBeUsedInServiceStudio(this ModelFeature feature, IContext context) {
            return WorkspaceProvider.Features.CanBeUsedInServiceStudio(feature, context);
        }

        /// <summary>
        /// Indicates if a feature can be used by the server in the current context.
        /// </summary>
        /// <param name="feature">The feature to check.</param>
        /// <param name="context">The context being considered.</param>
        public static bool CanBeUsedInServer(this ModelFeature feature, IContext context) {
            return WorkspaceProvider.Features.CanBeUsedInServer(feature, context);
        }

        /// <summary>
        /// Indicates if a feature can be used by the Server and ServiceStudio in the current context.
        /// </summary>
        /// <param name="feature">The feature to check.</param>
        /// <param name="context">The context being considered.</param>
        public static bool CanBeUsedInServerAndServiceStudio(this ModelFeature feature, IContext context) {
            return WorkspaceProvider.Features.CanBeUsedInServerAndServiceStudio(feature, context);
        }

    }

}
