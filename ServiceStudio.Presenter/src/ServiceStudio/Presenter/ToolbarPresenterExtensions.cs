using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.View;


namespace ServiceStudio.Presenter {
	/// <summary>
	/// Ids restart at zero on each call, so they are unique only within one toolbar.
	/// </summary>
	public static class ToolbarPresenterExtensions {
		public const string TelemetryType = "ToolbarButton";

		/// <summary>
		/// Creates the Toolbar from a list of InteractionItems, adding the first children of each item as sub menu items of a parent item, as needed
		/// </summary>
		/// <param name="items">List of InteractionItems</param>
		/// <param name="view">If the Toolbar is intended to be rendered by the web view this should contain its instance</param>
		/// <param name="telemetryArea">String identifying the Toolbar</param>
		/// <returns>Returns a list of toolbar items</returns>
		public static IToolbarPresenterItem[] ToToolbarPresenterItems(this IEnumerable<InteractionItem> items, ITopPaneView view = null, string telemetryArea = "") {
			var toolbarItems = new List<IToolbarPresenterItem>();
			var idCounter = 0;
			foreach (var item in items) {
				// Separators take an id too and have an empty action so a click does nothing.
				if (item.IsSeparator) {
					toolbarItems.Add(new ToolbarPresenterItem {
						toolbarItem = new ToolbarItem() { id = idCounter++, isSeparator = true },
						action = () => { },
						children = new List<InteractionItem>()
					});
				} else if (item.HasParent) {
					// LastOrDefault yields null on an empty list, so the emptiness check must come
					// before containingItem is used.
					IToolbarPresenterItem containingItem = toolbarItems.LastOrDefault();
					// Only the last added button can absorb a child, so children of one parent
					// must be adjacent; a separator or other button in between starts a new
					// drop-down.
					if (!toolbarItems.IsEmpty() && NeedsToBeAddedAsSubItem(containingItem.toolbarItem, item)) {
						// ToolbarItem is copied out, changed and reassigned below, since setting
						// fields on the property result would not persist.
						ToolbarItem id = containingItem.toolbarItem;
						containingItem.children.Add(item);
						// The parent button stays enabled if any of its grouped children is
						// enabled.
						id.isEnabled |= item.IsEnabled;

						// only override the action of the parent button if the command is defined as the default action
						if (item.IsDefaultInsideParent) {
							id.hasMainAction = true;
							containingItem.action = item.Action;
						}

						containingItem.toolbarItem = id;
						// Write the modified copy back; containingItem is a boxed struct copy, so
						// the toolbarItem change only lands through this assignment.
						toolbarItems[toolbarItems.Count() - 1] = containingItem;
					} else {
						// First child of a new group: the button takes its text, icon and tooltip
						// from the parent fields and becomes the drop-down.
						toolbarItems.Add(
							new ToolbarPresenterItem {
								toolbarItem = new ToolbarItem {
									id = idCounter++,
									text = item.AlwaysShowBothTextAndIcon ? item.ParentItemText : null,
									icon = view == null ? item.ParentItemIcon.URL : item.ParentItemIcon.ConvertToViewIcon(item, (IWebView)view).source,
									tooltip = GetTooltip(item, false),
									hasMainAction = item.IsEnabled && item.IsDefaultInsideParent,
									isEnabled = item.IsEnabled,
									isCheckable = item.IsChecked != null,
									isChecked = item.IsChecked ?? false,
									telemetryArea = telemetryArea,
									telemetryLabel = item.TelemetryLabel,
									telemetryType = TelemetryType,
									isSeparator = false,
									hasSubMenu = true,
									tag = GetHasSubMenuTag(item),
									allowsRepeatedInvocation = item.AllowsRepeatedInvocation
								},
								action = item.IsEnabled && item.IsDefaultInsideParent ? item.Action : delegate { /* This is a no op unless the main toolbarItem is enabled and is a valid presenter.*/ },
								children = new List<InteractionItem> { item }
							}
						);
					}
				} else {
					toolbarItems.Add(
						new ToolbarPresenterItem {
							toolbarItem = new ToolbarItem {
								id = idCounter++,
								text = item.AlwaysShowBothTextAndIcon ? item.Text : null,
								icon = item.Icon.URL,
								tooltip = GetTooltip(item, true),
								hasMainAction = item.IsEnabled,
								isSeparator = false,
								hasSubMenu = false,
								isEnabled = item.IsEnabled,
								isCheckable = item.IsChecked != null,
								isChecked = item.IsChecked ?? false,
								telemetryArea = telemetryArea,
								telemetryLabel = item.TelemetryLabel,
								telemetryType = TelemetryType,
								allowsRepeatedInvocation = item.AllowsRepeatedInvocation
							},
							action = item.IsEnabled ? item.Action : delegate { /* This is a no op. Should not happen unless the toolbar/dropdown item is disabled.*/ },
							children = new List<InteractionItem>()
						}
					);
				}
			}

			return toolbarItems.ToArray();
		}

