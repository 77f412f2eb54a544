/*
 * Defines a tree node that wraps a model object, plus one implementation that forwards icon,
 * display name, owner eSpace and read-only state to that object. Children are kept in the order
 * they are added. Equality compares the wrapped objects with ==, and hashing uses the wrapped
 * object's hash.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IObjectInAdhocTreeNode : IAdhocTreeViewNodeData, ICommandTarget, IObjectCommandTarget
    {
        new bool IsReadOnly { get; }

        AbstractObject Object { get; }
    }
}

internal class AdhocObjectTreeNode : IObjectInAdhocTreeNode {

    private readonly List<IAdhocTreeViewNodeData> _children;

    public AdhocObjectTreeNode(AbstractObject adhocObject) {
        _children = new List<IAdhocTreeViewNodeData>();
        this.Object = adhocObject;
    }

    /// <summary>
    /// The interface redeclares IsReadOnly with new, so both interfaces need their own
    /// implementation; here both give the object's value.
    /// </summary>
    bool IObjectInAdhocTreeNode.IsReadOnly
    {
        get
        {
            return this.Object.IsReadOnly;
        }
    }

    bool IAdhocTreeViewNodeData.IsReadOnly
    {
        get
        {
            return this.Object.IsReadOnly;
        }
    }

    public AbstractObject Object
    {
        get;
    }

    public Icon Icon {
        get {
            return Object.Icon;
        }
    }

    public string DisplayName {
        get {
            return Object.DisplayName;
        }
    }

    public ESpace OwnerESpace {
        get {
            return Object.OwnerESpace;
        }
    }


    public override int GetHashCode() {
        return Object.GetHashCode();
    }

    public override bool Equals(object obj) {
        var that = obj as AdhocObjectTreeNode;
        return that != null && that.Object == this.Object;
    }

    public override string ToString() {
        return DisplayName;
    }

    public void AddChild(IAdhocTreeViewNodeData child) {
        this._children.Add(child);
    }

    /// <summary>
    /// Returns the list itself, so callers see children added later.
    /// </summary>
    public IEnumerable<IAdhocTreeViewNodeData> GetChildren() {
        return this._children;
    }
    
    public IDraggableObject AsDraggableObject(ServiceStudio.View.TreeViewNode node) {
        // The cast throws InvalidCastException when the wrapped object does not implement
        // IDraggableObject.
        return (ServiceStudio.DragDrop.IDraggableObject)this.Object;
    }

    public ICommandTarget AsCommandTarget() {
        return this.Object;
    }

}
