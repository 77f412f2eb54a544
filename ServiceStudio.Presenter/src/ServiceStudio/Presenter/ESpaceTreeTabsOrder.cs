/*
 * Keeps a table from names to tree-tab sort orders, filled as a side effect of the static fields
 * below, and answers lookups either by plain name or by owner tag plus name, falling back to the
 * plain name.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Presenter {
	public static class ESpaceTreeTabsOrder {
		/// <summary>
		/// This must stay declared above the order fields, because static initializers run in
		/// textual order and CreateOrder writes into this dictionary.
		/// </summary>
		public static readonly Dictionary<string, InteractionItemOrder> Orders = new Dictionary<string, InteractionItemOrder>();

		public static readonly InteractionItemOrder All = CreateOrder(StringResources.LookupString(161375), 1);
		public static readonly InteractionItemOrder Processes = CreateOrder(StringResources.LookupString(161363), 2);
		public static readonly InteractionItemOrder Interface = CreateOrder(StringResources.LookupString(161385), 3);
		public static readonly InteractionItemOrder Logic = CreateOrder(StringResources.LookupString(161383), 4);
		public static readonly InteractionItemOrder Data = CreateOrder(StringResources.LookupString(161401), 5);
		public static readonly InteractionItemOrder Tests = CreateOrder(StringResources.LookupString(161404), 6);

		private static InteractionItemOrder CreateOrder(string name, float order) {
			InteractionItemOrder ord = new InteractionItemOrder(order);
			Orders[name] = ord;
			return ord;
		}

		public static InteractionItemOrder GetOrder(string name) {
			return CollectionsExtensions.GetValueOrDefault(Orders, name);
		}

		public static InteractionItemOrder GetOrder(string ownerTagName, string name) {
			string baseLogicTagName;
			string baseDataTagName;
			// Mapping a concrete custom object tag to its base logic tag lets a derived owner
			// share its base owner's entries.
			if (TagNameExtensions.IsConcreteCustomObjectTag(ownerTagName, out baseLogicTagName, out baseDataTagName)) {
				ownerTagName = baseLogicTagName;
			}

			InteractionItemOrder order = CollectionsExtensions.GetValueOrDefault(Orders, ownerTagName + StringResources.LookupString(161369) + name);

			// If the combined-key lookup gives the default value, the plain name is looked up
			// instead.
			return !order.Equals(default(InteractionItemOrder)) ? order : CollectionsExtensions.GetValueOrDefault(Orders, name);
		}
	}
}
