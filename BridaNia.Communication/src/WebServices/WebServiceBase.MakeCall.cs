using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using CommunicationException = BridaNia.Communication.Identity.Exceptions.CommunicationException;

namespace BridaNia.Communication.WebServices
{
    public abstract partial class WebServiceBase<TClient, TChannel>
    {
        /// <summary>
        /// Makes one web service call on a fresh client: the method's timeouts are set, the call is
        /// awaited (a cancelled token abandons it and throws OperationCanceledException), the reply
        /// goes through processResult, and the client is closed (aborted when the call failed).
        /// SOAP faults and transport failures reach the caller as CommunicationException naming the
        /// method.
        /// </summary>
        /// <param name="name">The name of the method, for creating more descriptive exceptions.</param>
        /// <param name="createAsyncTask">The function that does the actual call to the web service.</param>
        /// <param name="processResult">The function that turns the reply into the result.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        protected TResult MakeCall<TResult, TResponse>(string name, Func<TClient, Task<TResponse>> createAsyncTask, Func<TResponse, TResult> processResult, CancellationToken cancellationToken = default)
        {
            TClient client = CreateClient();
            client.SetTimeoutInSeconds(GetReceiveAndSendTimeoutForMethod(name), GetOpenAndCloseTimeoutForMethod(name));
            try
            {
                Task<TResponse> call = createAsyncTask(client);
                call.Wait(cancellationToken);
                TResult result = processResult(call.Result);
                client.Close();
                return result;
            }
            catch (OperationCanceledException)
            {
                AbortClient(client);
                throw;
            }
            catch (AggregateException e) when (e.InnerException != null)
            {
                AbortClient(client);
                throw Wrap(name, e.InnerException);
            }
            catch (Exception e) when (e is System.ServiceModel.CommunicationException || e is TimeoutException)
            {
                AbortClient(client);
                throw Wrap(name, e);
            }
        }

        private static Exception Wrap(string name, Exception e)
        {
            if (e is CommunicationException)
            {
                return e;
            }
            return new CommunicationException("Error invoking Service Center service method " + name + ": " + e.Message, e);
        }
    }
}
