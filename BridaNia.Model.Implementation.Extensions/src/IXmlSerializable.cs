/*
 * Contract for objects that write themselves into a parent XML element.
 */
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions {
	interface IXmlSerializable
	{
		void Save(XElement parentElement);
	}
}
