#nullable enable
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Metadata;

using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		
		public sealed partial class EmailScreen : AbstractWebContentNode, IWebEmail
		{
			public EmailScreen() {}

			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					// The e-mail node exposes the inherited child collections plus the subject
					// to the designer; collections not yielded here are not listed as children.
					foreach (var child in base.Children) {
						yield return child;
					}
					yield return SubjectCollectionMetadata	;
				}
			}

			
			public sealed partial class Kind : AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>
			{
				// WebFlow flow
				protected override IEnumerable<Flow> GetFlows(AbstractSystem system, Module module)
				{ return (from flow in system.Flows where (flow is Flows.WebFlow flow_ && flow_.Name != "Common") select flow); }
			}
		}
	}
}
