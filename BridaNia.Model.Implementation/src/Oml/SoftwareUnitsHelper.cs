/*
 * Reads the bundle elements of an OML fragment's software-units element and maps each bundle type,
 * parsed as SoftwareUnitClass, to its integer size.
 */
namespace BridaNia.Model.Implementation.Oml {
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class SoftwareUnitsHelper {
        public static Dictionary<SoftwareUnitClass, int> GetSoftwareUnitsFromFragment(XElementReader reader) {
            var softwareUnitsPerClass = new Dictionary<SoftwareUnitClass, int>();
            foreach (var bundle in reader.Element(Names.SoftwareUnits.SoftwareUnits).Elements(Names.SoftwareUnits.Bundle)) {
                string type = bundle.GetAttribute(Names.SoftwareUnits.BundleType);
                int size = OmlAttrParser.GetInteger(bundle.GetAttribute(Names.SoftwareUnits.BundleSize));
                try {
                    // ArgumentException comes from Enum.Parse on an unknown type name and also
                    // from Dictionary.Add on a repeated type, so a duplicate class keeps its first
                    // size.
                    softwareUnitsPerClass.Add((SoftwareUnitClass)Enum.Parse(typeof(SoftwareUnitClass), type), size);
                } catch (ArgumentException) {
                    // Software units of an unknown class are ignored.
                }
            }
            return softwareUnitsPerClass;
        }
    }
}
