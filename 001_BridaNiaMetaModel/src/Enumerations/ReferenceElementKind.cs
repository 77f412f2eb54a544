namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// Implicit numbering; Unknown is 0 and is the default.
    /// </summary>
    public enum ReferenceElementKind
    {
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
        ReferenceFlowExceptionHandlingFlow
    }
}
