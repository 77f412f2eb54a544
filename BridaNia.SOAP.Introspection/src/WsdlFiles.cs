using System.Collections.Generic;

#nullable enable

namespace BridaNia.SOAP.Introspection {

    /// <summary>Information of the WSDLs and files imported by them.</summary>
    public class WsdlFiles {
        /// <summary>The path of the WSDL service.</summary>
        public string              Wsdl            { get; }

        /// <summary>The paths of the WSDLs directly imported by it.</summary>
        public HashSet<string>      Imports { get; }

        /// <summary>The paths of the external schemas referenced by it.</summary>
        public HashSet<string> ExternalSchemas { get; }

        public WsdlFiles(string wsdl) {
            Wsdl            = wsdl;
            Imports     = new HashSet<string>();
            ExternalSchemas = new HashSet<string>();
        }

        /// <summary>
        /// Shares the Imports and ExternalSchemas sets with the given instance rather than copying
        /// them, so a change made through either instance shows in both.
        /// </summary>
        internal WsdlFiles(WsdlFiles files) {
            Wsdl            = files.Wsdl;
            Imports     = files.Imports;
            ExternalSchemas = files.ExternalSchemas;
        }

    }

}
