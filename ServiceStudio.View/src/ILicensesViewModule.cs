/*
 * Provides the licenses view with events to fetch licenses and to close.
 */
namespace ServiceStudio.View;

public interface ILicensesViewModule
{
    ILicensesView View { get; }

    event LicensesViewGetLicensesEventHandler GetLicenses;
    event LicensesViewCloseEventHandler Close;
}
