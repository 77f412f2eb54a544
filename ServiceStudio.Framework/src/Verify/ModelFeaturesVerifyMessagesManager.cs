/*
 * Builds a fixed lookup from verification message ids to the model feature name each message
 * belongs to, so a caller holding a message id can find the feature it concerns. The static
 * constructor fills FeatureMapper once, before first use of the type, by calling Map for each
 * pair. Map parses each id string into a VerifyMessageId and adds it as a key. Several ids share
 * one feature name, but each id appears only once.
 */
namespace ServiceStudio.Verify
{
    sealed public class ModelFeaturesVerifyMessagesManager
    {
         /// <summary>
         /// Keys are parsed message ids and values are feature-name strings, with one value serving
         /// many keys. The field is readonly, but the dictionary it holds is not, so callers can
         /// still add or remove entries.
         /// </summary>
         static public readonly System.Collections.Generic.IDictionary<ServiceStudio.Verify.VerifyMessageId, string> FeatureMapper;

         static ModelFeaturesVerifyMessagesManager()
         {
             // This must be assigned before any Map call, because Map adds straight into this
             // field.
             FeatureMapper = new System.Collections.Generic.Dictionary<ServiceStudio.Verify.VerifyMessageId, string>();

             Map("UnallowedTypeForClientVariable", "ModelFeature_ClientVariables");

             Map("OtherScreenDataSourceListUseNotAllowed", "ModelFeature_ScreenDataDependencies");
             Map("InvalidDataSet_InconsistentDependency", "ModelFeature_ScreenDataDependencies");
             Map("InvalidDataSet_MultipleDependecy", "ModelFeature_ScreenDataDependencies");
             Map("InvalidDataSet_LoopDependecy", "ModelFeature_ScreenDataDependencies");
             Map("OnDemandDataSetMustBeRefreshed", "ModelFeature_ScreenDataDependencies");

             Map("TestModelFeatureVerifyMessage", "ModelFeature_TestFeature");

             Map("InvalidReferenceInReactiveType", "ModelFeature_CrossDeviceKind");
             Map("InvalidReferenceInWebType", "ModelFeature_CrossDeviceKind");
             Map("InvalidReferenceInMobileType", "ModelFeature_PublicNRScreens");

             Map("LibraryCanOnlyReferencesLibrariesAndExtensions", "ModelFeature_LibraryModules");
             Map("LibraryCannotReferenceEntities", "ModelFeature_LibraryModules");

             Map("CannotUseCheckRoleBuiltInFunction", "ModelFeature_MarkInIsolatedDB");
             Map("IsolatedModuleCannotBeUserProvider", "ModelFeature_MarkInIsolatedDB");
             Map("IsolatedModuleUserProviderMustBeUsers", "ModelFeature_MarkInIsolatedDB");
             Map("IsolatedModuleCannotUseMultitenant", "ModelFeature_MarkInIsolatedDB");

             Map("RepeatedMetadata", "ModelFeature_ElementsMetadata");

             Map("SEOInvalidPageNameChars", "ModelFeature_SEOReactive");
             Map("SEODuplicatedPageName", "ModelFeature_SEOReactive");
             Map("SEOInvalidParamsOrder", "ModelFeature_SEOReactive");
             Map("SEOInvalidPageNamePattern", "ModelFeature_SEOReactive");
             Map("SEOInvalidPageNameDoubleSlash", "ModelFeature_SEOReactive");
             Map("SEODefaultScreenPageRule", "ModelFeature_SEOReactive");
             Map("SEOReservedNamePageRule", "ModelFeature_SEOReactive");

             Map("FlowThemeTooBigForEmails", "ModelFeature_ReactiveEmail");
             Map("EmailScreen_UnsupportedLocalVariableType", "ModelFeature_ReactiveEmail");

             // These ids carry the ModelFeature_ prefix themselves, yet they are message ids
             // parsed as keys like the rest.
             Map("ModelFeature_MultiTenant_Removed_ESpace", "ModelFeature_MultiTenant");
             Map("ModelFeature_MultiTenant_Removed_Entity", "ModelFeature_MultiTenant");
             Map("ModelFeature_MultiTenant_Removed_SiteProperty", "ModelFeature_MultiTenant");
             Map("ModelFeature_MultiTenant_Removed_Timer", "ModelFeature_MultiTenant");
             Map("ModelFeature_MultiTenant_Removed", "ModelFeature_MultiTenant");

             Map("ModelFeature_TraditionalWeb_Removed", "ModelFeature_TraditionalWeb");

             Map("ModelFeature_DeleteRuleOnSystemReferences_Removed", "ModelFeature_DeleteRuleOnSystemReferences");
         }

         static private void Map(string messageId, string featureName)
         {
             // Dictionary.Add throws on a key already present. Mapping the same id twice would
             // therefore make the static constructor throw, and the type would fail to initialize.
             FeatureMapper.Add(ServiceStudio.Verify.VerifyMessageId.Parse(messageId), featureName);
         }
    }
}
