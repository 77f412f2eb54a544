/*
 * Plain data holder for a binding's name and description.
 */
using System;
using ServiceStudio.Plugin.SOAP.Exceptions;

namespace ServiceStudio.Plugin.SOAP.Model {

    public class Binding
    {
        public String Name { get; set; }
        public String Description { get; set; }
    }
}
