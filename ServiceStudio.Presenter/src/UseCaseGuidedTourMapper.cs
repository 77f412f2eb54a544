using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter.StartFromAppUseCase;

internal static class UseCaseGuidedTourMapper
{
    private const string UseCaseKey = "usecase";
    private const string AppTypeKey = "apptype";

    public static GuidedTourParameters ToGuidedTourParameters(this UseCaseAppType useCase)
    {
        var guidedTourParameters = new GuidedTourParameters();
        guidedTourParameters.Parameters[UseCaseKey] = useCase.UseCase;
        // The app type is normalized when written, but ToUseCaseAppType reads it back as stored,
        // so a round trip yields the normalized value.
        guidedTourParameters.Parameters[AppTypeKey] = StartFromAppUseCaseProvider.NormalizeAppType(useCase.AppType);

        return guidedTourParameters;
    }

    public static UseCaseAppType ToUseCaseAppType(this GuidedTourParameters guidedTourParameters)
    {
        var parameters = guidedTourParameters.Parameters;
        // ToString is applied to each stored value, so values come back in their string form.
        var useCaseValue = parameters[UseCaseKey].ToString();
        var appTypeValue = parameters[AppTypeKey].ToString();
        return new UseCaseAppType(useCaseValue, appTypeValue);
    }
}
