/*
 * Holds screen details as public fields with no logic; every value, even the screen count, is
 * text.
 */
namespace ServiceStudio.Telemetry
{
    public class Display
    {
        public string PrimaryScreenResolution;
        public string SecondScreenResolution;
        public string ThirdScreenResolution;
        public string DPIX;
        public string DPIY;
        public string NumberOfScreens;
    }
}
