/*
 * Extends a referenced module with a binary signature and a name. The signature is read from
 * base64 text in a Signature child and written back the same way on top of the base module
 * element.
 */
using System;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.PackageManager.Solutions
{
    public class ApplicationModule_Schema3 : ApplicationReferencedModule_Schema3
    {
        public byte[] Signature;
        public string Name;

        /// <summary>
        /// This override is picked up even inside the inherited constructor and writer. It moves
        /// the public-element container from ReferencedAPI to API for both reading and writing.
        /// </summary>
        public override string NodeName => "API";

        public ApplicationModule_Schema3(String UID, String Kind, SegmentationKind? eSpaceType, byte[] Signature, string Name)
            : base(UID, Kind, eSpaceType)
        {
            this.Signature = Signature;
            this.Name = Name;
        }

        public ApplicationModule_Schema3(XElement xmlModule) : base(xmlModule)
        {
            // An absent or empty Signature element leaves Signature null.
            if (xmlModule.Element("Signature") != null && !StringUtils.IsEmpty(xmlModule.Element("Signature").Value))
            {
                Signature = Convert.FromBase64String(xmlModule.Element("Signature").Value);
            }
            Name = xmlModule.GetAttribute("Name") ?? string.Empty;
        }

        /// <summary>
        /// Declared with new, so only calls made through this type run it. The Signature element is
        /// always written, and it is empty when Signature is null.
        /// </summary>
        public new XElement ToXElement()
        {
            XElement xmlModule = base.ToXElement();

            XElement xmlSignature = new XElement("Signature");
            xmlModule.Add(xmlSignature);

            if (Signature != null)
            {
                xmlSignature.SetValue(Convert.ToBase64String(Signature));
            }

            xmlModule.SetAttributeValue("Name", Name);

            return xmlModule;
        }
    }
}
