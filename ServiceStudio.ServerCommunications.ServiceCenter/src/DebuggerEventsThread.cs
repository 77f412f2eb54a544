/*
 * Runs a background thread that long-polls the debugger events endpoint of the entry module and
 * hands each parsed event to the server debugger adapter. The constructor builds a URL template
 * and a query template, then starts the thread. InnerRun repeatedly opens a streamed GET request,
 * joins lines until the `<end/>` separator, turns each payload into an event through
 * ServerDebuggerEventFactory and fires it on the adapter. When a connection ends or fails, the
 * loop reconnects, sending the highest sequence id seen so far. Abort cancels a token source that
 * the worker creates and checks at the top of each connection and before each line.
 */
using BridaNia.Communication.Identity;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using System;
using System.IO;
using System.Net.Http.Headers;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.CrashAPI;
using System.Text;
using System.Diagnostics;
using System.Net.Http;
using HttpClient = System.Net.Http.HttpClient;
using ServerDebuggerEventFactory = ServiceStudio.ServerCommunications.DebuggerEvents.ServerDebuggerEventFactory;
using ServiceStudio.UserSettings;
using System.ServiceModel;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    class DebuggerEventsThread
    {
        /// <summary>
        /// Used to trace payloads that the factory could not turn into an event.
        /// </summary>
        static readonly TraceSwitch debuggerEventsTraceSwitch = new OSTraceSwitch("DebuggerEventsThread", string.Empty);
        /// <summary>
        /// Holds the same object as debuggerAdapter; this typed reference is used to read the entry
        /// module data and to fire events, while the interface reference supplies
        /// DebugSessionToken.
        /// </summary>
        private readonly ServerDebuggerAdapter 
            serverDebuggerAdapter;
        private readonly IDebuggerAdapter debuggerAdapter;
        /// <summary>
        /// Captured once at construction and put into the `{0}` slot of urlBaseFormat for every
        /// request.
        /// </summary>
        private readonly Uri BaseHostUri;
        /// <summary>
        /// Host placeholder, entry module name, an optional personal area segment, then the handler
        /// path; for example entry "Shop" with InPTA and area "dev" gives
        /// "{0}Shop/dev/_debuggerEvents.ashx".
        /// </summary>
        private string urlBaseFormat;
        /// <summary>
        /// Query template in which `{0}` is the last received sequence id and `{1}` is the
        /// server-mandated reconnect flag; the session token and module key are escaped once when
        /// it is built.
        /// </summary>
        private string urlParametersFormat;

        /// <summary>
        /// Highest event sequence id seen across all connections; each reconnect sends it so the
        /// server can resume after it.
        /// </summary>
        private long lastEventReceived;

        /// <summary>
        /// Pause in milliseconds before reconnecting, skipped when the server itself asked for the
        /// reconnect.
        /// </summary>
        const Int32 ReconnectDelay = 1000;
        /// <summary>
        /// A line exactly equal to this ends one event; the lines before it are joined without
        /// newlines.
        /// </summary>
        const string EventSeparator = "<end/>";

        /// <summary>
        /// A background thread, so it does not keep the process alive on shutdown.
        /// </summary>
        readonly Thread thread;
        /// <summary>
        /// Created by the worker inside InnerRun, so Abort uses a null-conditional Cancel in case
        /// the worker has not reached that point yet.
        /// </summary>
        private CancellationTokenSource runnerCancellationToken;

        /// <summary>
        /// Read and set under the lock in Abort so that cancellation is requested only once.
        /// </summary>
        private bool threadWasAborted;


        public DebuggerEventsThread(string aggregatorId, ServerDebuggerAdapter serverDebuggerAdapter, IServiceCenterCommunications serviceCenterCommunications)
        {
            this.serverDebuggerAdapter = serverDebuggerAdapter;
            this.debuggerAdapter = serverDebuggerAdapter;
            this.BaseHostUri = serviceCenterCommunications.BaseHostUri;
            urlBaseFormat = "{0}" + $"{serverDebuggerAdapter.EntryESpaceName}" +
                            (serverDebuggerAdapter.InPTA ? $"/{serviceCenterCommunications.PersonalAreaName}" : string.Empty)
                            + "/_debuggerEvents.ashx";
            // NOTE: Before modifying this URL, first update CommunicationLogging.cs and reconfigure the "AjaxRequestFilter" class.
            //       Otherwise, this type of require will not appear on the communications log file!
            urlParametersFormat = "?debugSessionToken=" + Uri.EscapeDataString(debuggerAdapter.DebugSessionToken) + 
                                "&lastEventReceived={0}" + 
                                "&eSpaceUID=" + Uri.EscapeDataString((serverDebuggerAdapter.ESpaceKey).ToString()) +
                                (Settings.Instance.UseShortRequestConnectionInDebugger ? "&useSRM=true" : "") +
                                "&isReconnect={1}";

            // Start is the last step because Run reads the URL templates and adapter fields
            // assigned above.
            this.thread = new Thread(() => Run()) {IsBackground = true};
            this.thread.Name = "[" + aggregatorId + "] Debugger Events (InPTA=" + serverDebuggerAdapter.InPTA + ", ESpaceKey=" + serverDebuggerAdapter.ESpaceKey + ", EntryESpaceName=" + serverDebuggerAdapter.EntryESpaceName + ")";
            this.thread.Start();
        }

        /// <summary>
        /// Builds the full request URL for one connection attempt; an https base address is
        /// registered with the certificate trust whitelist first, so the validation callback in
        /// InnerRun can accept it.
        /// </summary>
        private string GetDebuggerEventsUrl(long lastEventReceived, bool isServerMandatedReconnect) {
            // check if we have an absolute url for the consumer, so that we can allow it for https
            var newUrlBaseFormat = StringUtils.F(urlBaseFormat, BaseHostUri);
            // Set the webrequest to accept SSL server certificate if url is https://
            if (StringUtils.ContainsIgnoreCase(newUrlBaseFormat, Uri.UriSchemeHttps + Uri.SchemeDelimiter))
            {
                // we need to add the address to the policy in case the ServiceCenter is in https and the consumer uses absolute urls where when we unset the internal environment variable towards the ServiceCenter
                TrustWhitelistCertificatePolicy.AddAddress(newUrlBaseFormat);
            }

            // Fills the query template with the resume sequence id and whether this connection
            // follows a server-mandated reconnect.
            return newUrlBaseFormat + StringUtils.F(urlParametersFormat, lastEventReceived, isServerMandatedReconnect);
        }

        [DebuggerNonUserCode]
        private void Run()
        {
            // NOTE: this is the first thing we do when the "do work" method is called
            Runtime.SetupCurrentThreadCulture();

            InnerRun();
        }

        private void InnerRun()
        {
            // quitThread and receivedSeqId are written by the factory for each event;
            // isServerMandatedReconnect survives across connections and both skips the delay and
            // is sent in the next URL.
            bool quitThread = false;
            long receivedSeqId = 0;
            // Stays false only during the first connection, so DebugSessionReadyEvent gets its
            // dedicated notification just once.
            bool reconnectedAlready = false;
            bool isServerMandatedReconnect = false;

            var handler = new HttpClientHandler();
            // A certificate with no policy errors is accepted; any other certificate is accepted
            // only if the trust whitelist validates it for the request URI.
            handler.ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                // No errors = accept, otherwise check the trust whitelist
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None ||
                    TrustWhitelistCertificatePolicy.ValidateServerCertificate<HttpRequestMessage>(sender.RequestUri, sender, sslPolicyErrors);
            };

            // A single client and handler are reused for every reconnect of this thread.
            using (var httpClient = new HttpClient(handler))
            {
                runnerCancellationToken = new CancellationTokenSource();

                while (true)
                {
                    // Checked before each new connection so that an Abort stops the reconnect
                    // cycle.
                    if (runnerCancellationToken.IsCancellationRequested)
                    {
                        runnerCancellationToken?.Dispose();
                        return;
                    }

                    HttpRequestMessage? request = null;
                    HttpResponseMessage? response = null;
                    StreamReader? streamReader = null;
                    try
                    {
                        var url = GetDebuggerEventsUrl(lastEventReceived, isServerMandatedReconnect);
                        request = new HttpRequestMessage(HttpMethod.Get, url);
                        // ResponseHeadersRead returns as soon as the headers arrive, so the body
                        // can be read as a stream while the server keeps the connection open; the
                        // call blocks the worker thread.
                        response = httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, runnerCancellationToken.Token).GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode)
                        {
                            // A non-success status is sent to the general catch, where it is
                            // logged and the loop reconnects.
                            throw new HttpRequestException($"Request failed with status code {response.StatusCode}");
                        }

                        using Stream dataStream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
                        streamReader = new StreamReader(dataStream);

                        string line;
                        var sb = new StringBuilder();
                        // ReadLine returning null means the server closed the stream; the outer
                        // loop then reconnects.
                        while (!runnerCancellationToken.IsCancellationRequested && (line = streamReader.ReadLine()) != null)
                        {
                            if (runnerCancellationToken.IsCancellationRequested)
                            {
                                runnerCancellationToken?.Dispose();
                                return;
                            }
                            if (line != EventSeparator)
                            {
                                sb.Append(line);
                                continue;
                            }

                            // A separator with nothing buffered, such as two separators in a row,
                            // produces no event.
                            if (sb.Length == 0)
                            {
                                continue;
                            }

                            // Besides the event, the factory reports through out parameters
                            // whether to end this connection, whether the server mandates a
                            // reconnect, and the event's sequence id.
                            var debuggerEvent = ServerDebuggerEventFactory.Create(serverDebuggerAdapter.EntryESpaceName, serverDebuggerAdapter.ESpaceKey, sb.ToString(), serverDebuggerAdapter.InPTA, debuggerAdapter.DebugSessionToken, out quitThread, out isServerMandatedReconnect, out receivedSeqId);
                            
                            // The resume point only moves forward; with lastEventReceived 10 and
                            // receivedSeqId 7 it stays 10.
                            if (receivedSeqId > lastEventReceived)
                            {
                                lastEventReceived = receivedSeqId;
                            }

                            // break only leaves this connection's read loop, after the sequence id
                            // has been recorded; the outer loop then goes on to the reconnect
                            // step.
                            if (quitThread)
                            {
                                break;
                            }

                            // An unrecognised payload is traced and dropped, and the buffer is
                            // reset so the next event starts empty.
                            if (debuggerEvent == null)
                            {
                                debuggerEventsTraceSwitch.WriteLine("Could not infer eventType from " + sb.ToString());
                                sb = new StringBuilder();
                                continue;
                            }

                            // After a reconnect, a ready event is passed only through the general
                            // event notification below.
                            if (!reconnectedAlready)
                            {
                                if (debuggerEvent is DebugSessionReadyEvent debugSessionReadyEvent)
                                {
                                    serverDebuggerAdapter.FireDebugSessionReadyEventReceived(debugSessionReadyEvent);
                                }
                            }

                            serverDebuggerAdapter.FireDebuggerEventReceived(debuggerEvent);
                            sb = new StringBuilder();

                            // A stop event ends the thread without any reconnect; the finally
                            // block still releases the request, response and reader.
                            if (debuggerEvent is StopDebugSessionEvent)
                            {
                                return;
                            }
                        }
                    }
                    catch (TaskCanceledException) when (runnerCancellationToken.IsCancellationRequested)
                    {
                        // Cancellation was requested; exit thread gracefully.
                    }
                    catch(Exception e)
                    {
                        // Any other failure, including a non-success status, is logged, and
                        // execution continues to the reconnect step.
                        Providers.Instance.GetGeneralLogger().LogException(e);
                    }
                    finally
                    {
                        request?.Dispose();
                        response?.Dispose();
                        streamReader?.Close();
                    }

                    // A server-mandated reconnect is immediate; in every other case the thread
                    // waits 1000 ms first.
                    if (!isServerMandatedReconnect)
                    {
                        Task.Delay(ReconnectDelay).Wait();
                    }
                    reconnectedAlready = true;
                }
            }
        }


        /// <summary>
        /// Safe to call more than once; only the first call cancels, and the worker sees it at its
        /// next check of the token.
        /// </summary>
        internal void Abort()
        {
            lock (this)
            {
                if (!this.threadWasAborted)
                {
                    this.threadWasAborted = true;
                    this.runnerCancellationToken?.Cancel();
                }
            }
        }
    }
}
