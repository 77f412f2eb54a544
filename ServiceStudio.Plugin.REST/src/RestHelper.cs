/*
 * Builds addresses for the REST development service on the workspace's connected server, and
 * checks that the service answers before any further work. ValidateServerConnection is the entry
 * point. It opens the login dialog when there is no connection and shows an error if there is
 * still none. It then runs PingDevService inside a wait dialog and turns any exception from the
 * ping into an error message. PingDevService and GetRestUrl both build on GetServiceBaseUrl, so
 * the service path is defined in one place.
 */
using System;
using BridaNia.Communication.Rest;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.REST
{
    internal static class RestHelper
    {
        public static string GetServiceBaseUrl(ServerConnection serverConnection)
        {
            var service = serverConnection.Protocol + "://" + serverConnection.HostName +
                          "/RESTDevService/rest/RESTDevService/";
            return service;
        }

        public static string PingDevService(IWorkspace workspace)
        {
            // Calls the Ping method with a 30-second timeout and returns the string result as it
            // is. Any exception from the call reaches the caller.
            var restParams = new HttpRequestParameters
            (
                GetServiceBaseUrl(workspace.ServerConnection) + "Ping",
                TimeSpan.FromSeconds(30),
                null,
                null,
                true,
                true,
                false
            );

            return workspace.RestService.Get(restParams).GetStringResult();
        }

        public static string GetRestUrl(ServerConnection serverConnection, string method)
        {
            var url = GetServiceBaseUrl(serverConnection) + method;
            return url;
        }

        internal static bool ValidateServerConnection(IWorkspace workspace)
        {
            // With no connection, the user is first given a chance to log in.
            if (workspace.ServerConnection == null)
            {
                workspace.ShowLoginDialog();
            }

            // need to re-check because of the 'ShowLoginDialog'.
            var serverConnection = workspace.ServerConnection;
            if (serverConnection == null)
            {
                workspace.ShowMessage
                (
                    "Communication Error",
                    "Connect to an environment to be able to consume from definition.",
                    DialogMessageType.Error
                );

                return false;
            }

            // The ping runs inside the callback given to ShowWaitDialog, so a failure is stored
            // here and checked after that call returns, instead of being thrown out of the dialog.
            Exception exception = null;

            workspace.ShowWaitDialog
            (
                $"Contacting '{serverConnection.HostName}'",
                () =>
                {
                    try
                    {
                        PingDevService(workspace);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                }
            );

            if (exception != null)
            {
                // The exception text goes in its own argument, next to the fixed explanation.
                workspace.ShowMessage
                (
                    "Communication error",
                    $"There was an error connecting to '{serverConnection.HostName}'." +
                    "\n\nPlease contact the administrator of this environment and" +
                    "\nmake sure the System Components Solution is correctly published.",
                    exception.Message,
                    DialogMessageType.Error
                );

                return false;
            }

            // Reached only when a connection exists and the ping completed without an exception.
            return true;
        }
    }
}
