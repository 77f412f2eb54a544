/*
 * Named grouping node in a tree, tied to a parent object. It acts as a command target by taking
 * the parent's OwnerESpace, or null when there is no parent.
 */
namespace ServiceStudio.View;

using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

/// <summary>
/// Represents a grouping in a  tree. Used by models, such as Forms and Widgets, but without any content,
/// only the name
/// </summary>
public class TreeFolder<ObjectType> : ICommandTarget where ObjectType : class, ICommandTarget {

	readonly string name;

	[DebuggerNonUserCode]
	public string Name { [DebuggerNonUserCode]get { return name; } }

	public virtual string DisplayName {
		get { return name; }
	}

	readonly ObjectType parent;
	private Icon icon;

	[DebuggerNonUserCode]
	public ObjectType Parent { [DebuggerNonUserCode]get { return parent; } }

	[DebuggerNonUserCode]
	public virtual Icon Icon { [DebuggerNonUserCode]get { return icon; } set { icon = value; } }

	public TreeFolder(string name, ObjectType parent) {
		this.name = name.AndCheckNotEmpty();
		this.parent = parent;

		icon = Icon.Empty;
	}

	public override int GetHashCode() {
		return name.GetHashCode() ^ parent.SafeGetHashCode();
	}

	public override bool Equals(object obj) {
		var b = obj as TreeFolder<ObjectType>;
		// NameEquals returns false for anything that is not a folder of the same type, so b is
		// non-null by the time its parent is read; two folders are equal when both name and parent
		// match.
		return NameEquals(obj) && object.Equals(parent, b.parent);
	}

	public bool NameEquals(object obj) {
		var b = obj as TreeFolder<ObjectType>;
		return (b != null) && (this.Name == b.Name);
	}

	public override string ToString() {
		// DisplayName is appended only when a subclass makes it differ from the name; for example,
		// name Forms with display name Screens gives Folder Forms(Screens).
		return "Folder " + name + ((DisplayName == name) ? "" : "(" + DisplayName + ")");
	}

	public virtual IDropTarget AsDropTarget { get { return this as IDropTarget; } }

	#region ICommandTarget Members

	ESpace ICommandTarget.OwnerESpace {
		get { return this.parent != null ? this.parent.OwnerESpace : null; }
	}

	#endregion ICommandTarget Members
}
