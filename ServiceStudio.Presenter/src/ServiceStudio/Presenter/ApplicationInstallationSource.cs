/*
 * Where an application installation came from; zero is FromForge, so an unset value reads as
 * FromForge, not Undefined.
 */
namespace ServiceStudio.Presenter;

public enum ApplicationInstallationSource
{
    FromForge = 0,
    FromSampleApps = 1,
    FromCommandLine = 2,
    FromOpenFile = 3,
    Undefined = 4,
}
