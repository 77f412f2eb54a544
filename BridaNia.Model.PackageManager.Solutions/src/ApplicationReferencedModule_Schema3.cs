/*
 * Represents one module inside a referenced application: its key, its kind, an optional
 * segmentation kind and its list of public elements. The XML constructor reads these from a Module
 * element and its container child, and ToXElement writes them back in the same layout. The
 * container name comes from NodeName, so a subclass that overrides it changes both directions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.PackageManager.Solutions
{
    public class ApplicationReferencedModule_Schema3 : Schema3
    {
        public string UID;
        public string Kind;
        public SegmentationKind? ESpaceType { get; set; }
        public List<PublicElement_Schema3> API;

        public override string NodeName => "ReferencedAPI";
        public override string Elements => "PublicElement";
        public override string ElementName => "Module";

        /// <summary>
        /// Chains to the parameterless constructor so the API list exists before the fields are
        /// set.
        /// </summary>
        public ApplicationReferencedModule_Schema3(string UID, string Kind, SegmentationKind? eSpaceType)
            : this()
        {
            this.UID = UID;
            this.Kind = Kind;
            ESpaceType = eSpaceType;
        }

        public ApplicationReferencedModule_Schema3()
        {
            UID = string.Empty;
            Kind = string.Empty;
            API = new List<PublicElement_Schema3>();
            ESpaceType = null;
        }

        public ApplicationReferencedModule_Schema3(XElement xmlModule)
        {
            UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlModule.GetAttribute("UID")) ?? String.Empty;
            // Kind may be null here. XElement.SetAttributeValue drops an attribute whose value is
            // null, so a null Kind is omitted on write.
            Kind = xmlModule.GetAttribute("Kind");
            ESpaceType = SegmentationUtil.TryParseSegmentationKind(xmlModule.GetAttribute("ESpaceType"));

            API = new List<PublicElement_Schema3>();

            // A module without the container element keeps an empty API list.
            if (xmlModule.Element(NodeName) != null)
            {
                foreach (XElement xmlAPI in xmlModule.Element(NodeName).Elements(Elements))
                {
                    API.Add(new PublicElement_Schema3(xmlAPI));
                }
            }
        }

        public override XElement ToXElement()
        {
            XElement xmlModule = base.ToXElement();

            xmlModule.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlModule.SetAttributeValue("Kind", Kind);

            // ESpaceType is written only when it has a value, so an unset type produces no
            // attribute at all.
            if (ESpaceType.HasValue)
            {
                xmlModule.SetAttributeValue("ESpaceType", ESpaceType.Value);
            }

            // The container is always added, even when API is empty.
            XElement xmlAPI = new XElement(NodeName);
            xmlModule.Add(xmlAPI);

            foreach (PublicElement_Schema3 api in API)
            {
                xmlAPI.Add(api.ToXElement());
            }

            return xmlModule;
        }
    }
}
