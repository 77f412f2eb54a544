/*
 * Abstract base for extension-owned record types. It adds a name and a description to Type and
 * stores both as XML attributes, after whatever Type itself loads and saves.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	internal abstract class NamedRecordType : Type, IExtensionObjectParent {

		#region Keys
		public new Extension Parent {
			get { return (Extension)base.Parent; }
		}

		#endregion

		#region Content

		string name;
		public string Name {
			get { return name; }
			// Every assignment goes through FixName, including the one in the constructor and the
			// one in Load.
			set { name = value.FixName(); }
		}

		public string Description {
			get; set;
		}

		#endregion

		public NamedRecordType(Extension parent, string name, IKey key)
			: base(parent, name, key) {
			// Assigned through the property rather than the field, so that the constructor's name
			// also passes through FixName.
			this.Name = name;
		}

		public NamedRecordType(Extension parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		#region Load & Save

		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);

			this.Name = element.GetAttribute("Name");
			this.Description = element.GetAttribute("Description");
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);

			elem.CreateAttribute("Name", this.Name);
			elem.CreateAttribute("Description", this.Description);
		}

		#endregion
	}
}
