namespace BridaNia.Internal.Help
{
    /// <summary>
    /// Help topic ids by name. The numbers are the ones the sibling kinds give for the same pages
    /// (Flows.WebFlow.Kind's PropertyHelpId and ReferenceWebFlow.Kind's HelpId).
    /// </summary>
    public enum HelpId
    {
        ESpace_Flow_Properties = 4034,
    }

    /// <summary>
    /// Help topic ids of the element kinds of a module, by name (see <see cref="HelpId"/>).
    /// </summary>
    public enum AbstractObjectKind_EspaceElementNames
    {
        ReferenceFlow = 17149,
    }
}
