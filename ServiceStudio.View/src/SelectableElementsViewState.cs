/*
 * Describes an element a user can select. It has a name, its own key, an element key and a
 * producer key, a kind with a name and icon, and the producer's name. It also carries a
 * description and flags for being an extension, being in use, being openable and being visible.
 */
using ServiceStudio.Telemetry;

namespace ServiceStudio.View
{
    public struct KindProperties
    {
        public string name { get; set; }
        public ViewIcon icon { get; set; }
    }

    public struct ElementProperties
    {
        public string name { get; set; }
        public string key { get; set; }
        public string elementKey { get; set; }
        public string producerKey { get; set; }
        public KindProperties kind { get; set; }
        public string producerName { get; set; }
        public bool isExtension { get; set; }
        public string description { get; set; }
        public bool inUse { get; set; }
        public bool canOpen { get; set; }
        public bool isVisible { get; set; }
    }
}
