/*
 * An action's input parameter. All content and XML handling comes from Parameter; this class only
 * supplies its tag name and collection index.
 */
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	using Extensions = BridaNia.Model.Extensions;

	internal class InputParameter : Parameter, Extensions.IInputParameter {


		public InputParameter(Action parent, string name, IKey key)
			: base(parent, name, key) {
		}

		public InputParameter(Action parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		public override ExtensionCollectionIndex CollectionIndex {
			// Input and output parameters share this collection index, so only their tag names
			// tell them apart.
			get { return ExtensionCollectionIndex.ActionParameters; }
		}

		protected override string TagName {
			get { return "InputParameter"; }
		}

		public override string ToString() {
			return "InputParameter " + this.Name;
		}
	}
}
