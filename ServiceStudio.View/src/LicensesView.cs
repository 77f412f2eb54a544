/*
 * License dialog callbacks: the view pulls the license text as one string and reports closing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void LicensesViewCloseEventHandler();

    public delegate string LicensesViewGetLicensesEventHandler();
}
