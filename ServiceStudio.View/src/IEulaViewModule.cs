/*
 * Declares the contract for a license view: a View accessor, a settable license string and an
 * event raised when the read state of the license changes.
 */
namespace ServiceStudio.View
{
    public interface IEulaViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IEulaView View { get; }

        event EulaViewIsLicenseReadChangedEventHandler IsLicenseReadChanged;

        string License { get; set; }
    }
}
