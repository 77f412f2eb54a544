/*
 * Immutable pair of a use-case string and an app-type string, both set once in the constructor and
 * exposed read-only.
 */
namespace ServiceStudio.Presenter.StartFromAppUseCase
{
    public class UseCaseAppType
    {
        private readonly string _useCase;
        private readonly string _appType;

        public UseCaseAppType(string useCase, string appType)
        {
            _useCase = useCase;
            _appType = appType;
        }

        public string UseCase => _useCase;
        public string AppType => _appType;
    }
}
