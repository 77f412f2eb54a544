/*
 * Concrete client that keeps the base edit-data behaviour unchanged, passing the timeout and HTTP
 * client straight to the base constructor.
 */
using System;
using BridaNia.Communication.Identity.Identity;
namespace BridaNia.Communication.RESTServices.EditData
{
	using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

    public class EditDataAPIRestClient : AbstractEditDataAPIRestClient
    {
        public EditDataAPIRestClient(TimeSpan timeout, IHttpClient httpClient) : base(timeout, httpClient) { }
    }
}
