/*
 * Reads one enumeration declaration from XML into a name, a default, a target namespace and an
 * ordered list of values, each value also indexed by name. The static Enumerations dictionary is
 * checked to reject duplicate names. NeedsGeneration is true only for enumerations left in the
 * default namespace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using BridaNia.MetaModel.Enumerations;

namespace CodeGeneration {
    public class Enumeration {
        public const string DefaultNamespace = "BridaNia.Model.Implementation.Enumerations";
        /// <summary>
        /// The constructor checks this registry for duplicates but does not add itself to it.
        /// </summary>
        public static readonly Dictionary<string, Enumeration> Enumerations = new Dictionary<string, Enumeration>();

        public readonly string Name;
        public readonly string Default;
        public List<EnumerationValue> Values = new List<EnumerationValue>();
        public readonly Dictionary<string, EnumerationValue> ValuesByName = new Dictionary<string, EnumerationValue>();

        public Enumeration(XElement elem)
        {
            Name = XmlCodeGenerationExtensions.GetString(elem, "name");
            Default = XmlCodeGenerationExtensions.GetString(elem, "default");
            Namespace = XmlCodeGenerationExtensions.GetString(elem, "namespace");
            // A missing or empty namespace attribute falls back to DefaultNamespace.
            if (string.IsNullOrEmpty(Namespace))
            {
                Namespace = DefaultNamespace;
            }

            // Names that clash with a PropertyType member are rejected.
            if (Enum.IsDefined(typeof (BridaNia.MetaModel.Enumerations.PropertyType), Name))
                throw new InvalidOperationException("Invalid enumeration name: " + Name);
            if (Enumerations.ContainsKey(Name))
                throw new InvalidOperationException("Duplicate enumeration name: " + Name);

            foreach (var valueElem in elem.Elements())
            {
                // Each child element becomes a value, in document order. displayName falls back to
                // the name when GetString gives null, and a repeated value name makes
                // ValuesByName.Add throw.
                var name = XmlCodeGenerationExtensions.GetString(valueElem, "name");
                var displayName = XmlCodeGenerationExtensions.GetString(valueElem, "displayName") ?? name;
                var ev = new EnumerationValue(name, displayName);
                Values.Add(ev);
                ValuesByName.Add(name, ev);
            }
        }

        public string Namespace { get; }

        public bool NeedsGeneration => Namespace == DefaultNamespace;
    }
}
