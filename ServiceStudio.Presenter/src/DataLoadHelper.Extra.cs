/*
 * Turns serialized XML into a set of Guids, one for each child of a root element named
 * "Dependencies", with each child's text decoded by Base64.GuidFromBase64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BridaNia.RuntimeCommon;
using System.Xml.Linq;

internal static class GuidListParser {
    internal static HashSet<Guid> ParseGuidSet(
        string serializedXmlDocument) {
        if (!StringUtils.IsEmpty(serializedXmlDocument)) {
            XDocument xDocument =
                XDocument.Load(new StringReader(serializedXmlDocument));
            if (xDocument != null) {
                XElement xElement = xDocument.Element(
                    "Dependencies");
                if (xElement != null) {
                    HashSet<Guid> hashSet =
                        new HashSet<Guid>();
                    foreach (XElement item in
                        xElement.Elements()) {
                        // HashSet.Add ignores repeats, so three children holding only two distinct
                        // values give a set of two.
                        hashSet.Add(
                        Base64.GuidFromBase64(
                            item.Value));
                    }

                    return hashSet;
                }
            }
        }

        // Empty input or a root not named "Dependencies" both give null, while a "Dependencies"
        // element with no children gives an empty set.
        return null;
    }
}
