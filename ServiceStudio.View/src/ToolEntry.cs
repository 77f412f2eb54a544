/*
 * Describes one entry of a toolbox or flyout list: a draggable kind, a draggable object, or a
 * plain or titled separator. The ToolEntryKind chosen by the constructor decides which fields are
 * filled, and Name, Icon, DraggableObject and ToString each branch on it to read the right one, so
 * adding a kind means updating each of those branches.
 */
namespace ServiceStudio.View;

using System;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.WeakReferences;

/*
	ToolEntry may represent a new widget that can be dragged into a screen (toolbox) or a separator
	in the flyout options.
*/
public static class ToolEntryUtils {
	/// <summary>
	/// Counts both plain and titled separators, so callers can treat them alike.
	/// </summary>
	public static bool IsSeparator(this ToolEntry.ToolEntryKindEnum toolEntryKind) {
		return toolEntryKind.IsOneOf(ToolEntry.ToolEntryKindEnum.Separator, ToolEntry.ToolEntryKindEnum.TitleSeparator);
	}
}

public sealed class ToolEntry : IEquatable<ToolEntry> {
	readonly ToolEntryKindEnum toolEntryKind;
	readonly IDraggableKind kind;
	readonly string separatorTitle;
	readonly string draggableObjectName;
	readonly Icon draggableObjectIcon;
	readonly IDraggableObject draggableObject;
	readonly WeakReference<AbstractObject> parent;
	readonly InteractionItemOrder? orderOverride;

	// Separator entry
	public static readonly ToolEntry Separator = new ToolEntry(ToolEntryKindEnum.Separator);

	public ToolEntryKindEnum ToolEntryKind { get { return this.toolEntryKind; } }
	public IDraggableKind Kind { get { return this.kind; } }

	public IDraggableObject DraggableObject {
		get {
			// For a draggable kind, the kind itself is returned as the draggable object; the
			// separate field is filled only by the draggable-object constructor.
			if (this.toolEntryKind == ToolEntryKindEnum.DraggableKind) {
				return this.kind;
			}
			return this.draggableObject;
		}
	}

	/// <summary>
	/// The parent is held weakly, so this returns null once it has been collected.
	/// </summary>
	public AbstractObject Parent { get { return this.parent.TryGetTarget(out var target) ? target : null; } }

	ToolEntry(ToolEntryKindEnum toolEntryKind) {
		this.toolEntryKind = toolEntryKind;
	}

	public ToolEntry(IDraggableKind kind, string tooltip, AbstractObject parent, InteractionItemOrder? orderOverride = null) {
		kind.MustBeSet();
		this.kind = kind;
		this.toolEntryKind = ToolEntryKindEnum.DraggableKind;

		this.ToolTip = tooltip ?? string.Empty;
		this.parent = new WeakReference<AbstractObject>(parent);
		this.orderOverride = orderOverride;
	}

	// ctor for "regular" Separator
	public ToolEntry(ToolEntryKindEnum toolEntryKind, string name) : this(toolEntryKind) {
		// A titled separator stores the name as its title; any other kind stores it in the field
		// that Name reads for Separator and DraggableObject.
		if (toolEntryKind == ToolEntryKindEnum.TitleSeparator) {
			this.separatorTitle = name;
		} else {
			this.draggableObjectName = name;
		}
	}

	// ctor for a draggable object
	public ToolEntry(IDraggableObject draggableObject, string tooltip, string name, Icon icon) {
		this.toolEntryKind = ToolEntryKindEnum.DraggableObject;

		this.ToolTip = tooltip ?? string.Empty;
		this.draggableObject = draggableObject;
		// A default order is stored so that Order never falls back to Kind, which this constructor
		// leaves null.
		this.orderOverride = new InteractionItemOrder();

		this.draggableObjectIcon = icon;
		this.draggableObjectName = name;
	}

	public string Name {
		get {
			switch (this.toolEntryKind) {
				case ToolEntryKindEnum.DraggableKind:
					return kind.DisplayName;
				case ToolEntryKindEnum.TitleSeparator:
					return this.separatorTitle;
				case ToolEntryKindEnum.Separator:
				case ToolEntryKindEnum.DraggableObject:
					return this.draggableObjectName;
			}

			// CATEGORY and CustomObject reach here and get null, even when a name was passed to
			// the separator constructor.
			return null;
		}
	}

	public Icon Icon {
		get {
			if (toolEntryKind == ToolEntryKindEnum.DraggableObject) {
				return this.draggableObjectIcon;
			}
			return this.Kind.GetIconForObject(this.Parent, true);
		}
	}

	public override string ToString() {
		switch (this.toolEntryKind) {
			case ToolEntryKindEnum.Separator: return "Separator";
			case ToolEntryKindEnum.TitleSeparator: return "TitleSeparator";
			case ToolEntryKindEnum.DraggableKind: return this.Kind.ToString();
			case ToolEntryKindEnum.DraggableObject: return this.draggableObjectName;
			// Unlike Name, ToString throws for CATEGORY and CustomObject.
			default: throw new InvalidOperationException("Not supported toolEntry");
		}
	}

	public bool Equals(ToolEntry other) {
		// Compares the resolved name, the kind value, and the draggable object and kind by
		// reference; tooltip, parent, icon and order play no part.
		return this.Name == other.Name
			&& this.toolEntryKind == other.toolEntryKind
			&& this.draggableObject == other.draggableObject
			&& this.kind == other.kind;
	}

	public InteractionItemOrder Order {
		// The override wins when present; entries from the draggable-object constructor always
		// have one.
		get { return this.orderOverride ?? this.Kind.Order; }
	}

	public string ToolTip { get; }

	public bool IsExpanded {
		// Read from the global settings instance, so every entry reports the same value.
		get { return Settings.Instance.ToolbarExpanded; }
	}

	public bool IsSelected { get; set; }

	public enum ToolEntryKindEnum {
		DraggableKind,
		Separator,
		TitleSeparator,
		DraggableObject,
		// chosen: the tree holds no value for this
		CATEGORY,
		CustomObject
	}
}
