/*
 * Plain data holder for a service: its name, description and the list of Port objects it exposes.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.SOAP.Exceptions;

namespace ServiceStudio.Plugin.SOAP.Model {
    public class Service
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public List<Port> Ports { get; set; }
    }
}
