/*
 * Builds a map from licensed feature class to usage count by reading each licence feature entry
 * under the fragment's used-licences element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

#nullable enable

namespace BridaNia.Model.Implementation.Oml {
	public class LicensedFeaturesHelper {
		public static Dictionary<LicensedFeatureClass, int> GetLicensedFeatureUsageFromFragment(XElementReader reader) {
			Dictionary<LicensedFeatureClass, int> usages = new Dictionary<LicensedFeatureClass, int>();

			foreach (var feature in reader.Element(CommonElementName.UsedLicences).Elements(CommonElementName.LicenceFeature)) {

				var featureClass = feature.GetAttribute(CommonAttributeName.OslLicenseFeatureClass);
				// The usage is parsed before the class name is checked, so this parse also runs
				// for entries whose class is unknown.
				var value = OmlAttrParser.GetInteger(feature.GetAttribute(CommonAttributeName.OslUsage));

				// Class names that do not match the enum are skipped silently. A repeated class
				// makes Dictionary.Add throw ArgumentException.
				if (Enum.TryParse(featureClass, out LicensedFeatureClass licensedFeatureClass)) {
					usages.Add(licensedFeatureClass, value);
				}
			}

			return usages;
		}
	}
}
