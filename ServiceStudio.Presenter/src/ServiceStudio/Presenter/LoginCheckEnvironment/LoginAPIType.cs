/*
 * Login API environments; DEV is first, so the default value 0 is DEV, not None.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    public enum LoginAPIType
    {
        DEV,
        QA,
        PRD,
        None
    }
}
