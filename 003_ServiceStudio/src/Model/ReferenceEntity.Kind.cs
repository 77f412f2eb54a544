using ServiceStudio.Common;
using ServiceStudio.DesignSystem.Images;
using ServiceStudio.Eventing.Entities.Nodes;
using ServiceStudio.Localization;
using ServiceStudio.Model.Documentation;
using ServiceStudio.Model.Facts;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Utils;
using Nodes = ServiceStudio.Eventing.Entities.Nodes;

namespace ServiceStudio.Model {
    public partial class ReferenceEntity{
		/// <summary>
		/// Element kind descriptor for ReferenceEntity; it passes itself as the generic argument so
		/// base members are typed to this kind.
		/// </summary>
		public sealed class Kind : AbstractEntityKind<Kind> {
		}
	}
}
