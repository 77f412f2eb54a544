/*
 * Assembles the feature-toggle setup for a feature provider: the list of known features, a context
 * dictionary describing this installation, and an ordered list of sources that supply toggle
 * values. The constructor stores getter delegates for activation code, environment, edition and
 * user type, and GetContext calls them each time it runs. Features caches its result in a static
 * field shared by every instance. GetSources stacks in-memory defaults, then cache-file and
 * override-file sources, and, when remote sources are enabled, a remote source followed by the
 * override file once more.
 */
using System.Net.Http;

using System.Collections.Generic;
using FeatureManagement;
using FeatureManagement.Communication;
using FeatureManagement.Sources;
using ServiceStudio.Common.FeatureManagement;
using System;
using System.IO;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common.FeatureManagement
{
    public class FeaturesProviderConfiguration
    {
        /// <summary>
        /// Both file names are resolved under resourcesDirectory through GetFileLocation, so
        /// CacheFile and OverrideFile always point inside that directory.
        /// </summary>
        public const string OverrideFilename = "FeaturesOverride.xml";
        private  const string Filename = "Features.xml";

        #region Private Fields
        private readonly bool useRemoteSources;
        private readonly string resourcesDirectory;
        private readonly HttpClient httpClient;
        private readonly IEnumerable<BridaNia.MetaModel.ModelFeatures.ModelFeature> modelFeatures;
        public string ServiceStudioVersion = Versioning.Version.VersionString();

        /// <summary>
        /// Static, so it is shared by all instances; it is filled once by Features and nothing here
        /// resets it.
        /// </summary>
        private static IEnumerable<IFeature> features;
        #endregion

        #region Constructors
        public FeaturesProviderConfiguration(Func<string> activationCodeGetter,
            string resourcesDirectory,
            Func<bool> isPersonalEnvGetter,
            Func<string> licenseEditionGetter,
            Func<bool> isInternalUserGetter,
            HttpClient httpClient,
            bool useRemoteSources = false,
            IEnumerable<BridaNia.MetaModel.ModelFeatures.ModelFeature> modelFeatures = null) {
            ActivationCodeGetter = activationCodeGetter;
            IsPersonalEnvGetter = isPersonalEnvGetter;
            LicenseEditionGetter = licenseEditionGetter;
            IsInternalUserGetter = isInternalUserGetter;
            this.resourcesDirectory = resourcesDirectory;
            this.httpClient = httpClient;
            this.useRemoteSources = useRemoteSources;
            this.modelFeatures = modelFeatures;
        }

        /// <summary>
        /// Convenience constructor: the getters return empty strings or false, and remote sources
        /// stay off.
        /// </summary>
        public FeaturesProviderConfiguration(string resourcesDirectory, HttpClient httpClient, IEnumerable<BridaNia.MetaModel.ModelFeatures.ModelFeature> modelFeatures = null) : this(() => string.Empty,
            resourcesDirectory,
                     () => false,
                     () => string.Empty,
                     () => false,
                     httpClient,
                     false,
                     modelFeatures) {
        }
        #endregion

        #region Private Helper Methods
        private string GetFileLocation(string file) {
            return System.IO.Path.Combine(this.resourcesDirectory, file);
        }
        #endregion

        #region Properties
        /// <summary>
        /// These delegates are invoked on every GetContext call, so the context reflects their
        /// values at that moment rather than at construction.
        /// </summary>
        private Func<string> ActivationCodeGetter { get; set; }
        private Func<bool> IsPersonalEnvGetter { get; set; }
        private Func<string> LicenseEditionGetter { get; set; }
        private Func<bool> IsInternalUserGetter { get; set; }
        public string CacheFile => GetFileLocation(Filename);
        private string OverrideFile => GetFileLocation(OverrideFilename);
        #endregion

        #region Public Methods
        public virtual IEnumerable<IFeature> Features() {
            // Only the first call on any instance builds the list, so model features passed to
            // later instances are not added.
            if (features == null) {
                features = FeaturesValues.Features;

                if (modelFeatures != null) {
                    // Each model feature is appended as a Feature keyed by its Uuid string, with
                    // false as the second constructor argument.
                    features = features.Concat(modelFeatures?.Select(f => new Feature(f.Uuid.ToString(), false)));
                }
            }

            return features;
        }

        /// <summary>
        /// Returns a new dictionary on every call; GetSources passes this method itself to
        /// RemoteSource as a delegate rather than a built dictionary.
        /// </summary>
        public Dictionary<string, string> GetContext() {
            return new Dictionary<string, string>
            {
                { "ActivationCode", ActivationCodeGetter() },
                { "SSId", BridaNiaInstallation.ServiceStudioId },
                { "Version", ServiceStudioVersion },
                { "LUV", BridaNia.MetaModel.LastUpgradeVersion.Value.ToString() },
                { "IsPersonal", IsPersonalEnvGetter().ToString() },
                { "Channel", "Stable" },
                { "LicenseEdition", LicenseEditionGetter().ToString() },
                { "IsInternalUser", IsInternalUserGetter().ToString() }
            };
        }

        public virtual IEnumerable<IFeaturesSource> GetSources() {
            List<IFeaturesSource> sources = new List<IFeaturesSource> {
                new InMemorySource(new FeatureToggleSet(FeaturesValues.StableFeatures))
            };

            if (modelFeatures != null)
            {
                // Each model feature becomes a string toggle keyed by its Uuid, valued with the
                // name of FeatureToggleValue.Disabled; OfType turns the sequence into
                // IFeatureToggle items for the set.
                var levelFacts = new FeatureToggleSet(modelFeatures.Select(
                        f => new FeatureToggle<string>(f.Uuid.ToString(),
                         BridaNia.MetaModel.ModelFeatures.FeatureToggleValue.Disabled.ToString()))
                        .OfType<IFeatureToggle>());

                sources.Add(new InMemorySource(levelFacts));
            }

            // CacheFile backs two sources that differ in the boolean argument, and only the second
            // receives ServiceStudioVersion; the override file uses a serializer built with false.
            sources.AddRange(new IFeaturesSource[] {
                new CustomFileSource(CacheFile, new CustomXMLSerializer(true), true),
                new CustomFileSource(CacheFile, new CustomXMLSerializer(true), false, ServiceStudioVersion),
                new CustomFileSource(OverrideFile, new CustomXMLSerializer(false), true)
            });

            if (useRemoteSources) {
                // The override file source is added again after the remote source, so it is the
                // last entry whenever remote sources are on.
                sources.AddRange(new IFeaturesSource[] {
                    new RemoteSource(new FeatureToggleService(httpClient), BridaNiaInstallation.ServiceStudioId, GetContext),
                    new CustomFileSource(OverrideFile, new CustomXMLSerializer(false), true)
                });
            }

            // ToArray copies the list, so callers get a fixed snapshot of the sources in this
            // order.
            return sources.ToArray();
        }
        #endregion
    }

}
