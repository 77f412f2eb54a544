/*
 * Holds feature entries, a current slide and a startup-hide flag; each feature has image,
 * description, redirect link and label strings.
 */
namespace ServiceStudio.View
{
    public struct WhatsNewState
    {
        public FeatureProperties[] features { get; set; }
        public double currentSlide { get; set; }
        public bool hideWhatsNewOnStartup { get; set; }
    }

    public struct FeatureProperties
    {
        public string img { get; set; }
        public string desc { get; set; }
        public string redirectLink { get; set; }
        public string redirectLabel { get; set; }
    }
}
