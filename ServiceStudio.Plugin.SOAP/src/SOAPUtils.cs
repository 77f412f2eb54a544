/*
 * Static helpers for SOAP names and XML Schema types. They split prefixed strings into qualified
 * names, strip characters from operation names, detect XML Schema built-in types and supply
 * numeric defaults.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using System.Xml;

namespace ServiceStudio.Plugin.SOAP
{
    public static class SOAPUtils
    {
        internal const char CharacterToSeparateParentElements = '+';

        public static XmlQualifiedName ToQName(this string input)
        {
            // Splits at the last colon: "tns:Order" gives name Order in namespace tns, and "a:b:c"
            // gives name c in namespace a:b; with no colon the namespace is empty.
            int nsTagEnd = input.LastIndexOf(':');
            if (nsTagEnd != -1)
            {
                return new XmlQualifiedName(input.Substring(nsTagEnd + 1), input.Substring(0, nsTagEnd));
            }
            return new XmlQualifiedName(input);
        }

        public static string GetOperationNameWithoutInvalidChars(string originalName)
        {
            // Only dots and hyphens are removed: "get-Order.v1" becomes "getOrderv1".
            return originalName.Replace(".", "").Replace("-", "");
        }

        /// <summary>
        /// Indicates if the qualified name corresponds to any of the BridaNia platform available
        /// built in types.
        /// </summary>
        public static bool IsBuiltinType(this XmlQualifiedName type)
        {
            return type.Namespace.IsOneOf("http://www.w3.org/2001/XMLSchema", "http://www.w3.org/2001/XMLSchema-datatypes");
        }

        public static string GetBuiltInTypeDefaultValue(XmlQualifiedName builtInType)
        {
            string value = null;
            // Returns the quoted literal "0" for the six numeric names listed and null for every
            // other name, including int and long.
            switch (builtInType.Name)
            {
                case "decimal":
                case "double":
                case "float":
                case "integer":
                case "nonNegativeInteger":
                case "nonPositiveInteger":
                    value = "\"0\"";
                    break;
            }
            return value;
        }
    }
}
