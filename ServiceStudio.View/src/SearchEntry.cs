/*
 * Bindable item in a search result list, which is either a selectable entry or a category heading.
 * Most values are fixed at construction. The visited, completed, selected and disabled flags can
 * change, and each raises a change notification through Notify only when its value really changes,
 * so bound views update once per change.
 */
namespace ServiceStudio.View;

using System.Linq.Expressions;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

public sealed class SearchEntry : BindableObject {
	readonly string name;
	readonly string description;
	readonly string category;
	readonly Icon icon;
	readonly ObjectKey key;
	readonly int? helpId;
	readonly InteractionItem interactionItem;
	readonly string customStyle;
	readonly SearchEntryPoint entryPoint;
	readonly bool isSelectedOnOpen;
	readonly IDraggableObject draggableObject;

	public string Category {
		get { return category; }
	}

	public IDraggableObject DraggableObject {
		get { return draggableObject; }
	}

	public string Name {
		get { return name; }
	}

	public string Description {
		get { return description; }
	}

	public Icon Icon {
		get { return icon; }
	}

	public ObjectKey Key {
		get { return key; }
	}

	public int? HelpId {
		get { return helpId; }
	}

	public InteractionItem InteractionItem {
		get { return interactionItem; }
	}

	public string CustomStyle {
		get { return customStyle; }
	}

	public SearchEntryPoint EntryPoint {
		get { return entryPoint; }
	}

	public bool IsSelectedOnOpen {
		get { return isSelectedOnOpen; }
	}

	bool isVisited;
	public bool IsVisited {
		get { return isVisited; }
		set {
			if (isVisited != value) {
				isVisited = value;
				Notify(this, (SearchEntry entry) => entry.IsVisited);
			}
		}
	}

	bool isCompleted;
	public bool IsCompleted {
		get { return isCompleted; }
		set {
			if (isCompleted != value) {
				isCompleted = value;
				Notify(this, (SearchEntry entry) => entry.IsCompleted);
			}
		}
	}

	bool isSelected;
	public bool IsSelected {
		get { return isSelected; }
		set {
			if (isSelected != value) {
				isSelected = value;
				Notify(this, (SearchEntry entry) => entry.IsSelected);
			}
		}
	}

	public bool IsCategoryTitle {
		// A heading is recognised here by having no key, which is what CategoryTitle passes.
		get { return Key == null; }
	}

	public bool IsDraggableObject {
		get { return DraggableObject != null; }
	}

	bool isDisabled;
	public bool IsDisabled {
		get { return isDisabled; }
		set {
			if (isDisabled != value) {
				isDisabled = value;
				Notify(this, (SearchEntry entry) => entry.IsDisabled);
			}
		}
	}

	public static SearchEntry CategoryTitle(string categoryName, string customStyle) {
		// Builds a heading where only the name and custom style are set: no key, description,
		// category or draggable object, an empty icon, and every flag false.
		return new SearchEntry(categoryName, null, null, Icon.Empty, null, false, false, default(int?), null, customStyle, SearchEntryPoint.Other, false, null);
	}

	/// <summary>
	/// The flag arguments seed the backing fields directly, so no change notification is raised at
	/// construction; tutorialEntryPoint becomes EntryPoint and isDisabled defaults to false.
	/// </summary>
	public SearchEntry(string name, string description, string category, Icon icon, ObjectKey key, bool isVisited, bool isCompleted, int? helpId, InteractionItem interactionItem, string customStyle, SearchEntryPoint tutorialEntryPoint, bool isSelectedOnOpen, IDraggableObject draggableObject, bool isDisabled = false) {
		this.name = name;
		this.description = description;
		this.category = category;
		this.icon = icon;
		this.key = key;
		this.isVisited = isVisited;
		this.isCompleted = isCompleted;
		this.helpId = helpId;
		this.interactionItem = interactionItem;
		this.customStyle = customStyle;
		this.entryPoint = tutorialEntryPoint;
		this.isSelectedOnOpen = isSelectedOnOpen;
		this.draggableObject = draggableObject;
		this.isDisabled = isDisabled;
	}

	/// <summary>
	/// Recognises a heading by its shape rather than its key: a name other than the empty string,
	/// no description or category, an empty icon, and visited, completed and selected-on-open all
	/// false, which matches what CategoryTitle builds.
	/// </summary>
	public static bool isSearchEntryCategoryTitle(SearchEntry entry) {
		return entry.Name != "" && entry.Description == null && entry.Category == null && entry.icon.IsEmpty() && !entry.IsVisited && !entry.IsCompleted && !entry.IsSelectedOnOpen;
	}
}
