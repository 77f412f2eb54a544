using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.View;

/// <summary>
/// Node Data node class that can't be serialized. Writing of functional tests.
/// </summary>
class AdhocTreeViewNode : IAdhocTreeViewNodeData, ICommandTarget {
    private readonly List<IAdhocTreeViewNodeData> m_children;
    private readonly string m_name;
    private readonly ServiceStudio.Model.Icon m_icon;
    private readonly string m_displayName;
    private readonly bool m_readOnly;
    private readonly ESpace m_eSpace;

    public AdhocTreeViewNode(string name, string displayName, ServiceStudio.Model.Icon icon, bool readOnly, ESpace eSpace) {
        m_name = name;
        m_displayName = displayName;
        m_icon = icon;
        m_readOnly = readOnly;
        m_eSpace = eSpace;
        m_children = new List<IAdhocTreeViewNodeData>();
    }

    /// <summary>
    /// Gets the id to uniquely identify a Node Data. In our use case only attributes, so the name identifies the attribute.
    /// </summary>
    public string Id {
        // The name alone is the identity; display name, icon and children play no part in
        // equality.
        get { return m_name; }
    }

    public ServiceStudio.Model.Icon Icon {
        get { return m_icon; }
    }

    public string DisplayName {
        get { return m_displayName; }
    }

    public bool IsReadOnly {
        get { return m_readOnly; }
    }

    public ESpace OwnerESpace {
        get { return m_eSpace; }
    }

    public override int GetHashCode() {
        // Matches Equals: nodes with equal names hash alike, so tree expansion state survives when
        // nodes are rebuilt.
        return Id.GetHashCode();
    }

    /// <summary>
    /// Compare nodes. Used in expanding/collapsing nodes in the tree.
    /// </summary>
    /// <param name="obj">The object to compare to.</param>
    public override bool Equals(object obj) {
        // Only other AdhocTreeViewNode instances can be equal, even though other node data types
        // share the interface.
        if (obj is AdhocTreeViewNode node) {
            return (node.Id == Id);
        }
        return false;
    }

    public override string ToString() {
        return DisplayName;
    }

    public void AddChild(IAdhocTreeViewNodeData child) {
        m_children.Add(child);
    }

    public IEnumerable<IAdhocTreeViewNodeData> GetChildren() {
        // The live list is returned, so children added later appear to anyone still enumerating
        // it.
        return m_children;
    }

    public IDraggableObject AsDraggableObject(TreeViewNode node) {
        // These nodes cannot be dragged.
        return null;
    }

    public ICommandTarget AsCommandTarget() {
        return this;
    }

}
