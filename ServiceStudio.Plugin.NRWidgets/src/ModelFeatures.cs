/*
 * Declares five model feature flags for this plugin and registers each of them with PluginProvider
 * when the class is first initialized. Each feature is built from a string id kept in the nested
 * Ids class, a display name, the same pattern of false flags, Release status and a fixed GUID. The
 * static constructor runs once, before any of the static fields is first read. All five features
 * are constructed before any is registered.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.NRWidgets
{
	public class ModelFeatures : IDiscoverable
    {
		/// <summary>
		/// The ids are compile-time constants, so they can be used in attributes or switch cases.
		/// Each one matches the feature created with it in the static constructor.
		/// </summary>
		public class Ids
		{
            public const string MobileTableRecords = "ModelFeature_BridaNia_Plugin_NRWidgets_MobileTableRecords";
            public const string IsDefaultPropertyForButtons = "ModelFeature_BridaNia_Plugin_NRWidgets_IsDefaultPropertyForButtons";
            public const string OptionsContentPropertyForDropdown = "ModelFeature_BridaNia_Plugin_NRWidgets_OptionsContentPropertyForDropdown";
            public const string RadioButtonWidget = "ModelFeature_BridaNia_Plugin_NRWidgets_RadioButtonWidget";
            public const string ReactiveEmailV2 = "ModelFeature_BridaNia_Plugin_NRWidgets_ReactiveEmailV2";
        }

        public static readonly ModelFeature MobileTableRecords;
        public static readonly ModelFeature IsDefaultPropertyForButtons;
        public static readonly ModelFeature OptionsContentPropertyForDropdown;
        public static readonly ModelFeature RadioButtonWidget;
        public static readonly ModelFeature ReactiveEmailV2;

        /// <summary>
        /// Because the fields are static readonly, this constructor is the only place they can be
        /// assigned.
        /// </summary>
        static ModelFeatures()
		{            
            // Guid.Parse throws FormatException on a malformed literal. That would surface as a
            // TypeInitializationException and leave every feature here unusable.
            MobileTableRecords = new ModelFeature(Ids.MobileTableRecords,
                "Reactive Web - Table Widget",
                false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("33f60af0-136e-5e27-b1bb-c939cc3362cb"));
            IsDefaultPropertyForButtons = new ModelFeature(Ids.IsDefaultPropertyForButtons,
                "Is Form Default Property for Buttons in Mobile and Reactive modules",
                false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("da3bbf72-6266-5f29-bdbb-ee54b7c8e49f"));
            OptionsContentPropertyForDropdown = new ModelFeature(Ids.OptionsContentPropertyForDropdown,
                "Options Content Property for Dropdown in Mobile and Reactive modules",
                false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("350e1c65-a093-55e9-9d40-286c27f77f86"));
            RadioButtonWidget = new ModelFeature(Ids.RadioButtonWidget,
                "Radio Button Widget",
                false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("0dc303f2-c0c4-54ba-90c3-ec7fc5c5bb31"));
            ReactiveEmailV2 = new ModelFeature(Ids.ReactiveEmailV2,
                "Additional widgets in Mobile and Reactive emails",
                false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("e783411a-b809-5cca-bfaf-8909c1a93963"));

            // Registration follows the declaration order, once all five objects exist.
            PluginProvider.RegisterModelFeature(MobileTableRecords);
            PluginProvider.RegisterModelFeature(IsDefaultPropertyForButtons);
            PluginProvider.RegisterModelFeature(OptionsContentPropertyForDropdown);
            PluginProvider.RegisterModelFeature(RadioButtonWidget);
            PluginProvider.RegisterModelFeature(ReactiveEmailV2);
        }
    }
}
