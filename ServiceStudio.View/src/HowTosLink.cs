namespace ServiceStudio.View
{
    /// <summary>
    /// A link of a how-tos group.
    /// </summary>
    public struct HowTosLink
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
