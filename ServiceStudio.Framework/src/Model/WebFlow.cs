/*
 * Exposes a web flow's nodes and node creation through explicit IUIFlow and IWebFlow
 * implementations. Node lists filter Nodes by interface with OfType, leaving out nodes that do not
 * implement it. The creation methods build the concrete web node with this flow as owner and the
 * key converted by ToObjectKey.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class WebFlow : AbstractServerScreenFlow, IWebFlow, IUIFlow {
		IEnumerable<IUIFlowNodeSignature> IUIFlowSignature.Nodes => Nodes.OfType<IUIFlowNodeSignature>();

		IEnumerable<IUIFlowNode> IUIFlow.Nodes => Nodes.OfType<IUIFlowNode>();

		IEnumerable<IWebFlowNodeSignature> IWebFlowSignature.Nodes => Nodes.OfType<IWebFlowNode>();

		IEnumerable<IWebFlowNode> IWebFlow.Nodes => Nodes.OfType<IWebFlowNode>();

		IScreen IUIFlow.CreateScreen(string name, IKey key) => new Nodes.WebScreen(this, ToObjectKey(key), name);

		IWebScreen IWebFlow.CreateScreen(string name, IKey key) => new Nodes.WebScreen(this, ToObjectKey(key), name);

		IBlock IUIFlow.CreateBlock(string name, IKey key) => new Nodes.WebBlock(this, ToObjectKey(key), name);

		IWebBlock IWebFlow.CreateBlock(string name, IKey key) => new Nodes.WebBlock(this, ToObjectKey(key), name);

		/// <summary>
		/// The IUIFlow path creates a Nodes.EmailScreen, as IWebFlow.CreateEmail below does.
		/// </summary>
		IEmail IUIFlow.CreateEmail(string name, IKey key) => new Nodes.EmailScreen(this, ToObjectKey(key), name);

		IWebEmail IWebFlow.CreateEmail(string name, IKey key) => new Nodes.EmailScreen(this, ToObjectKey(key), name);

		/// <summary>
		/// ModelFactory creates the node of the requested type, which is then placed at its default
		/// position.
		/// </summary>
		T IWebFlow.CreateNode<T>(string name, IKey key) => ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();

		/// <summary>
		/// Copies the template through ESpaceServicesImplementation into this flow under the new
		/// key, and casts the result back to the screen interface.
		/// </summary>
		IScreen IUIFlow.Instantiate(IScreen templateScreen, IKey newScreenKey) => (IScreen)ESpaceServicesImplementation.InstantiateScreen(templateScreen, this, newScreenKey);

		IWebScreen IWebFlow.Instantiate(IWebScreen templateScreen, IKey newScreenKey) => (IWebScreen)ESpaceServicesImplementation.InstantiateScreen(templateScreen, this, newScreenKey);
	}
	}
}
