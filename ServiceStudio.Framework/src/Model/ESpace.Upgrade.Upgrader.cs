/*
 * Static checks that decide whether an ESpace needs upgrading by reading its OML header. One
 * compares the module's version with a target release version, and the others ask the header
 * whether a given feature still needs support.
 */
using System;
using OMLUpgrader = BridaNia.Model.Implementation.Oml.Upgrader;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        #region Upgrade

        private static partial class Upgrader
        {
            #region Methods
            public static bool NeedsVersionUpgrade(ESpace eSpace, System.Version targetReleaseVersion)
            {
                // Strict less-than, so a module already at the target version needs no upgrade.
                return eSpace.Oml.Header.Version < targetReleaseVersion;
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, OMLUpgrader.LuvlyFeatures feature, System.Version targetReleaseVersion)
            {
                return eSpace.Oml.Header.NeedsFeatureSupport(feature, targetReleaseVersion);
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, OMLUpgrader.UpgraderFeatures feature, System.Version targetReleaseVersion)
            {
                return eSpace.Oml.Header.NeedsFeatureSupport(feature, targetReleaseVersion);
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature)
            {
                // The second argument says whether the feature can be loaded, in place of a target
                // version.
                return eSpace.Oml.Header.NeedsFeatureSupport(modelFeature, ModelFeatures.ModelFeatures.CanBeLoaded(modelFeature));
            }

            #endregion
        }
        #endregion
    }
}
