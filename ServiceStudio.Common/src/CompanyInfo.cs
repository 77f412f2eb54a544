/*
 * Holds a company name and logo URL; the logo bytes are left out of XML serialization.
 */
using System.Xml.Serialization;

namespace ServiceStudio.Common
{
	public class CompanyInfo
	{
		public string Name { get; set; }
		public string LogoUrl { get; set; }

		[XmlIgnore]
		public byte[] Logo { get; set; }
	}
}
