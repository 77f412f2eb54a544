// Enumerations of the model API: the values of the model enum of the same name, which the
// implementations convert by name.

namespace BridaNia.Model.Applications {
    public enum ElementKind {
        Unknown,
        ReferenceEntity,
        ReferenceClientEntity,
        ReferenceStaticEntity,
        ReferenceHiddenEntity,
        ReferenceStructure,
        ReferenceAction,
        ReferenceServiceAPIMethod,
        ReferenceClientAction,
        ReferenceWebBlock,
        ReferenceWebFlow,
        ReferenceActionFolder,
        ReferenceClientActionFolder,
        ReferenceRole,
        ReferenceImage,
        ReferenceTheme,
        ReferenceScript,
        ReferenceResource,
        ReferenceExtensionContent,
        ReferenceProcess,
        ReferenceWebScreen,
        ReferenceHumanActivity,
        ReferenceWaitActivity,
        ReferenceConditionalStart,
        ReferenceFlowExceptionHandlingFlow,
    }
}
