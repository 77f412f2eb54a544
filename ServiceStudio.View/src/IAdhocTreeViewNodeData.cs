/*
 * Data behind a tree node: icon, name and read-only flag for display, AddChild and GetChildren for
 * children, and adapters for dragging and commands.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using System.Collections.Generic;

namespace ServiceStudio.View {

	public interface IAdhocTreeViewNodeData : ICommandTarget {

		Icon Icon { get; }

		string DisplayName { get; }

		bool IsReadOnly { get; }

		void AddChild(IAdhocTreeViewNodeData child);

		IEnumerable<IAdhocTreeViewNodeData> GetChildren();

		IDraggableObject AsDraggableObject(TreeViewNode node);

		ICommandTarget AsCommandTarget();
	}
}
