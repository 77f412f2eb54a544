/*
 * Builds a static table from localized folder names to scope tree sort positions, from 1 for
 * Locals through 18 for Images, filled by CreateOrder as the type initializes. GetOrder reads the
 * table by name, or tries an owner-specific key first and then falls back to the name.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Presenter {
	public static class ScopeTreeFoldersOrder {
		/// <summary>
		/// This must stay above the order fields: the initializers run top to bottom, and
		/// CreateOrder writes here.
		/// </summary>
		public static readonly Dictionary<string, InteractionItemOrder> Orders = new Dictionary<string, InteractionItemOrder>();

		public static readonly InteractionItemOrder Locals = CreateOrder(StringResources.LookupString(161396), 1);
		public static readonly InteractionItemOrder ScreenData = CreateOrder(StringResources.LookupString(161421), 2);
		public static readonly InteractionItemOrder Preparation = CreateOrder(StringResources.LookupString(161433), 3);
		public static readonly InteractionItemOrder PatternVariables = CreateOrder(StringResources.LookupString(161429), 4);

		public static readonly InteractionItemOrder Widgets = CreateOrder(StringResources.LookupString(161467), 5);
		public static readonly InteractionItemOrder Entities = CreateOrder(StringResources.LookupString(161459), 6);
		public static readonly InteractionItemOrder MetaEntities = CreateOrder(StringResources.LookupString(161482), 7);
		public static readonly InteractionItemOrder Client = CreateOrder(StringResources.LookupString(161477), 8);
		public static readonly InteractionItemOrder Session = CreateOrder(StringResources.LookupString(161502), 9);
		public static readonly InteractionItemOrder Site = CreateOrder(StringResources.LookupString(161494), 10);
		public static readonly InteractionItemOrder Roles = CreateOrder(StringResources.LookupString(161513), 11);
		public static readonly InteractionItemOrder UserFunctions = CreateOrder(StringResources.LookupString(161507), 12);
		public static readonly InteractionItemOrder UserScriptFunctions = CreateOrder(StringResources.LookupString(161532), 13);
		public static readonly InteractionItemOrder BuiltinFunctions = CreateOrder(StringResources.LookupString(160006), 14);
		public static readonly InteractionItemOrder Timers = CreateOrder(StringResources.LookupString(160043), 15);
		public static readonly InteractionItemOrder Resources = CreateOrder(StringResources.LookupString(160044), 16);
		public static readonly InteractionItemOrder Scripts = CreateOrder(StringResources.LookupString(160058), 17);
		public static readonly InteractionItemOrder Images = CreateOrder(StringResources.LookupString(160050), 18);

		private static InteractionItemOrder CreateOrder(string name, float order) {
			InteractionItemOrder ord = new InteractionItemOrder(order);
			// Assigning through the indexer means a repeated name replaces the earlier entry
			// instead of failing, though each field keeps its own value.
			Orders[name] = ord;
			return ord;
		}

		public static InteractionItemOrder GetOrder(string name) {
			return CollectionsExtensions.GetValueOrDefault(Orders, name);
		}

		public static InteractionItemOrder GetOrder(string ownerTagName, string name) {
			string baseLogicTagName;
			string baseDataTagName;
			// Only the base logic tag is kept, so a concrete custom object resolves against its
			// logic owner's entries.
			if (TagNameExtensions.IsConcreteCustomObjectTag(ownerTagName, out baseLogicTagName, out baseDataTagName)) {
				ownerTagName = baseLogicTagName;
			}

			// The key joins the owner tag, a looked-up separator and the folder name. It matches
			// only if Orders holds that combined key.
			InteractionItemOrder order = CollectionsExtensions.GetValueOrDefault(Orders, ownerTagName + StringResources.LookupString(161398) + name);

			// Example: take the string that Timers was registered under, with no combined entry
			// for it. The first lookup equals default, so the plain lookup returns Timers, at
			// position 15.
			return !order.Equals(default(InteractionItemOrder)) ? order : CollectionsExtensions.GetValueOrDefault(Orders, name);
		}
	}
}
