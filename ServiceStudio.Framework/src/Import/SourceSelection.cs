/*
 * Captures a selection of draggable objects. The constructor links each selected object to its
 * ancestors in a node tree and computes an ordered list of top-level objects. IncludeObject then
 * uses that tree to decide, one object at a time, whether an object belongs in the output. Objects
 * that must follow their parent are recorded as dependencies along the way, so results depend on
 * call order.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Presenter;

namespace ServiceStudio.Import
{
	internal sealed class SourceSelection
	{
		private class SelectedObjectNode
		{
			private IDraggableObject obj;
			private IList<SelectedObjectNode> childs;
			private SelectedObjectNode parent;
			public SelectedObjectNode(IDraggableObject obj)
			{
				this.obj = obj;
				
			}
			/// <summary>
			/// Sets the back link that DepthLevel follows; the child list is created on first use.
			/// </summary>
			public void AddToChilds(SelectedObjectNode node)
			{
				if (childs == null)
				{	
					childs = new List<SelectedObjectNode>();
				}
				node.parent = this;
				childs.Add(node);
			}

			public bool ContainsChilds
			{
				get
				{
					return childs != null && childs.IsEmpty() == false;
				}
			}

			/// <summary>
			/// Counts nodes from this one up to the root inclusive, so a root has depth 1 and its
			/// child has depth 2.
			/// </summary>
			public int DepthLevel
			{
				get
				{
					SelectedObjectNode current = this;
					int level = 0;
					while (current != null)
					{
						level++;
						current = current.parent;						
					}
					return level;
					
				}
			}
		}

		private IList<SelectedObjectNode> selectedObjectRoots;
		/// <summary>
		/// Holds every selected object and every ancestor created while linking one, so
		/// IncludeObject treats those ancestors as selected.
		/// </summary>
		private IDictionary<IDraggableObject, SelectedObjectNode> selectedObjects;
		/// <summary>
		/// Filled by IncludeObject with objects pulled in by a partly selected parent.
		/// </summary>
		private IDictionary<IDraggableObject, SelectedObjectNode> selectedObjectsAsDependencies;

		private IPresenter sourcePresenter;
		private IList<IDraggableObject> rootObjectsInOrder;
		
		private SelectedObjectNode CreateSelectedObjectNode(IDraggableObject obj)
		{
			SelectedObjectNode result = new SelectedObjectNode(obj);
			selectedObjects.Add(obj, result);
			return result;
		}

		public SourceSelection(IEnumerable<IDraggableObject> selectedObjects, IPresenter sourcePresenter)
		{
			selectedObjectRoots = new List<SelectedObjectNode>();
			this.selectedObjects = new Dictionary<IDraggableObject, SelectedObjectNode>();
			selectedObjectsAsDependencies = new Dictionary<IDraggableObject, SelectedObjectNode>();
			rootObjectsInOrder = new List<IDraggableObject>();
			this.sourcePresenter = sourcePresenter;
			
			foreach (IDraggableObject o in selectedObjects)
			{
				// Skips duplicates and objects already added as an ancestor of an earlier
				// selection.
				if (this.selectedObjects.ContainsKey(o) == false)
				{
					SelectedObjectNode currentNode = CreateSelectedObjectNode(o);
					AbstractObject currentObject = o as AbstractObject;
						
					if (currentObject != null)
					{
						// Walks upward, creating a node for each missing ancestor, until it
						// reaches an object with no parent, which becomes a root, or one already
						// in the tree. For example, selecting C under B under A, with nothing else
						// yet, creates nodes C, B and A and makes A the root.
						while (true)
						{
							AbstractObject currentObjectParent = currentObject.GetParent();

							if (currentObjectParent == null)
							{
								selectedObjectRoots.Add(currentNode);
								break;
							}

							SelectedObjectNode parentNode;

							if (this.selectedObjects.TryGetValue(currentObjectParent, out parentNode))
							{
								parentNode.AddToChilds(currentNode);
								break;
							}

							parentNode = CreateSelectedObjectNode(currentObjectParent);
							parentNode.AddToChilds(currentNode);
							currentNode = parentNode;
							currentObject = currentObjectParent;
						}
					}
					else
					{
						selectedObjectRoots.Add(currentNode);
					} 
				}
			}
			
			IEnumerable<IDraggableObject> enumerable = selectedObjects;

			IPresenterWithSelectionOrdering objectPresenterWithSelectionOrdering = sourcePresenter as IPresenterWithSelectionOrdering;
			if (objectPresenterWithSelectionOrdering != null)
			{
				// The objects that are not ICommandTargets are model folders
				ICommandTarget[] nonFolderObjects = enumerable.OfType<ICommandTarget>().ToArray();
				IDraggableObject[] folders = enumerable.Where(o => !(o is ICommandTarget)).ToArray();
				// The presenter orders the command targets; the remaining objects follow in their
				// given order.
				enumerable = objectPresenterWithSelectionOrdering.SelectionOrdering.OrderSelection(nonFolderObjects).Cast<IDraggableObject>().Concat(folders);
			}

			// Put all folder first
			var allFolders = enumerable.OfType<AbstractModelFolder>();
			enumerable = allFolders.Concat(enumerable.Except(allFolders)).ToArray();

			foreach (IDraggableObject currentObj in enumerable)
			{
				AbstractObject absObj = currentObj as AbstractObject;
				// Keeps an object unless IsChildOf reports it under an AbstractObject already
				// kept. Only earlier entries are checked, which is why folders are moved first.
				if (absObj == null || !rootObjectsInOrder.OfType<AbstractObject>().Any(o => absObj.IsChildOf(o)))
				{
					rootObjectsInOrder.Add(currentObj);
				}
			}
		}
		
		public IEnumerable<IDraggableObject> RootObjectsInOrder
		{
			get
			{
				return rootObjectsInOrder;
			}
		}

		public bool IncludeObject(AbstractObject obj)
		{
			// && binds tighter than ||, so the object is included when the presenter cannot
			// display its kind, or when it is selected or is an ancestor of a selection.
			if (sourcePresenter != null && sourcePresenter.CanDisplayKind(obj.AbstractObjectKind) == false || selectedObjects.ContainsKey(obj) == true)
			{
				return true;
			}

			AbstractObject parent = obj.GetParent();
			parent.MustBeSet();

			SelectedObjectNode parentNode;
			// For a parent that is only a dependency, TryGetValue leaves parentNode null, so the
			// parent's children are included below.
			if (selectedObjects.TryGetValue(parent, out parentNode) || selectedObjectsAsDependencies.ContainsKey(parent))
			{
				// A parent with no selected children was selected whole, so all of its children
				// come along.
				if (parentNode == null || parentNode.ContainsChilds == false)
				{
					return true;
				}
				// Under a parent with selected children, an unselected object is kept only when
				// its kind must follow its parent. It is then recorded, so its own children are
				// kept too. The assertion means each such object may be asked about only once.
				if (obj.AbstractObjectKind.MustBeIncludedWhenCopyingParent )
				{
					selectedObjectsAsDependencies.ContainsKey(obj).MustBeFalse();
					selectedObjectsAsDependencies.Add (obj, new SelectedObjectNode(obj));
					return true;
				}

				return false;
			}

			// Objects whose parent is outside the selection tree are included.
			return true;
		}
		
		public bool IncludeObject(IXmlSerializable obj)
		{
			AbstractObject absObj = obj as AbstractObject;
			// Anything that is not an AbstractObject is always included.
			return (absObj == null || IncludeObject(absObj));
		}
	}
}
