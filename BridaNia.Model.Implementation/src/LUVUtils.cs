/*
 * Compares a System.Version with LastUpgradeVersion.Value, treating versions above it up to
 * ModelConstants.MaxEquivalentLastUpgradeVersion as equal to it. The higher and lower checks rule
 * that band out first, so no version counts as both equal and higher.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;

namespace BridaNia.Model.Implementation {
	public static class LUVUtils {
		public static bool IsEqualToLUV(this System.Version version) {
			if (version == LastUpgradeVersion.Value) {
				return true;
			}
			// Exclusive at the LUV, inclusive at the max. For example, with LUV 1.0 and max 1.2,
			// version 1.1 counts as equal.
			if (LastUpgradeVersion.Value < version && version <= ModelConstants.MaxEquivalentLastUpgradeVersion) {
				return true;
			}
			return false;
		}

		public static bool IsHigherThanLUV(this System.Version version) {
			if (version.IsEqualToLUV())
				return false;
			return version > LastUpgradeVersion.Value;
		}

		public static bool IsLowerThanLUV(this System.Version version) {
			if (version.IsEqualToLUV())
				return false;
			return version < LastUpgradeVersion.Value;
		}

		public static bool IsHigherThanOrEqualToLUV(this System.Version version) {
			return version.IsEqualToLUV() || version.IsHigherThanLUV();
		}

		public static bool IsLowerThanOrEqualToLUV(this System.Version version) {
			return version.IsEqualToLUV() || version.IsLowerThanLUV();
		}

		public static System.Version ToEffectiveLUV(this System.Version version, IEnumerable<ModelFeature> modelFeaturesInUse)
		{
			// Any returns false for an empty feature list, so the version comes back unchanged.
			bool hasCDFeaturesInUse = modelFeaturesInUse.Any(feature => !feature.PredatesContinuousDelivery);
			if (hasCDFeaturesInUse && version <= ModelConstants.LastUpgradeVersionForO11GA)
			{
				return ModelConstants.MaxEquivalentLastUpgradeVersion;
			}

			return version;
		}

		public static bool IsHigherThanIgnoringRevision(this System.Version version, System.Version otherVersion) {
			return new System.Version(version.Major, version.Minor, version.Build, 0) > new System.Version(otherVersion.Major, otherVersion.Minor, otherVersion.Build, 0);
		}
	}
}
