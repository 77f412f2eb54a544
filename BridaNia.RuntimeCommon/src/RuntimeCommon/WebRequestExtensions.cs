using System;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace BridaNia.RuntimeCommon {

    public static class WebRequestExtensions {

        /// <summary>
        /// GetResponse done asynchronously and waited for, so that interrupting the waiting thread
        /// ends the wait. A failure is rethrown as the original exception (e.g. the WebException
        /// with its Status).
        /// </summary>
        public static WebResponse GetInterruptableResponse(this WebRequest request) {
            var task = request.GetResponseAsync();
            try {
                task.Wait(Timeout.Infinite);
            } catch (AggregateException e) when (e.InnerException != null) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return task.Result;
        }
    }
}
