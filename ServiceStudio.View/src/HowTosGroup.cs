namespace ServiceStudio.View
{
    /// <summary>
    /// A group of how-tos links.
    /// </summary>
    public struct HowTosGroup
    {
        public string title { get; set; }
        public HowTosGroupIcon icon { get; set; }
        public HowTosLink[] links { get; set; }
    }
}
