using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
    public partial class ReferenceEntity{
		/// <summary>
		/// Element kind descriptor for ReferenceEntity; it passes itself as the generic argument so
		/// base members are typed to this kind.
		/// </summary>
		public sealed partial class Kind : AbstractEntityKind<Kind> {
		}
	}
}
