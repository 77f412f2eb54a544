namespace ServiceStudio.View
{
    /// <summary>
    /// The label that the user is still typing on a flow object, not yet applied.
    /// </summary>
    public struct FlowObjectPendingChanges
    {
        public string objectInEditionKey { get; set; }
        public string value { get; set; }
    }
}
