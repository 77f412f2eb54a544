/*
 * Declares four SOAP model features as static singletons and registers each of them with
 * PluginProvider from the static constructor. Each feature is built from a string id held in the
 * nested Ids class, a display label, three boolean flags, a release status and a fixed Guid.
 * Registration happens once, the first time a static member of ModelFeatures is used. Reading a
 * constant in Ids does not trigger it, because constants are inlined where they are used.
 */
using BridaNia.MetaModel.ModelFeatures;
using System;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.SOAP
{
    public class ModelFeatures : IDiscoverable
    {
        public static readonly ModelFeature OrderInSOAPElements = new ModelFeature(ModelFeatures.Ids.OrderInSOAPElements, "Repeated SOAP structure attribute names", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("1eacb4c8-28a2-5473-9fb3-9860c2aab5cd"));
        public static readonly ModelFeature NameclashingMethodNames = new ModelFeature(ModelFeatures.Ids.NameclashingMethodNames, "SOAP Action names with special characters", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("4a63c1bb-2266-5b3b-a95e-f4103108eee5"));
        public static readonly ModelFeature ManyHeadersProcessingModelFeature = new ModelFeature(ModelFeatures.Ids.ManyHeadersProcessingModelFeature, "SOAP Action with parameters placed in headers", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("8256106a-4086-576c-962f-7e324b0457ad"));
        /// <summary>
        /// ConsumeSOAP differs from the other three features only in its third constructor
        /// argument, which is true here and false for the others.
        /// </summary>
        public static readonly ModelFeature ConsumeSOAP = new ModelFeature(ModelFeatures.Ids.ConsumeSOAP, "Consume SOAP", true, ModelFeatureStatus.Release, false, false, false, Guid.Parse("de52c2c6-b297-55bd-97b3-cae9f639c815"));

        public class Ids
        {
            public const string OrderInSOAPElements = "ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements";
            public const string NameclashingMethodNames = "ModelFeature_BridaNia_Plugin_SOAP_NameclashingMethodNames";
            public const string ManyHeadersProcessingModelFeature = "ModelFeature_BridaNia_Plugin_SOAP_ManyHeadersProcessingModelFeature";
            public const string ConsumeSOAP = "ModelFeature_BridaNia_Plugin_SOAP_ConsumeSOAP";
        }

        /// <summary>
        /// Static field initializers run before this body, so every feature passed to
        /// RegisterModelFeature is already constructed; the calls follow the field order.
        /// </summary>
        static ModelFeatures()
        {
            PluginProvider.RegisterModelFeature(OrderInSOAPElements);
            PluginProvider.RegisterModelFeature(NameclashingMethodNames);
            PluginProvider.RegisterModelFeature(ManyHeadersProcessingModelFeature);
            PluginProvider.RegisterModelFeature(ConsumeSOAP);
        }
    }
}
