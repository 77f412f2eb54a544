/*
 * Wraps one element of a type hierarchy as data for a node in an ad hoc tree view. It passes icon,
 * name, children and commands through to that element. When the node is dragged, it walks up the
 * tree to build the path from the hierarchy root down to this node. Equality and hashing use the
 * wrapped element, so two wrappers around the same element count as the same node data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

public class ElementWithTypeHierarchyTreeViewNodeData : 
  IAdhocTreeViewNodeData,
  ICommandTarget,
  IObjectInAdhocTreeNode,
  IObjectCommandTarget
{
  private readonly ITreeElementWithTypeHierarchy element;
  private readonly bool isDraggable;
  /// <summary>
  /// Set once in the constructor and both IsReadOnly implementations return it; it is also passed
  /// on when children are built.
  /// </summary>
  private bool isReadOnly;

  public ElementWithTypeHierarchyTreeViewNodeData(
    ITreeElementWithTypeHierarchy attr,
    bool isReadOnly,
    bool isDraggable)
  {
    this.element = attr;
    this.isDraggable = isDraggable;
    this.isReadOnly = isReadOnly;
  }

  /// <inheritdoc />
  bool IObjectInAdhocTreeNode.IsReadOnly => this.isReadOnly;

  /// <inheritdoc />
  bool IAdhocTreeViewNodeData.IsReadOnly => this.isReadOnly;

  /// <inheritdoc />
  public AbstractObject Object => ((IObject) this.element).AsAbstractObject;

  /// <inheritdoc />
  public Icon Icon => ((IObject) this.element).AsAbstractObject.Icon;

  /// <inheritdoc />
  public string DisplayName => ((IObject) this.element).AsAbstractObject.DisplayName;

  /// <inheritdoc />
  public ESpace OwnerESpace => ((ICommandTarget) this.element).OwnerESpace;

  /// <inheritdoc />
  public void AddChild(IAdhocTreeViewNodeData child) => throw new NotSupportedException();

  /// <inheritdoc />
  public IEnumerable<IAdhocTreeViewNodeData> GetChildren()
  {
    // Children are built again on each call from the element, and they inherit this node's
    // read-only flag.
    return AdhocTreeViewNodeDataProvider.GetAdhocChildren(this.element, this.isReadOnly);
  }

  /// <inheritdoc />
  public IDraggableObject AsDraggableObject(TreeViewNode node)
  {
    // Non-draggable nodes return null, which gives no drag payload.
    if (!this.isDraggable)
      return (IDraggableObject) null;
    List<ITreeElementWithTypeHierarchy> elements = new List<ITreeElementWithTypeHierarchy>();
    // The cast assumes the node is a TreeViewNode of AbstractObject, and that every non-root
    // ancestor carries this same node-data type (see the cast below).
    TreeViewNode<AbstractObject> treeViewNode = (TreeViewNode<AbstractObject>) node;
    while (treeViewNode != null)
    {
      ITreeElementWithTypeHierarchyRoot elementWithTypeHierarchyRoot;
      // Reaching a node whose object is a hierarchy root ends the walk, and that root is the last
      // element added. If no root is found, the walk stops at the tree's top.
      if ((object) (elementWithTypeHierarchyRoot = treeViewNode.Object as ITreeElementWithTypeHierarchyRoot) != null)
      {
        elements.Add((ITreeElementWithTypeHierarchy) elementWithTypeHierarchyRoot);
        break;
      }
      elements.Add(((ElementWithTypeHierarchyTreeViewNodeData) treeViewNode.AdhocData).element);
      treeViewNode = treeViewNode.Parent;
    }
    // The walk collected elements leaf-first. Reversing gives root-first order, for example [root,
    // group, this element].
    elements.Reverse();
    return elements.AsDraggableObject();
  }

  /// <inheritdoc />
  public ICommandTarget AsCommandTarget() => (ICommandTarget) this;

  public override int GetHashCode() => this.element.GetHashCode();

  public override bool Equals(object? obj)
  {
    // Compares by reference, which matches GetHashCode using the same element.
    return obj is ElementWithTypeHierarchyTreeViewNodeData hierarchyTreeViewNodeData && (object) hierarchyTreeViewNodeData.element == (object) this.element;
  }

  public override string ToString() => ((IObject) this.element).AsAbstractObject.DisplayName;
}
