/*
 * Holds the fixed English strings that the SOAP presenters show as window titles, button labels,
 * confirmation text and error messages in the consume and refresh flows.
 */
namespace ServiceStudio.Plugin.SOAP.Presenters
{
    public class TextResources
    {
        public const string RefreshSoapWebService = "Refresh SOAP web service";
        /// <summary>
        /// The \n in these error texts puts the error reason on its own line, below the general
        /// failure sentence.
        /// </summary>
        public const string RefreshErrorContract = "Could not refresh the SOAP web service.\nError: matching contract not found.";
        public const string RefreshErrorBinding = "Could not refresh the SOAP web service.\nError: matching binding not found.";
        public const string RefreshConfirmDialogTitle = "Refresh SOAP web service?";
        public const string RefreshConfirm = "This SOAP web service will be refreshed with the latest definition. Existing data structures and the respective properties will be replaced with the new ones. Your changes might be lost.";
        public const string Refresh = "Refresh";
        public const string DontRefresh = "Don't Refresh";
        public const string Continue = "Continue";
        public const string RefreshingWebServiceElements = "Refreshing Web Service Elements";
        public const string ConsumeSoapWebService = "Consume SOAP web service";
        public const string UnableToConsumeSoapWebService = "Unable to consume SOAP web service";
        /// <summary>
        /// Title passed to the open-file dialog when WsdlLocationPresenter lets the user pick a
        /// local WSDL file.
        /// </summary>
        public const string ChooseFile = "Choose a File";
    }
}
