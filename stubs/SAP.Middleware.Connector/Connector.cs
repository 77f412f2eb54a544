// Stand-in for the SAP .NET connector (namespace SAP.Middleware.Connector), which no package registry serves.
// It holds only the members that BridaNia.SAP's SAP runtime context calls. There is no SAP system here to talk RFC to:
// a destination keeps its connection parameters, ending its stateful context releases nothing, and invoking a
// function on it fails with a clear error instead of reaching a server.
using System;
using System.Collections.Generic;

namespace SAP.Middleware.Connector
{
    /// <summary>The connection parameters of a destination, by name.</summary>
    public class RfcConfigParameters : Dictionary<string, string>
    {
        public RfcConfigParameters()
        {
        }

        public RfcConfigParameters(RfcConfigParameters parameters) : base(parameters)
        {
        }
    }

    public class RfcDestination
    {
        public RfcDestination(RfcConfigParameters parameters)
        {
            Parameters = new RfcConfigParameters(parameters);
            Repository = new RfcRepository();
        }

        public RfcConfigParameters Parameters { get; }

        public RfcRepository Repository { get; }
    }

    public class RfcRepository
    {
        public IRfcFunction CreateFunction(string name)
        {
            return new RfcFunction(name);
        }
    }

    public interface IRfcFunction
    {
        void Invoke(RfcDestination destination);
    }

    internal class RfcFunction : IRfcFunction
    {
        public RfcFunction(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Invoke(RfcDestination destination)
        {
            throw new RfcCommunicationException("Cannot call " + Name + ": no SAP system is reachable through this stand-in connector.");
        }
    }

    public static class RfcSessionManager
    {
        public static void EndContext(RfcDestination destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }
            // No session is held with any system here, so there is nothing to release.
        }
    }

    public class RfcCommunicationException : Exception
    {
        public RfcCommunicationException(string message) : base(message)
        {
        }
    }
}