		/// <summary>
		/// Creates the Toolbar from a list of widget selector entries.
		/// </summary>
		/// <param name="items">List of widget selector entries</param>
		/// <returns>Returns a list of toolbar items</returns>
		public static IToolbarPresenterItem[] ToToolbarPresenterItems(this IEnumerable<WidgetSelectorEntry> items, IWebView view, string telemetryArea = "") {
			var toolbarItems = new List<IToolbarPresenterItem>();
			var idCounter = 0;
			foreach (var item in items) {
				ToolbarPresenterItem presenterItem = new ToolbarPresenterItem {
					toolbarItem = new ToolbarItem {
						id = idCounter++,
						text = null,
						icon = item.Widget.Icon.ConvertToViewIcon(item.Widget, view).source,
						tooltip = item.ToolTip(),
						hasMainAction = true,
						isSeparator = false,
						hasSubMenu = false,
						isEnabled = true,
						isCheckable = false,
						isChecked = item.IsSelected,
						telemetryArea = telemetryArea,
						telemetryLabel = item.Widget.DisplayName,
						telemetryType = item.Widget.KindDisplayName(),
						draggableItemKey = item.Widget.Key.ToString()
					},
					action = item.Action,
					mouseEnterAction = item.MouseEnterAction,
					mouseLeaveAction = item.MouseLeaveAction,
					doubleClickAction = item.DoubleClickAction,
					contextMenuAction = item.ContextMenuAction,
					children = new List<InteractionItem>()
				};
				toolbarItems.Add(presenterItem);
			}

			return toolbarItems.ToArray();
		}

		/// <summary>
		/// Grouping matches on the tag, so two parents with the same text (or same icon file when
		/// untitled) merge if adjacent.
		/// </summary>
		private static bool NeedsToBeAddedAsSubItem(ToolbarItem parentItem, InteractionItem item) {
			return parentItem.hasSubMenu && parentItem.tag == GetHasSubMenuTag(item);
		}

		private static string GetHasSubMenuTag(InteractionItem item) {
			// Parent text is preferred; the icon's image file is the fallback key when the parent
			// has no text.
			return (item.ParentItemText.IsEmpty() ? item.ParentItemIcon.ImageFile : item.ParentItemText).AndCheckNotEmpty();
		}


		/// <summary>
		/// A non-empty override wins over the generated label and shortcut text.
		/// </summary>
		private static string GetTooltip(this InteractionItem item, bool useItemText) {
			if (!item.ToolTipOverride.IsEmpty()) {
				return item.ToolTipOverride;
			}
			return useItemText ? item.Text.GetTooltip(item.ShortcutKey) : item.ParentItemText.GetTooltip(item.ParentItemShortcutKey);
		}

		/// <summary>
		/// An empty label gives an empty tooltip even when a shortcut exists; for example "Save"
		/// with a shortcut described as "Ctrl+S" gives "Save (Ctrl+S)".
		/// </summary>
		private static string GetTooltip(this string label, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey shortcutKey) {
			if (label.IsEmpty()) {
				return string.Empty;
			}
			var text = label.WithoutAccelerators();
			var shortcut = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeyExtensions.GetDescription(shortcutKey);
			if (!shortcut.IsEmpty()) {
				text = text + " (" + shortcut + ")";
			}

			return text;
		}
	}
}
