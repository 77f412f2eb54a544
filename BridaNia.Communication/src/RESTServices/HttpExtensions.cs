using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;

namespace BridaNia.Communication.RESTServices
    {
        public static class HttpExtensions
        {
            public static HttpResponseMessage Sync(this Task<HttpResponseMessage> task)
            {
                // Awaiting inside Task.Run resumes on the thread pool, so blocking here avoids a
                // deadlock on the caller's synchronization context; GetResult rethrows the
                // original exception unwrapped.
                return global::ServiceStudio.ProcessWatcher.WatchDog.SkipHangDetection(Task.CurrentId,
                    () => Task.Run(async () => await task).GetAwaiter().GetResult(),
                    false
                );
            }

            public static string ReadAsStringSync(this HttpContent message)
            {
                // Unlike Sync, .Result wraps any failure in an AggregateException.
                return global::ServiceStudio.ProcessWatcher.WatchDog.SkipHangDetection(Task.CurrentId, () => message.ReadAsStringAsync().Result, false);
            }
        }
    }
