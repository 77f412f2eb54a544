namespace ServiceStudio.View
{
    /// <summary>
    /// A group of interactions that the data set editor allows.
    /// </summary>
    public struct DSAllowedInteractionGroup
    {
        public string key { get; set; }
        public string displayName { get; set; }
        public DSAllowedInteraction[] allowedInteractions { get; set; }
        public DSAllowedInteractionGroupType dsAllowedInteractionGroupType { get; set; }
    }
}
