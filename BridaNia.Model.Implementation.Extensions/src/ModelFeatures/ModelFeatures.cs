/*
 * Registry of the model features this tool knows about. Each feature is defined as a static field
 * and added to All by the static constructor. CanBeLoaded finds the tool's own copy of a feature
 * in All. It passes that copy's status, or null when the tool lacks the feature, to the feature's
 * CanBeLoadedInTool check.
 */
using BridaNia.MetaModel.ModelFeatures;
using System;
using System.Collections.Generic;
using System.Linq;
using MetaModelModelFeature = BridaNia.MetaModel.ModelFeatures.ModelFeature;

namespace BridaNia.Model.Implementation.Extensions.ModelFeatures {
  public static class ModelFeatures {
    public static readonly HashSet<MetaModelModelFeature> All = new HashSet<MetaModelModelFeature>();
    #region Definitions of all Model Features
    static private MetaModelModelFeature GetFeatureInTool(MetaModelModelFeature feature) {
      // Features are matched with ==, so what counts as the same feature depends on that operator
      // for the meta-model type. No match yields null.
      return All.FirstOrDefault(f => f == feature);
    }
    /// <summary>
    /// When an Extension is created without Source Code, it is marked with this feature so only this tool can correctly load it
    /// </summary>
    public static readonly MetaModelModelFeature ExtensionsWithoutSourceCode = new MetaModelModelFeature(Ids.ExtensionsWithoutSourceCode,
                                                                                                 "Extensions Without Source Code",
                                                                                                 false,
                                                                                                 ModelFeatureStatus.Deleted,
                                                                                                 false,
                                                                                                 true,
                                                                                                 false,
                                                                                                 Guid.Parse("00000000-0000-0000-0000-000000000000"));

    /// <summary>
    /// Static field initialisers run before this body, so the feature already exists when it is
    /// added. A new feature needs both a field and an Add call here.
    /// </summary>
    static ModelFeatures() {
      All.Add(ExtensionsWithoutSourceCode);
    }
    #endregion

    public static class Ids {
      public const string ExtensionsWithoutSourceCode = "ModelFeature_ExtensionsWithoutSourceCode";
    }

    public static bool CanBeLoaded(this MetaModelModelFeature feature) {
      var featureInTool = GetFeatureInTool(feature);
      // The null-conditional passes null as the tool status when the feature is not in All.
      return feature.CanBeLoadedInTool(featureInTool?.Status);
    }
  }
}
