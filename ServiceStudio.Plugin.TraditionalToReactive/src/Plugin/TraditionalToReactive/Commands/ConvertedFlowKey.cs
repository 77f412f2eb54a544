namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>Identifies a converted flow by owning eSpace and flow name.</summary>
    internal readonly record struct ConvertedFlowKey(string OwnerName, string FlowName);
}
