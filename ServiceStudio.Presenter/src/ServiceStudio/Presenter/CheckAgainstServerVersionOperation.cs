/*
 * Names the operation during which the server version is checked: open, login, publish or upload.
 */
namespace ServiceStudio.Presenter;

public enum CheckAgainstServerVersionOperation
{
    Open = 0,
    Login = 1,
    Publish = 2,
    Upload = 3,
}
