/*
 * Turns WSDL text into System.Xml schemas. The constructor pulls every schema under the types
 * elements out as standalone text, and ConvertXmlSchemasToSystem parses those texts and compiles
 * them as one set. Before a schema is stored, the namespace declarations it may rely on from types
 * and definitions are copied onto it, and arrayType prefixes are replaced by full namespaces. The
 * static ConvertQualifiedName is what the description wrappers use to turn Microsoft.Xml names
 * into System.Xml names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BridaNia.SOAP.Introspection.WebServices
{
    public class ConvertForkToSystem
    {
        /// <summary>
        /// One entry per inline schema, in document order; only CreateSchemasString fills it.
        /// </summary>
        private List<String> schemasString;

        public ConvertForkToSystem(string wsdl)
        {
            CreateSchemasString(wsdl);
        }

        private void CreateSchemasString(string wsdl)
        {
            XmlDocument xdDoc = new XmlDocument();
            try {
                xdDoc.LoadXml(wsdl);
                // Single throws unless exactly one top-level node has definitions in its name.
                // That error, any XML error and any missing arrayType prefix all surface as a
                // plain Exception carrying the original message.
                var definition = xdDoc.ChildNodes.OfType<XmlNode>().Single(s => s.Name.Contains("definitions"));

                var definitionAttributes = definition.Attributes.OfType<XmlAttribute>().Where(s => s.Name.StartsWith("xmlns")).ToList();
                var types = definition.ChildNodes.OfType<XmlNode>().Where(s => s.Name.Contains("types"));

                this.schemasString = new List<string>();
                foreach (XmlNode type in types ?? Enumerable.Empty<XmlNode>())
                {
                    var typeAttributes = type.Attributes.OfType<XmlAttribute>().Where(s => s.Name.StartsWith("xmlns"));
                    foreach (XmlNode schema in type.ChildNodes.OfType<XmlNode>().Where(s => s.Name.Contains("schema")))
                    {
                        foreach (XmlAttribute attribute in typeAttributes.ToList())
                        {
                            // Namespace declarations from types, then from definitions, are copied
                            // onto each schema so its prefixes still resolve once it stands alone;
                            // the nearest declaration wins.
                            if (schema.Attributes.OfType<XmlAttribute>().Count(s => s.Name == attribute.Name) == 0) // Only add it if this namespace doesn't exist yet
                            {
                                schema.Attributes.Append((XmlAttribute)attribute.Clone());
                            }
                        }

                        foreach (XmlAttribute attribute in definitionAttributes)
                        {
                            if (schema.Attributes.OfType<XmlAttribute>().Count(s => s.Name == attribute.Name) == 0) // Only add it if this namespace doesn't exist yet
                            {
                                schema.Attributes.Append((XmlAttribute)attribute.Clone());
                            }
                        }

                        var schemaString = schema.OuterXml;
                        // The namespace map is keyed by attribute LocalName, so xmlns:tns gives
                        // the key tns and the default declaration gives the key xmlns.
                        schemaString = FixWsdlArrays(schemaString, schema.Attributes.OfType<XmlAttribute>().Where(s => s.Name.StartsWith("xmlns")).ToDictionary(a => a.LocalName, a => a.Value));
                        this.schemasString.Add(schemaString);
                    }

                }

            }
            catch (Exception ex) {
                throw new Exception($"Invalid WSDL (Detail: {ex.Message})");
            }
        }

        public static XmlQualifiedName ConvertQualifiedName(Microsoft.Xml.XmlQualifiedName typeFork)
        {
            return new XmlQualifiedName(typeFork.Name, typeFork.Namespace);
        }

        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
        }

        internal static XmlSchema ConvertXmlSchemaStringToSystem(string schemaString)
        {
            // Validation events raised while reading go to ValidationCallBack, which takes no
            // action on them.
            return XmlSchema.Read(new System.IO.StringReader(schemaString), new ValidationEventHandler(ValidationCallBack));
        }

        internal XmlSchemas ConvertXmlSchemasToSystem()
        {
            var systemSchemas = new XmlSchemas();

            foreach(var schemaString in this.schemasString)
            {
                var schma = ConvertXmlSchemaStringToSystem(schemaString);
                if (schma != null) systemSchemas.Add(schma);
            }

            try {
                // The set is returned whether or not compilation throws.
                systemSchemas.Compile(new ValidationEventHandler(ValidationCallBack), true);
            }
            catch { }

            return systemSchemas;
        }

        private string FixWsdlArrays(string schemaString, IReadOnlyDictionary<string, string> allNamespaces)
        {
            // Matches an arrayType attribute whose value ends in square brackets holding at most
            // two comma-separated numbers or blanks, such as [], [,] or [5].
            string pattern = @"arrayType="".*?:?.*?\[((\s*|\d+),?(\s*|\d+))\]""";
            MatchEvaluator evaluator = match => ReplacePrefixWithCompleteNamespaceForWsdlArrays(match, allNamespaces);
            return Regex.Replace(schemaString, pattern, evaluator);
        }

        private static string ReplacePrefixWithCompleteNamespaceForWsdlArrays(Match match, IReadOnlyDictionary<string, string> allNamespaces)
        {
            string replacedValue;
            // Offset 11 skips arrayType=" and the length leaves out the closing quote. Example:
            // arrayType="tns:Item[]" gives tns:Item[], the last colon is at index 3, and the
            // result is the namespace bound to tns, a colon, then Item[].
            string type = match.Value.Substring(11, match.Value.Length - 12);
            int index = type.LastIndexOf(':');

            // Without a prefix the default declaration, keyed xmlns, is used; a missing key throws
            // KeyNotFoundException.
            if (index < 0) //no prefix
                replacedValue = allNamespaces["xmlns"] + ":" + type; //prefix for XmlSchema Namespace is normally "xmlns" but this should be dynamic
            else
                replacedValue = allNamespaces[type.Substring(0, index)] + ":" + type.Substring(index + 1);

            return "arrayType=\"" + replacedValue + "\"";
        }
    }
}
