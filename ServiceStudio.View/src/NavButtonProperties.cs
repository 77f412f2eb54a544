/*
 * Holds a navigation button's telemetry label and icon source strings.
 */
namespace ServiceStudio.View
{
    public struct NavButtonProperties
    {
        public string telemetryLabel { get; set; }
        public string iconSource { get; set; }
    }
}
