/*
 * Declares the abstract kinds for top-level web widgets and their reference counterparts, and maps
 * web block names to help topic ids. Both widget kind bases act as draggable kinds: the untyped
 * interface entry point casts the parent and hands off to a typed factory that each concrete kind
 * provides. Placement rules limit which parent kinds may hold them, and generic twins expose one
 * shared Instance per concrete kind for identity comparisons. WebBlockHelpIdFinder resolves a web
 * block instance to a help id by normalizing its source block's display name and looking it up in
 * a fixed table, returning 0 when nothing matches.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    // ---------- NRWebWidgets ---------------

    public static partial class NRWebWidgets {

        public abstract class AbstractReferenceTopLevelWidgetKind : AbstractReferenceNRWebWidgetKind, IDraggableKind {
            /// <summary>
            /// Explicit interface implementation: the cast throws InvalidCastException if the
            /// parent does not implement IParent of AbstractReferenceTopLevelWidget, so callers
            /// must pass a parent of a matching kind.
            /// </summary>
            AbstractObject IDraggableKind.CreateInstanceInParent (AbstractObject parent) {
                return CreateInstanceInParent ((IParent<AbstractReferenceTopLevelWidget>) parent);
            }

            /// <summary>Creates a new widget of this kind inside the given parent.</summary>
            public abstract AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent);
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Reference widgets may only sit in the reference variants of the block, custom
                // placeholder, placeholder, placeholder argument and if branch kinds, compared by
                // their shared instances, and only when the inherited check also passes.
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == NewRuntime.ReferenceWebBlock.Kind.Instance ||
                     parentKind == NRWebWidgets.ReferenceCustomPlaceholderWidget.Kind.Instance ||
                     parentKind == NRWebWidgets.ReferencePlaceholder.Kind.Instance ||
                     parentKind == NRWebWidgets.ReferencePlaceholderArgument.Kind.Instance ||
                     parentKind == NRWebWidgets.ReferenceIfBranch.Kind.Instance);
            }

            /// <summary>
            /// Returns the kind itself, letting code that holds only the IDraggableKind view get
            /// back to the object kind.
            /// </summary>
            AbstractObjectKind IDraggableKind.AsAbstractObjectKind {
                get { return this; }
            }

            public override bool KindIsShownInTools {
                get {
                    return true;
                }
            }
        }

        public abstract class AbstractReferenceTopLevelWidgetKind<ConcreteKindType>  : AbstractReferenceTopLevelWidgetKind where
            ConcreteKindType : AbstractReferenceTopLevelWidgetKind<ConcreteKindType>, new () {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }

        public abstract class AbstractTopLevelWidgetKind : AbstractNRWebWidgetKind, IDraggableKind {
            AbstractObject IDraggableKind.CreateInstanceInParent (AbstractObject parent) {
                // Same cast-and-delegate pattern as the reference variant, typed for
                // AbstractTopLevelWidget parents.
                return CreateInstanceInParent ((IParent<AbstractTopLevelWidget>) parent);
            }

            /// <summary>Creates a new widget of this kind inside the given parent.</summary>
            public abstract AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent);

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Unlike the reference rule, content node parents are matched with is, so any kind
                // derived from AbstractWebContentNodeKind, including the interactive ones,
                // qualifies; the other parents must equal a specific shared instance.
                return BaseIsAllowedInKind(parentKind) &&
                    ((parentKind is NRNodes.AbstractWebContentNodeKind) ||
                     parentKind == NRWebWidgets.CustomPlaceholderWidget.Kind.Instance ||
                     parentKind == NRWebWidgets.Placeholder.Kind.Instance ||
                     parentKind == NRWebWidgets.PlaceholderArgument.Kind.Instance ||
                     parentKind == NRWebWidgets.IfBranch.Kind.Instance);
            }

            AbstractObjectKind IDraggableKind.AsAbstractObjectKind {
                get { return this; }
            }

            public override bool KindIsShownInTools {
                get {
                    return true;
                }
            }
        }

        public abstract class AbstractTopLevelWidgetKind<ConcreteKindType>  : AbstractTopLevelWidgetKind where
            ConcreteKindType : AbstractTopLevelWidgetKind<ConcreteKindType>, new () {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }

        public static class WebBlockHelpIdFinder {
            /// <summary>
            /// Returns the same dictionary object as the private field, not a copy, so any change
            /// made through this property affects later GetHelpId lookups.
            /// </summary>
            public static Dictionary<string, int> BridaNiaUIChartsHelpIds {
                get {
                    return BridaNiaUiChartsHelpIds;
                }
            }

            /// <summary>
            /// Keys must equal the normalized display name exactly under the dictionary's default
            /// case-sensitive string comparison; several related names share one id, for example
            /// all the Columns layouts, or Tabs with its header and content items.
            /// </summary>
            private readonly static Dictionary<string, int> BridaNiaUiChartsHelpIds = new Dictionary<string, int> {
                { "Columns2", 30304},
                { "Columns3", 30304},
                { "Columns4", 30304},
                { "Columns5", 30304},
                { "Columns6", 30304},
                { "ColumnsMediumLeft", 30304},
                { "ColumnsMediumRight", 30304},
                { "ColumnsSmallLeft", 30304},
                { "ColumnsSmallRight", 30304},
                { "DisplayOnDevice", 30305},
                { "Gallery", 30306},
                { "MasterDetail", 30307},

                { "Accordion", 30308},
                { "AccordionItem", 30308},
                { "Alert", 30309},
                { "BlankSlate", 30310},
                { "Card", 30311},
                { "CardBackground", 30312},
                { "CardItem", 30313},
                { "CardSectioned", 30314},
                { "ChatMessage", 30315},
                { "FlipContent", 30316},
                { "FloatingContent", 30317},
                { "ListItemContent", 30318},
                { "Section", 30319},
                { "SectionGroup", 30320},
                { "Tag", 30321},
                { "Tooltip", 30322},
                { "UserAvatar", 30323},

                { "ActionSheet", 30324},
                { "Animate", 30325},
                { "AnimatedLabel", 30326},
                { "Carousel", 30327},
                { "DatePicker", 30328},
                { "DropdownSearch", 30329},
                { "DropdownTags", 30330},
                { "FloatingActions", 30331},
                { "FloatingActionsItem", 30331},
                { "ScrollableArea", 30332},
                { "RangeSlider", 30333},
                { "RangeSliderInterval", 30334},
                { "InputWithIcon", 30335},
                { "LightboxImage", 30336},
                { "Notification", 30337},
                { "Search", 30338},
                { "Sidebar", 30339},
                { "StackedCards", 30340},
                { "Video", 30341},

                { "BottomBarItem", 30342},
                { "Breadcrumbs", 30343},
                { "BreadcrumbsItem", 30343},
                { "Pagination", 30344},
                { "SectionIndex", 30345},
                { "Submenu", 30346},
                { "Tabs", 30347},
                { "TabsContentItem", 30347},
                { "TabsHeaderItem", 30347},
                { "TimelineItem", 30348},
                { "Wizard", 30349},
                { "WizardItem", 30349},

                { "Badge", 30350},
                { "Counter", 30351},
                { "IconBadge", 30352},
                { "ProgressBar", 30353},
                { "ProgressCircle", 30354},
                { "ProgressCircleFraction", 30355},
                { "Rating", 30356},

                { "AlignCenter", 30357},
                { "ButtonLoading", 30358},
                { "CenterContent", 30359},
                { "InliveSVG", 30360},
                { "MarginContainer", 30361},
                { "MouseEvents", 30362},
                { "Separator", 30363},
                { "SwipeEvents", 30364},
                { "TouchEvents", 30365},

                { "AreaChart", 30366},
                { "BarChart", 30367},
                { "ColumnChart", 30368},
                { "DonutChart", 30369},
                { "LineChart", 30370},
                { "PieChart", 30371},
            };

            /// <summary>
            /// Returns 0 as the no-match value in three cases: no source block or a blank
            /// normalized name, a block that fails IsBridaNiaUIOrBridaNiaCharts, or a name absent
            /// from the table. A block whose name normalizes to TabsHeaderItem yields the same id
            /// as one named Tabs.
            /// </summary>
            public static int GetHelpId(NRWebWidgets.WebBlockInstance obj) {
                // The null-conditional operator short-circuits the whole chain, so when
                // SourceWebBlock is null the name is null and WithoutInvalidChars is not called.
                string normalizedName = obj.SourceWebBlock?.SafeDisplayName().WithoutInvalidChars();
                // The blank check runs first and the && chain stops at the first false test, so
                // the table is consulted only for a non-blank name from a qualifying block.
                if (string.IsNullOrWhiteSpace(normalizedName) == false && obj.IsBridaNiaUIOrBridaNiaCharts() &&
                    BridaNiaUIChartsHelpIds.TryGetValue(normalizedName, out int helpId)) {
                    return helpId;
                }
                return 0;
            }
        }
    }
}
