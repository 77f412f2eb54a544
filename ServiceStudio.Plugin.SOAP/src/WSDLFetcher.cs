/*
 * Fetches and validates a WSDL from a local file or a remote URL. The same path serves both a
 * first-time consume and a refresh of an existing client, which differ only in the isRefreshing
 * flag and the client passed along. ProcessWsdl wraps the work in a traced operation, turns fetch
 * errors into exceptions, records platform feature compatibility on the result, and sends
 * telemetry or failure metrics in its finally block. Remote fetches need a server connection and
 * retry once with a wsdl query when the first attempt reports a fetch error.
 */
using System.Diagnostics;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.SOAP.SOAPTelemetry;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Logic.Integrations;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Rest;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.IntegrationPlugins.Utils;

#nullable enable
namespace ServiceStudio.Plugin.SOAP
{
    public class WSDLFetcher
    {
        /// <summary>
        /// Static, so every fetcher writes to the same SoapConsume trace category.
        /// </summary>
        static readonly TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch("SoapConsume", "WSDLFetcher.cs");

        public WSDLFetcher(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        private IWorkspace Workspace { get; }

        public ImportedWSDL ConsumeWsdl(string wsdlLocation)
        {
            return ProcessWsdl(wsdlLocation);
        }

        public ImportedWSDL RefreshWsdl(string wsdlLocation, IClient client)
        {
            return ProcessWsdl(wsdlLocation, client, true);
        }

        private ImportedWSDL ProcessWsdl(string wsdlLocation, IClient? client = null, bool isRefreshing = false)
        {
            var frame = TraceHelper.GetFrame();
            var breakLine = new string('_', 80);
            soapConsumerTraceSwitch.WriteLine(breakLine);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);

            var hasCaughtException = false;
            ImportedWSDL? importedWsdl = null;
            try
            {
                // In the catch blocks, importedWsdl is non-null only when FetchWsdl succeeded and
                // UpdateFeatureCompatibility then threw. That is the only case in which
                // attachments can be gathered.
                importedWsdl = FetchWsdl(wsdlLocation);
                UpdateFeatureCompatibility(importedWsdl);
                
                return importedWsdl;
            }
            catch (Exception ex) when (ex is InvalidWsdlLocationException
                                                          or PlatformServerCommunicationException
                                                          or InvalidWsdlException)
            {
                // Invalid-location, server-connection and invalid-WSDL failures are logged and
                // rethrown as InvalidOperationException, with a message built by SOAPHelper and no
                // attachments.
                hasCaughtException = true;
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex));
                throw new InvalidOperationException(SOAPHelper.GetExceptionMessage(ex));
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped. It is wrapped plainly when no attachments were
                // gathered, and otherwise as ExceptionWithAttachments carrying the client files,
                // with each attachment entry logged first.
                hasCaughtException = true;
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex) + " got exception: Invalid Introspection.)");

                IDictionary<string, byte[]> attachments = new Dictionary<string, byte[]>();
                // we want to include the client and generated source code here
                if (importedWsdl != null)
                    attachments = GetExceptionAttachments(importedWsdl, client, isRefreshing);

                if (attachments.IsEmpty())
                {
                    soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex) + " got exception: Unable to consume SOAP Web Service.");
                    soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(ex) + " finished without success.");
                    throw new Exception("Unable to consume SOAP web service", ex);
                }

                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex) + " got exception: Unable to consume SOAP Web Service. Exception : " + ex.Message + " Attachments:");

                foreach (var entry in attachments)
                {
                    soapConsumerTraceSwitch.WriteLineError($"attach: '{entry}'.");
                }

                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(ex) + " finished without success.");
                throw new ExceptionWithAttachments("Unable to consume SOAP web service", ex, attachments.ToArray());
            }
            finally
            {
                // This block also runs after either catch has thrown, so invalid-WSDL metrics are
                // sent for every failure. Telemetry and the IsRefresh flag apply only to a
                // successful result. Because ImportedWSDL is a reference type, setting the flag
                // here still reaches the object being returned.
                if (hasCaughtException)
                {
                    ImportWsdlMetrics.SendMetricsOnInvalidWSDL(wsdlLocation, isRefreshing);
                }
                else if (importedWsdl != null)
                {
                    importedWsdl.SendTelemetryEvent();
                    importedWsdl.IsRefresh = isRefreshing;
                }
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
                soapConsumerTraceSwitch.WriteLine(breakLine);
            }
        }

        private void UpdateFeatureCompatibility(ImportedWSDL importedWsdl)
        {
            // Both versions are null when the workspace has no server connection, and they are
            // passed on as null.
            Version? currentPlatformVersion = Workspace.ServerConnection?.Version;
            Version? factoryServiceVersion = Workspace.ServerConnection?.FactoryLowestPlatformVersion;
            importedWsdl.UpdateFeaturesCompatibilityMapping(currentPlatformVersion, factoryServiceVersion);
        }

        private ImportedWSDL FetchWsdl(string wsdlLocation)
        {
            try
            {
                ImportedWSDL? importedWSDL = null;
                var uriBuilder = new UriBuilder(wsdlLocation.Contains("http") || wsdlLocation.Contains("file:/")
                    ? wsdlLocation : "file://" + wsdlLocation);

                // The result leaves the wait-dialog callback only through the captured
                // importedWSDL variable, so it is checked for null afterwards.
                Workspace.ShowWaitDialog("Fetching Web Service WSDL", () =>
                {
                    if (uriBuilder.Scheme == Uri.UriSchemeFile)
                    {
                        // Local files use the ImportedWSDL constructor that takes the workspace
                        // REST service and the short-operations timeout in milliseconds. The
                        // timeout is null when there is no server connection.
                        importedWSDL = new ImportedWSDL(
                            Workspace.RestService, uriBuilder.Uri, (int?)Workspace.ServerConnection?.ShortOperationsTimeout.TotalMilliseconds);
                    }
                    else
                        importedWSDL = ImportRemoteWsdl(uriBuilder, Workspace);
                });

                if (importedWSDL == null)
                {
                    throw new Exception("Null imported WSDL. Location: " + wsdlLocation);
                }

                // Errors map to exceptions in a fixed priority: an invalid location first, then
                // all unexpected errors together as an AggregateException, then an invalid WSDL.
                // Errors of any other kind still let the result be returned.
                if (importedWSDL.HasErrors)
                {
                    if (importedWSDL.Errors.Any(err => err.IsInvalidWsdlLocationError))
                    {
                        throw new InvalidWsdlLocationException(importedWSDL.Errors.FirstOrDefault(err => err.IsInvalidWsdlLocationError)?.Message);
                    }

                    var unexpectedErrors = importedWSDL.Errors.Where(err => err.IsUnexpectedError).ToArray();
                    if (unexpectedErrors.Any())
                    {
                        throw new AggregateException(unexpectedErrors.Select(unexpectedError => new Exception(unexpectedError.Code + " - " + unexpectedError.Message)));
                    }

                    if (importedWSDL.Errors.Any(err => err.IsInvalidWsdlError))
                    {
                        throw new InvalidWsdlException(importedWSDL.Errors.FirstOrDefault(err => err.IsInvalidWsdlError)?.Message);
                    }
                }

                return importedWSDL;
            }
            catch (UriFormatException e)
            {
                // A malformed location that raises UriFormatException is reported as an invalid
                // location, which ProcessWsdl handles as an expected failure.
                throw new InvalidWsdlLocationException("Invalid WSDL location format", e);
            }
        }

        private IDictionary<string, byte[]> GetExceptionAttachments(ImportedWSDL importedWsdl, IClient? client, bool isRefreshing = false)
        {
            IDictionary<string, byte[]> attachments = new Dictionary<string, byte[]>();
            // A first import attaches only the new WSDL's client files, prefixed importing_. A
            // refresh attaches the existing client's files (refreshing_old_) and the new ones
            // (refreshing_new_), skipping either set when it is null or empty.
            if (!isRefreshing)
                attachments = SOAPHelper.GetClientFiles(importedWsdl, "importing_");
            else
            {
                var oldAttachments = SOAPHelper.GetClientFiles(client, "refreshing_old_");
                var newAttachments = SOAPHelper.GetClientFiles(importedWsdl, "refreshing_new_");
                if (!oldAttachments.IsNullOrEmpty())
                {
                    attachments.AddRange(oldAttachments);
                }

                if (!newAttachments.IsNullOrEmpty())
                {
                    attachments.AddRange(newAttachments);
                }
            }

            return attachments;
        }

        internal static ImportedWSDL ImportRemoteWsdl(UriBuilder uriBuilder, IWorkspace workspace)
        {
            // A missing workspace or server connection raises
            // PlatformServerCommunicationException, one of the expected failures in ProcessWsdl.
            if (workspace?.ServerConnection == null)
            {
                throw new PlatformServerCommunicationException("You must be connected to an environment to consume a remote SOAP Web Service.");
            }

            ImportedWSDL importedWSDL = new ImportedWSDL(workspace, uriBuilder.Uri);
            
            // Only a fetch error triggers the single retry. If no wsdl variant applies, the first
            // result and its errors are returned.
            if (importedWSDL.Errors.Any(err => err.IsWsdlFetchError))
            {
                UriBuilder? uriWsdl = AddWsdlLocationWithSuffixIfNeeded(uriBuilder);
                if (uriWsdl != null)
                {
                    importedWSDL = new ImportedWSDL(workspace, uriWsdl.Uri);
                }
            }

            return importedWSDL;
        }

        /// <summary>
        /// Mutates and returns the caller's builder, setting its query to wsdl for http and https
        /// schemes, so a service address gains a ?wsdl query. Other schemes yield null.
        /// </summary>
        private static UriBuilder? AddWsdlLocationWithSuffixIfNeeded(UriBuilder uriBuilder)
        {
            UriBuilder? uriWsdl = null;

            if (uriBuilder.Uri.Query != "wsdl")
            {
                if (uriBuilder.Uri.Scheme.StartsWith("http") || uriBuilder.Uri.Scheme.StartsWith("https"))
                {
                    uriBuilder.Query = "wsdl";
                    uriWsdl = uriBuilder;
                }
            }
            return uriWsdl;
        }
    }
}
