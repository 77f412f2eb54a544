/*
 * Plain data holder for a parameter, carrying only its name.
 */
using System;

namespace ServiceStudio.Plugin.SOAP.Model {

    public class Parameter
    { 
        public String Name { get; set; }
    }
}
