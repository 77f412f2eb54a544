/*
 * Defines five REST plugin model features and registers them with PluginProvider. Each feature is
 * built from its Ids constant, a display name, Preview status, the same four false flags and a
 * fixed Guid. The static constructor registers all five, in declaration order, once per type load.
 * The constructor runs on first use of one of the static ModelFeature fields, not when an Ids
 * constant is read.
 */
using ServiceStudio.PluginAPI;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Plugin.REST
{
    public class ModelFeatures :  IDiscoverable
    {
        #region Ids
        
        /// <summary>
        /// Because these are const fields, referencing them is resolved at compile time and does
        /// not trigger ModelFeatures' static constructor, so reading an id alone registers nothing.
        /// </summary>
        public class Ids
        {
            public const string SwaggerEnums = "ModelFeature_BridaNia_Plugin_REST_SwaggerEnums";
            public const string RedactedIntegrationLogs = "ModelFeature_BridaNia_Plugin_REST_RedactedIntegrationLogs";
            public const string MultipartFormat = "ModelFeature_BridaNia_Plugin_REST_MultipartFormat";
            public const string RestConsumeOAuth2 = "ModelFeature_BridaNia_Plugin_REST_RestConsumeOAuth2";
            public const string RestClientInteroperability = "ModelFeature_BridaNia_Plugin_REST_RestClientInteroperability";
        }
        
        #endregion
        
        #region Static Model Features
        
        /// <summary>
        /// Every feature below repeats this argument pattern and differs only in id, display name
        /// and Guid.
        /// </summary>
        public static readonly ModelFeature SwaggerEnums = new ModelFeature(
          Ids.SwaggerEnums,
          "Swagger Enums as Static Entities",
          false,
          ModelFeatureStatus.Preview,
          false,
          false,
          false,
          new System.Guid("d8a39a21-6e0a-54ee-82dd-c49c1d56eef1")
        );
        
        public static readonly ModelFeature RedactedIntegrationLogs = new ModelFeature(
          Ids.RedactedIntegrationLogs,
          "REST Consume log redaction",
          false,
          ModelFeatureStatus.Preview,
          false,
          false,
          false,
          new System.Guid("022b22f9-0d44-5223-acec-b620a794a597")
        );
        
        public static readonly ModelFeature MultipartFormat = new ModelFeature(
          Ids.MultipartFormat,
          "Multipart request format in REST APIs",
          false,
          ModelFeatureStatus.Preview,
          false,
          false,
          false,
          new System.Guid("17d400a2-cf1a-58e2-a67c-04f248132a20")
        );
        
        public static readonly ModelFeature RestConsumeOAuth2 = new ModelFeature(
          Ids.RestConsumeOAuth2,
          "OAuth2.0 client credentials in REST consume",
          false,
          ModelFeatureStatus.Preview,
          false,
          false,
          false,
          new System.Guid("5ca64775-1ebd-5571-a9de-a40b403f247a")
        );

        public static readonly ModelFeature RestClientInteroperability = new ModelFeature(
          Ids.RestClientInteroperability,
          "Rest Consume Interoperability",
          false,
          ModelFeatureStatus.Preview,
          false,
          false,
          false,
          new System.Guid("1fe1f995-ff4a-54e6-93e7-dd57dae2e074")
        );

        /// <summary>
        /// C# runs the static field initializers before this body, so each feature passed here is
        /// already constructed and non-null.
        /// </summary>
        static ModelFeatures()
        {
          PluginProvider.RegisterModelFeature(SwaggerEnums);
          PluginProvider.RegisterModelFeature(RedactedIntegrationLogs);
          PluginProvider.RegisterModelFeature(MultipartFormat);
          PluginProvider.RegisterModelFeature(RestConsumeOAuth2);
          PluginProvider.RegisterModelFeature(RestClientInteroperability);
        }
        #endregion
    }
}
