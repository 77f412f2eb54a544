/*
 * Fetches binary content from several URIs at once and keeps the first usable body. Each URI gets
 * its own task running InnerTryGetBinaryParallel. A task yields bytes only for a success status
 * that the caller's filter accepts, with a non-empty body. Otherwise it yields null, and every
 * exception is swallowed.
 */
using BridaNia.Communication.Rest;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Plugin.REST.Utils
{
    internal static class HttpUtils
    {
        private static byte[] ReadAllBytes(this Stream inputStream)
        {
            int readBytes;
            byte[] buffer = new byte[4096];
            var ms = new MemoryStream();


            while ((readBytes = inputStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, readBytes);
            }

            return ms.ToArray();
        }

        public static byte[] TryGetBinaryParallel(IRestService restService, IEnumerable<Uri> uris, TimeSpan timeout, Func<HttpResponseMessage, bool> filter)
		{
            try
            {
                using (var cancelHandle = new ManualResetEvent(false))
                {
                    // One task per URI shares the same timeout and filter, so the requests run
                    // side by side.
                    var operations = uris.Select(uri => Task.Run(() => InnerTryGetBinaryParallel(restService, uri, timeout, filter, cancelHandle))).ToArray();
                    // Waits up to the timeout; picking then goes by URI order, not finish order,
                    // so earlier URIs take priority.
                    var waitResult = Task.WaitAll(operations, timeout);

                    // Return the first result that returned some data.
                    return operations.Where(task => task.Result != null && task.Result.Length > 0).FirstOrDefault()?.Result;
                }    
            }
            catch
            {
                // Ignore any failure while requesting the URIs.
                return null;
            }
		}

		/// <summary>
		/// Marks the method as non-user code, so the debugger treats exceptions swallowed here as
		/// outside user code.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		private static byte[] InnerTryGetBinaryParallel(IRestService restService, Uri uri, TimeSpan timeout, Func<HttpResponseMessage, bool> filter, ManualResetEvent cancelHandle)
        {
			try {
				// Disables retries so a failing URI costs one request at most.
				var httpRequestParameters = new HttpRequestParameters(uri, retryOnCommunicationError: false, timeout: timeout);
				var res = restService.Get(httpRequestParameters);

				// The filter runs before the body is read, so rejected responses are never
				// downloaded.
				if (res.IsSuccessStatusCode && filter(res))
				{
					var data = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();

					// An empty body counts as a miss and falls through to null.
					if (data != null && data.Length > 0)
					{
						cancelHandle.Set();
						return data;
					}
				}
			}
			catch {
                // Ignore
            }

			// A null result tells the caller this URI produced nothing usable.
			return null;
        }
    }
}
