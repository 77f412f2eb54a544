namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// The kind of model object a custom object descriptor describes. The descriptors and the host
    /// use two spellings for the same kinds (e.g. Entity and CustomEntity), so the short names are
    /// aliases of the Custom* values; Widget is a reactive (NR) widget, LegacyWidget a
    /// traditional one.
    /// </summary>
    public enum CustomObjectType
    {
        ESpace,
        ESpaceService,
        CustomClient,
        CustomService,
        CustomAction,
        CustomActionFlow,
        CustomCallbackFlow,
        CustomActionInput,
        CustomActionOutput,
        CustomStructure,
        CustomStructureAttribute,
        CustomEntity,
        CustomEntityAttribute,
        CustomWidget,
        NRCustomWidget,

        Action = CustomAction,
        ActionFlow = CustomActionFlow,
        CallbackFlow = CustomCallbackFlow,
        ActionInput = CustomActionInput,
        ActionOutput = CustomActionOutput,
        Structure = CustomStructure,
        StructureAttribute = CustomStructureAttribute,
        Entity = CustomEntity,
        EntityAttribute = CustomEntityAttribute,
        LegacyWidget = CustomWidget,
        Widget = NRCustomWidget
    }
}
