/*
 * Abstract base that gives each schema-3 node its element name, child-container name and
 * child-element name. ToXElement returns an empty element named ElementName for subclasses to
 * fill.
 */
using System.Xml.Linq;

namespace BridaNia.Model.PackageManager.Solutions
{
    public abstract class Schema3
    {
        public abstract string NodeName { get; }
        public abstract string ElementName { get; }
        public abstract string Elements { get; }

        public virtual XElement ToXElement()
        {
            return new XElement(ElementName);
        }
    }
}
