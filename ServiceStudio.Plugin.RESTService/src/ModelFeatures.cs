/*
 * Declares four model features of the REST service plugin as static fields and registers each one
 * with PluginProvider from the static constructor. Registration therefore happens the first time
 * any static member of ModelFeatures is accessed. The nested Ids class repeats the identifier
 * strings as constants.
 */
using System;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.RESTService
{
    public class ModelFeatures : IDiscoverable
    {
        public static readonly ModelFeature PATCHMethod = new ModelFeature("ModelFeature_BridaNia_Plugin_RESTService_PATCHMethod",
            "PATCH method in exposed REST APIs", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("3277171f-ada2-5f3d-b1f4-2dbfef0fee66"));

        /// <summary>
        /// This is the only feature that passes isExcludedFromCompiler as true; the other three
        /// pass false in that position.
        /// </summary>
        public static readonly ModelFeature RestURLPathWithHyphens = new ModelFeature("ModelFeature_BridaNia_Plugin_RESTService_RestURLPathWithHyphens",
            "URL with '-' character in exposed REST methods", false, ModelFeatureStatus.Release, isExcludedFromCompiler: true, false, false, Guid.Parse("ec4d9feb-d915-5bfe-9bad-d5f37d5dd398"));

        public static readonly ModelFeature RedactedIntegrationLogs = new ModelFeature("ModelFeature_BridaNia_Plugin_RESTService_RedactedIntegrationLogs",
            "REST Expose log redaction", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("8d735a57-c186-54a0-811f-4fe8da3154e9"));

        public static readonly ModelFeature RestServiceInteroperability = new ModelFeature("ModelFeature_BridaNia_Plugin_RESTService_RestServiceInteroperability",
            "Rest Expose Interoperability", false, ModelFeatureStatus.Release, false, false, false, Guid.Parse("c60c5840-8402-52f3-830c-34496807a0e8"));

        /// <summary>
        /// Static field initializers run before this body, so every feature already exists when it
        /// is registered. Features are registered in the same order as the fields.
        /// </summary>
        static ModelFeatures()
        {
            PluginProvider.RegisterModelFeature(PATCHMethod);
            PluginProvider.RegisterModelFeature(RestURLPathWithHyphens);
            PluginProvider.RegisterModelFeature(RedactedIntegrationLogs);
            PluginProvider.RegisterModelFeature(RestServiceInteroperability);
        }

        /// <summary>
        /// Each constant must equal the identifier passed to the matching feature's constructor,
        /// because nothing in the code ties the two together. Reading a constant compiles to a
        /// literal and does not run the outer static constructor, so it does not register any
        /// feature.
        /// </summary>
        public class Ids
        {
            public const string PATCHMethod = "ModelFeature_BridaNia_Plugin_RESTService_PATCHMethod";
            public const string RestURLPathWithHyphens = "ModelFeature_BridaNia_Plugin_RESTService_RestURLPathWithHyphens";
            public const string RedactedIntegrationLogs = "ModelFeature_BridaNia_Plugin_RESTService_RedactedIntegrationLogs";
            public const string RestServiceInteroperability = "ModelFeature_BridaNia_Plugin_RESTService_RestServiceInteroperability";
        }
    }
}
