/*
 * Plain data holder for a port: name, description, listen URI, import flag and the Binding it
 * uses.
 */
using System;
using ServiceStudio.Plugin.SOAP.Exceptions;

namespace ServiceStudio.Plugin.SOAP.Model {
    
    public class Port {
        public String Name { get; set; }
        public String Description { get; set; }
        public String ListenUri { get; set; }
        public Boolean ToImport { get; set;}
        public Binding Binding {get; set;}
    }
}
