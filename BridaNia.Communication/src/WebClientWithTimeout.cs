/*
 * Extends WebClient so each request it builds carries a millisecond timeout, ten seconds by
 * default, and races async data downloads against a delay of the same length; if the delay
 * finishes first, the download is cancelled and a TimeoutException is thrown.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace BridaNia.Communication
{
    public class WebClientWithTimeout: WebClient
    {
        private int _timeout = 10000; // 10 seconds

        public int Timeout
        {
            set { _timeout = value; }
            get { return _timeout; }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = Timeout;
            return w;
        }

        public Task<byte[]> DownloadDataTaskAsync(System.Uri address)
        {
            return Run(base.DownloadDataTaskAsync(address));
        }

        async private Task<T> Run<T>(Task<T> w)
        {
            Task completedTask = await Task.WhenAny(w, Task.Delay(this.Timeout));
            if( completedTask == w )
                return await w;
            CancelAsync();
            throw new TimeoutException();
        }
    }
}
