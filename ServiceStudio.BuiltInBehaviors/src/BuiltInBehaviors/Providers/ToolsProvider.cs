/*
 * Decides which object kinds a toolbox offers for a given target object, and in what order.
 * Built-in kinds from AbstractObjectKind.AllObjectKinds and plugin descriptors from
 * PluginProvider.Implementations each pass through their own IsShown overload, which applies a
 * chain of filters. The two sets are then merged and sorted by an InteractionItemOrder taken from
 * CustomObjectsOrder. That nested class builds a Guid-keyed map once, in its static constructor,
 * from a fixed table, and fills in any in-group positions the table leaves unset.
 */
namespace ServiceStudio.BuiltInBehaviors.Providers {
    using BridaNia.RuntimeCommon;
    using BridaNia.RuntimeCommon.Cryptography;
    using BridaNia.RuntimeCommon.Cryptography.Insecure;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.NRWebWidgets;
    using Button = ServiceStudio.Model.WebWidgets.Button;
    using ListRecords = ServiceStudio.Model.WebWidgets.ListRecords;
    using WebPlaceholder = ServiceStudio.Model.WebWidgets.Placeholder;
    using Placeholder = ServiceStudio.Model.NRWebWidgets.Placeholder;
    using If = ServiceStudio.Model.NRWebWidgets.If;
    using EmailScreen = ServiceStudio.Model.NRNodes.EmailScreen;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Presenter;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ToolsProvider {

        /// <summary>
        /// Compared by exact string match against the namespace of the owning plugin's type;
        /// matching custom objects are hidden unless debug mode or ForceInclusionOfTestPlugins is
        /// on.
        /// </summary>
        static readonly string[] TestPluginsToExclude =
            { "ServiceStudio.Plugin.NRTestWidgets" };

        /// <summary>
        /// Settable only within the assembly; when true, plugins listed in TestPluginsToExclude are
        /// shown even outside debug mode.
        /// </summary>
        internal static bool ForceInclusionOfTestPlugins {
            get;
            set;
        }
        /// <summary>
        /// A kind with no ModelFeature counts as enabled. Because of the short-circuit, the
        /// aggregator getter is invoked only when a feature exists, and a null aggregator passes
        /// null to the feature check.
        /// </summary>
        private static bool IsKindEnabled(AbstractObjectKind kind, Func<IBaseAggregatorPresenter> aggregatorGetter) =>
            !(kind.ModelFeature is { } feature &&
                !feature.CanBeUsedInServiceStudio(aggregatorGetter.Invoke()?.ServerCommunicationsProvider));

        /// <summary>
        /// Filters a plugin descriptor; the first failing check returns false, so the cheaper kind
        /// checks run before descriptor- and presenter-specific ones.
        /// </summary>
        private static bool IsShown(CustomObjectDescriptor customObj, AbstractObject target, IPresenter targetPresenter) {
            var kind = customObj.ToObjectKind();
            if (!kind.IsAllowedInRuntimeKind(target)) {
                return false;
            }
            if (!IsKindEnabled(kind, () => Runtime.Instance.GetAggregator(target.OwnerESpace))) {
                return false;
            }
            if (!customObj.IsShownInTools()) {
                return false;
            }
            if (!customObj.IsAllowedIn(target, true)) {
                return false;
            }
            // The null test guards only this check; inside email screens, widgets that the email
            // screen blocks for its module are dropped.
            if (target is not null && target.IsOrIsInside<EmailScreen>() &&
                EmailScreen.WidgetIsBlockedInReactiveEmails(customObj, target.OwnerESpace)) {
                return false;
            }
            // Example: a plugin whose type lives in the listed test namespace is hidden unless
            // either the runtime is in debug mode or the override flag is set.
            if (!Runtime.Instance.DebugMode && !ForceInclusionOfTestPlugins && TestPluginsToExclude.Contains(customObj.OwnerPlugin.GetType().Namespace)) {
                return false;
            }
            if (targetPresenter is not null && !targetPresenter.CanDisplayKind(kind)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filters a built-in kind; after the early exits, the result is whatever the kind's own
        /// IsAllowedIn reports for the target.
        /// </summary>
        private static bool IsShown(AbstractObjectKind kind, AbstractObject target, IPresenter targetPresenter) {
            if (!kind.KindIsShownInTools) {
                return false;
            }
            if (!IsKindEnabled(kind, () => Runtime.Instance.GetAggregator(target.OwnerESpace))) {
                return false;
            }
            // These three SMS queue kinds are always hidden, whatever the target.
            if (kind.IsOneOf(
                    QueueSMS.Kind.Instance,
                    QueueBulkSMS.Kind.Instance,
                    QueueInteractiveSMS.Kind.Instance)) {
                return false;
            }
            if (target is WebFlow && kind is ErrorHandler.Kind) {
                // Error handler cannot be added to Web Flow
                return false;
            }
            if (targetPresenter is not null && !targetPresenter.CanDisplayKind(kind)) {
                return false;
            }
            if (target is not null && target.IsOrIsInside<EmailScreen>() &&
                EmailScreen.WidgetIsBlockedInReactiveEmails(kind, target.OwnerESpace)) {
                return false;
            }
            return kind.IsAllowedIn(target);
        }

        /// <summary>
        /// Cast throws if any shown built-in kind does not implement IDraggableKind. The query is
        /// lazy and is re-run on every enumeration. OrderBy is stable, so kinds with equal orders
        /// keep built-in kinds first and then plugin order. Each order is computed once per element
        /// by the anonymous wrapper.
        /// </summary>
        public static IEnumerable<IDraggableKind> GetAllObjectDraggableKinds(AbstractObject target, IPresenter targetPresenter = null) {
            return AbstractObjectKind.AllObjectKinds.Where(k => IsShown(k, target, targetPresenter))
                .Cast<IDraggableKind>().Concat(GetCustomObjectDraggableKinds(target, targetPresenter))
                .Select(k => new { WrappedKind = k, CustomOrder = CustomObjectsOrder.GetOrder(k.AsAbstractObjectKind, k.Order) })
                .OrderBy(k => k.CustomOrder)
                .Select(k => k.WrappedKind);
        }
        
        /// <summary>
        /// A lazy iterator, so descriptors are filtered only as the caller enumerates. Each yielded
        /// kind carries a factory that creates the instance in the given parent, using the
        /// descriptor from its own iteration. Its order comes from the descriptor's Guid.
        /// </summary>
        public static IEnumerable<IDraggableKind> GetCustomObjectDraggableKinds(AbstractObject target, IPresenter targetPresenter = null) {
            foreach (var customObjectDescriptor in PluginProvider.Implementations.Where(descriptor => IsShown(descriptor, target, targetPresenter))) {
                var customObjectKind = customObjectDescriptor.ToObjectKind();
                yield return new CustomObjectDraggableKind(
                    customObjectKind,
                    parent => ((ICustomObjectKind)customObjectKind).CreateInstanceInParent(parent, null, customObjectDescriptor),
                    customObjectDescriptor, 
                    CustomObjectsOrder.GetOrder(customObjectDescriptor)
                );
            }
        }

        internal static class CustomObjectsOrder {
            /// <summary>
            /// Used as an in-group marker for entries that the static constructor places half a
            /// step after the previous auto-numbered slot. It also serves as both parts of the
            /// fallback order for unknown descriptors.
            /// </summary>
            private const float AdvancedWidgetOrder = float.MaxValue;

            /// <summary>
            /// Position in this array matters. The static constructor numbers NaN and advanced
            /// entries in array order, so moving a line changes the slots of the later entries in
            /// the same run. Keys must be unique, or Dictionary.Add throws during type
            /// initialization.
            /// </summary>
            private static readonly KeyValuePair<Guid, InteractionItemOrder>[] Orders = {
                Entry("2F4B8FF5-3FC8-4444-ABB8-BBC225CB711B", ListRecords.Kind.Instance.Order.GroupOrder, ListRecords.Kind.Instance.Order.InGroupOrder + 0.1f),
                Entry("B2C916FE-9E70-4C56-920C-6B8F38AD29AD", ListRecords.Kind.Instance.Order.GroupOrder, ListRecords.Kind.Instance.Order.InGroupOrder + 0.2f),
                Entry("DB0B7FE3-B47D-44D0-BD59-EED346BF2204", Button.Kind.Instance.Order.GroupOrder, Button.Kind.Instance.Order.InGroupOrder),
                Entry("86c6c8e9-006e-f523-6d5a-c1e803877203", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry(Placeholder.Kind.Instance.TagName, Placeholder.Kind.Instance.Order.GroupOrder),
                Entry(If.Kind.Instance.TagName, If.Kind.Instance.Order.GroupOrder),
                Entry(Text.Kind.Instance.TagName, WebPlaceholder.Kind.Instance.Order.GroupOrder),
                Entry("1d5edc0a-ee7b-31cc-6845-364937d7ffff", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("98e54ba3-0cd3-01d3-896f-ef4b33c324be", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("b43fe58b-968b-14c7-1db8-e0a34388a019", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("07364827-83bc-e640-852a-868bb0c83a86", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("ce9ba7a0-fcb0-b1f8-293c-5f708b6f8a99", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("6e90ab02-1263-6cea-8788-f1cbc10e99a8", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("46d88716-84de-bda2-d464-d0a979548640", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("06270011-15c2-3426-356a-b622e082e283", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("aeebfbcc-90f9-7bef-7630-d6fd7ce31185", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("e54265f0-f84c-92ff-aa14-02b72a65a98e", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("9acb37c4-8734-f846-4d3f-cc13ca6e3104", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("385b2f84-9afe-0bd9-4a2a-cef76dd19216", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("eec3cf75-55d2-6881-6413-3d1e344d0935", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("3e17f07a-88a1-03e8-e53d-2bd14eb06826", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("8a39eadd-1f66-7e05-2438-653e842c19ad", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("0b093255-4707-2f71-1c13-4a585d188eb1", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("3512ac61-ff98-3a38-728a-ec222326609b", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("f93583aa-0e18-3373-37f4-eb687afe5cba", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("5a4d66ad-6861-38dc-f356-0102f4d93280", Placeholder.Kind.Instance.Order.GroupOrder),
                Entry("7b5c4f63-8dc4-5e81-3faf-cbf34f3e2381", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry(WebBlockInstance.Kind.Instance.TagName, WebBlockInstance.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder),
                Entry("5b273d7c-c13c-6a0d-ee0c-5fba8b1dd79f", Placeholder.Kind.Instance.Order.GroupOrder, AdvancedWidgetOrder)
            }; 

            /// <summary>
            /// Filled only by the static constructor and only read afterwards.
            /// </summary>
            private static readonly Dictionary<Guid, InteractionItemOrder> OrdersMap;
            
            /// <summary>
            /// Accepts either a Guid string or a tag name; anything that does not parse as a Guid
            /// is turned into one with MD5GuidHelper.ToGuidUsingDefaultEncoding, matching how GetOrder(kind, …) looks up
            /// built-in kinds by tag name. NaN as the in-group order means "assign one in the
            /// static constructor".
            /// </summary>
            private static KeyValuePair<Guid, InteractionItemOrder> Entry(string id, float groupOrder, float inGroupOrder = Single.NaN) {
                // Guid.TryParse accepts both the upper- and lower-case hex forms used in the
                // table; tag names fall through to the MD5-based Guid.
                if (!Guid.TryParse(id, out var guidId)) {
                    guidId = MD5GuidHelper.ToGuidUsingDefaultEncoding(id);
                }
                return new KeyValuePair<Guid, InteractionItemOrder>(guidId, new InteractionItemOrder(groupOrder, inGroupOrder));
            }

            /// <summary>
            /// Entries with an explicit in-group order are stored unchanged and leave the counters
            /// alone. For the others, lastOrder counts consecutive auto-numbered entries and resets
            /// to 0 when the group differs from the previous auto-numbered entry. Example: three
            /// NaN entries in one group get 0, 1 and 2; a following advanced entry in that group
            /// gets 3 + 0.5 = 3.5, and the counter then moves on to 4.
            /// </summary>
            static CustomObjectsOrder() {
                float lastGroup = 0;
                float lastOrder = 0;
                OrdersMap = new Dictionary<Guid, InteractionItemOrder>();
                foreach (var entry in Orders) {
                    var order = entry.Value;
                    var hasAdvancedOrder = order.InGroupOrder == AdvancedWidgetOrder;
                    if (Single.IsNaN(order.InGroupOrder) || hasAdvancedOrder) {
                        // Comparing against the previous auto-numbered group means an
                        // explicit-order entry in between does not reset the counter.
                        if (lastGroup != order.GroupOrder) lastOrder = 0;
                        var newInGroupOrder = lastOrder + (hasAdvancedOrder ? 0.5f : 0f);
                        order = new InteractionItemOrder(order.GroupOrder, newInGroupOrder);
                        lastOrder++;
                        lastGroup = order.GroupOrder;
                    }
                    OrdersMap.Add(entry.Key, order);
                }
            }

            /// <summary>
            /// Descriptors with no table entry get float.MaxValue for both group and in-group
            /// order.
            /// </summary>
            public static InteractionItemOrder GetOrder(CustomObjectDescriptor customObject) {
                return GetOrder(customObject.GetGuid(), new InteractionItemOrder(AdvancedWidgetOrder, AdvancedWidgetOrder));
            }

            public static InteractionItemOrder GetOrder(AbstractObjectKind kind, InteractionItemOrder defaultOrder) {
                // Uses the same tag-name hash as Entry, so table rows written as a kind's TagName
                // match here. Unknown kinds keep the default passed in by the caller.
                return GetOrder(MD5GuidHelper.ToGuidUsingDefaultEncoding(kind.TagName), defaultOrder);
            }

            private static InteractionItemOrder GetOrder(Guid guid, InteractionItemOrder defaultOrder) {
                // Returns defaultOrder when the Guid is absent, so lookups never throw for missing
                // keys.
                return ((IReadOnlyDictionary<Guid, InteractionItemOrder>)OrdersMap).GetValueOrDefault(guid, defaultOrder);
            }
        }
    }
}
