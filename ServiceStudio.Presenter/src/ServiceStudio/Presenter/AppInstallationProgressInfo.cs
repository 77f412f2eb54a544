/*
 * Mutable holder pairing an app key with a progress value that starts at 0.0; the setters check no
 * range.
 */
namespace ServiceStudio.Presenter
{
    public class AppInstallationProgressInfo(string appKey)
    {
        string appKey = appKey;
        public string AppKey
        {
            get => appKey;
            set => appKey = value;
        }

        double progress = 0.0;

        public double Progress
        {
            get => progress;
            set => progress = value;
        }
    }
}
