/*
 * Two display modes, with Default as the zero value an unset field takes.
 */
namespace ServiceStudio.Presenter;

public enum DisplayMode
{
    Default = 0,
    Shell = 1,
}
