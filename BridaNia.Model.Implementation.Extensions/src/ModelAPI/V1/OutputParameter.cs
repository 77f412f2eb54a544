/*
 * An action's output parameter. Parameter does all the real work; this class adds the
 * "OutputParameter" tag name, which Parameter.Create matches when loading.
 */
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	using Extensions = BridaNia.Model.Extensions;

	internal class OutputParameter : Parameter, Extensions.IOutputParameter {

		public OutputParameter(Action parent, string name, IKey key)
			: base(parent, name, key) {
		}

		public OutputParameter(Action parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		#region Overrides
		public override ExtensionCollectionIndex CollectionIndex {
			// Shared with InputParameter, so both kinds of parameter sit in the same collection.
			get { return ExtensionCollectionIndex.ActionParameters; }
		}
		#endregion

		protected override string TagName {
			get { return "OutputParameter"; }
		}

		public override string ToString() {
			return "OutputParameter " + this.Name;
		}
	}
}
