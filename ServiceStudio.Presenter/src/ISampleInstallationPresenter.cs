/*
 * Tracks a sample app install: current progress, staged progress reports, completion, an install
 * prompt taking two callbacks, and an installed check for a string.
 */
using ServiceStudio.Presenter;

internal interface ISampleInstallationPresenter
{
	double Progress { get; }

	void ReportInstallProgress(string qrc, SampleAppInstallationProgressStage qrd, double qre);
	void ReportProgressInfos(System.Collections.Generic.IEnumerable<AppInstallationProgressInfo> qri);
	void OnInstallCompleted();

	void ShowInstallPrompt(System.Action qrk, System.Action qrl);

	bool IsSampleInstalled(string qro);
}
