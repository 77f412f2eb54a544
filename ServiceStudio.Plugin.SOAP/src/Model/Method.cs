/*
 * Plain data holder for a service operation: its name, description, import flag, change state, and
 * input and output parameter lists.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.SOAP.Exceptions;

namespace ServiceStudio.Plugin.SOAP.Model {
    public class Method
    {
        /// <summary>
        /// None is the first member and so the default, meaning a Method starts neither Added nor
        /// Removed.
        /// </summary>
        public enum MethodState
        {
            None,
            Added,
            Removed
        }

        public String Name { get; set; }
        public String Description { get; set; }

        public bool ToImport { get; set; }

        public MethodState State { get; set; }

        public List<Parameter> InputParameters { get; set; }

        public List<Parameter> OutputParameters { get; set; }
    }
}
